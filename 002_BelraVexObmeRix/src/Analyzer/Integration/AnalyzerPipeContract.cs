/*
 * Defines the duplex WCF contract between the IDE component and the analyzer. The service side
 * offers stopping and starting an analysis for a map of projects to files. Results come back
 * through the callback contract, which reports the source file count at the start, each parsed
 * project, each analyzed file with its messages and paths, and the end of the run.
 * SessionMode.Required makes the binding keep a session, which a callback contract needs so the
 * service can call back the same client.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Integration
{
  /// <summary>
  /// An interface that is exposed by the IDE component (i.e., VSPackage) to
  /// the analyzer. It is constructed via the name pipe which was passed to the
  /// analyzer as a command-line argument.
  /// </summary>
  [ServiceContract(
    SessionMode = SessionMode.Required,
    CallbackContract = typeof(IAnalyzerContractCallback))]
  internal interface IAnalyzerContract
  {
    [OperationContract]
    void Stop();

    /// <summary>
    /// Keys are project entries and values are the files to analyze in each one; the bool flag
    /// changes how the results are produced.
    /// </summary>
    [OperationContract]
    void StartAnalysis(IDictionary<string, IEnumerable<string>> projectToFilesMap, bool obfuscateResults);
  }

  /// <summary>
  /// An interface that is implemented by IDE component (i.e., VSPackage)
  /// that is passed to the analyzer as a callback object during the instantation
  /// of the ChannelFactory.
  /// </summary>
  internal interface IAnalyzerContractCallback
  {
    [OperationContract]
    void AnalysisStarting(int sourceFileCount);

    [OperationContract]
    void SingleProjectParsed();

    [OperationContract]
    void FileAnalyzed(IEnumerable<ErrorInfo> messages, string filePath, string projectPath);
  
    [OperationContract]
    void AnalysisFinished();
  }
}
