using Microsoft.CodeAnalysis;

namespace BelraVex.ObmeRix.Analyzer.Core
{
  // structure, serving for control of analyzed file
  public class SourceFileInfo
  {
    // project, file which belongs to
    public Project CurrentProject { get; }

    //Text representation of the file
    private string[] SourceFileBody
    {
      get
      {
        // Double-checked lazy split; after the first split originalFileBody is cleared so the full
        // text is not kept alongside the lines.
        if (sourceFileBody == null)
        {
          lock (_locker)
          {
            if (originalFileBody != null)
            {
              // Splitting on '\n' leaves '\r' on CRLF lines, which the indexer's TrimEnd removes.
              // Text ending with a newline gives a final empty line in LinesCount.
              sourceFileBody = originalFileBody.Split('\n');
              originalFileBody = null;
            }
          }
        }
        return sourceFileBody;
      }
    }
    private object _locker = new object();

    //Indexer with line trimming
    public string this[int index] => SourceFileBody[index].TrimEnd();

    // Count of lines in the file
    public int LinesCount => SourceFileBody.Length;

    // Original text representation of the file
    private string originalFileBody;
    private string[] sourceFileBody;

    // Full path of the file with file name and extension
    public string FilePath { get; }

    //Contains application settings
    public ApplicationSettings Settings { get; }

    // constructor
    public SourceFileInfo(Project currentProject, string filePath, string originalFileBody, ApplicationSettings settings)
    {
      CurrentProject = currentProject;
      FilePath = filePath;
      this.originalFileBody = originalFileBody;
      Settings = settings;
    }
  }
}
