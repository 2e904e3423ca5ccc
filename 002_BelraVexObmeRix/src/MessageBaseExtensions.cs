/*
 * Holds the helpers that give message tables their shape and keys, plus path and message
 * normalization. ManufactureProjectTable reads a ProjectMetaDataAttribute from every
 * ProjectDataColumnNames constant to build typed columns, then sets a six-column primary key.
 * GetMessagePkValues produces key arrays in that same order from an ErrorInfo or a row, and
 * FillRecord copies those six values into a row. GetRelativePath and RestoreAbsolutePath convert
 * file names against the location of a suppress file, IsSuitableErrorInfo filters messages, and
 * NormalizeMessage collapses digits and whitespace. Pair gives value equality for the metadata
 * lookup, and the two exceptions report table and version failures.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Globalization;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix
{
  /// <summary>
  /// Represents a pair of values
  /// </summary>
  /// <typeparam name="TFirst">The type of the first value</typeparam>
  /// <typeparam name="TSecond">The type of the second value</typeparam>
  public class Pair<TFirst, TSecond> : IEquatable<Pair<TFirst, TSecond>>
  {
    private readonly TFirst _first;
    private readonly TSecond _second;

    /// <summary>
    /// Initializes a new instance of the <see cref="Pair&lt;TFirst,TSecond&gt;"/> class.
    /// </summary>
    /// <param name="first">The first element</param>
    /// <param name="second">The second element</param>
    public Pair(TFirst first, TSecond second)
    {
      _first = first;
      _second = second;
    }

    /// <summary>
    /// Gets the first element
    /// </summary>
    /// <value>The first element.</value>
    public TFirst First
    {
      get { return _first; }
    }

    /// <summary>
    /// Gets the second element
    /// </summary>
    /// <value>The second element.</value>
    public TSecond Second
    {
      get { return _second; }
    }

    #region IEquatable<Pair<TFirst,TSecond>> Members

    public bool Equals(Pair<TFirst, TSecond> other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return EqualityComparer<TFirst>.Default.Equals(_first, other._first) && EqualityComparer<TSecond>.Default.Equals(_second, other._second);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Requires the exact same runtime type, so a derived pair never equals a base Pair even with
      // equal elements, which keeps Equals symmetric.
      return (obj.GetType() == this.GetType()) && Equals((Pair<TFirst, TSecond>)obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // Combines both element hashes so equal pairs hash alike; unchecked lets the multiply by
        // 397 wrap instead of throwing under overflow checking, and EqualityComparer.Default
        // hashes a null element as 0.
        return (EqualityComparer<TFirst>.Default.GetHashCode(_first) * 397) ^ EqualityComparer<TSecond>.Default.GetHashCode(_second);
      }
    }

    public static bool operator ==(Pair<TFirst, TSecond> left, Pair<TFirst, TSecond> right)
    {
      // Static object.Equals handles null on either side before calling the overridden Equals, so
      // two nulls compare equal and one null compares unequal.
      return Equals(left, right);
    }

    public static bool operator !=(Pair<TFirst, TSecond> left, Pair<TFirst, TSecond> right)
    {
      return !Equals(left, right);
    }

    #endregion  
  }

  /// <summary>
  /// Conains extension methods for Evbenor-Studio work with MessageBase.MsgInformation.
  /// </summary>
  public static class MessageBaseExtensions
  {
    /// <summary>
    /// If path is relative this methot will restore this to current full path. 
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string RestoreToCurrentDirectory(string path)
    {
      // A relative path is resolved against the process working directory at call time, so the
      // result follows any change to that directory; FileInfo.FullName collapses . and ..
      // segments, and rooted paths come back untouched.
      if (!Path.IsPathRooted(path))
      {
        var fullPath = Environment.CurrentDirectory + Path.DirectorySeparatorChar + path;
        var fileInfo = new FileInfo(fullPath);
        return fileInfo.FullName;
      }
      return path;
    }

    /// <summary>
    /// Gets the ProjectMetaDataAttribute, if exists, from a EVBENORMessageBase.ProjectDataColumnNames constant.
    /// </summary>
    /// <param name="projectDataColumnNames">EVBENORMessageBase.ProjectDataColumnNames type constant</param>
    /// <returns> ProjectMetaDataAttribute, if exists</returns>
    private static Pair<Type, object> GetProjectMetadata(EVBENORMessageBase.ProjectDataColumnNames projectDataColumnNames)
    {
      // Finds the enum constant's field by its name and reads its attribute; AttributeUsage leaves
      // AllowMultiple false, so the array holds zero or one entry.
      var attributes =
        (ProjectMetaDataAttribute[]) //Must be array for one item
        projectDataColumnNames
          .GetType()
          .GetField(projectDataColumnNames.ToString())
          .GetCustomAttributes(typeof(ProjectMetaDataAttribute),
                               false);
      // Exactly one attribute yields its column type and default; a constant without one stops
      // table construction with a MessageBaseException wrapping an InvalidOperationException that
      // names the constant.
      if (attributes.Length == 1)
        return new Pair<Type, object>(attributes[0].DataColumnType, attributes[0].DefaultValue);
      var ex = new InvalidOperationException(String.Format("{0} has no " +
                                                           "ProjectMetaDataAttribute attrubute",
                                                           projectDataColumnNames));
      throw new MessageBaseException("Must have ProjectMetaDataAttribute", ex);
    }

    /// <summary>
    /// Build an empty project's data table, corresponding to the given msginfo type
    /// </summary>
    /// <param name="dataTableName"></param>
    /// <returns></returns>
    public static DataTable ManufactureProjectTable(string dataTableName)
    {
      var projectTable = new DataTable(dataTableName);
      // Makes one column per defined constant in value order, named by the constant, so adding a
      // constant to the enum adds a column and that constant must carry the attribute or this
      // throws.
      foreach (EVBENORMessageBase.ProjectDataColumnNames projectDataColumnName
        in Enum.GetValues(typeof(EVBENORMessageBase.ProjectDataColumnNames)))
      {
        var metadata = GetProjectMetadata(projectDataColumnName);
        var column = new DataColumn(Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames),
                                                 projectDataColumnName),
                                    metadata.First);
        // Rows created later get this value in any column that FillRecord does not set.
        column.DefaultValue = metadata.Second;
        projectTable.Columns.Add(column);
      }

      // The key is set only after every column exists, because it looks the columns up by name.
      ManufactureProjectPrimaryKey(projectTable);

      return projectTable;
    }

    /// <summary>
    /// Manufactures the project primary key.
    /// </summary>
    /// <param name="projectTable">The project table.</param>
    private static void ManufactureProjectPrimaryKey(DataTable projectTable)
    {
      // This order fixes the order of key values that DataRowCollection.Find expects, and it must
      // stay the same as in both GetMessagePkValues overloads.
      var pkColumns = new[]
                        {
                          EVBENORMessageBase.ProjectDataColumnNames.FileName,
                          EVBENORMessageBase.ProjectDataColumnNames.ErrorCode,
                          EVBENORMessageBase.ProjectDataColumnNames.Message,
                          EVBENORMessageBase.ProjectDataColumnNames.CodePrev,
                          EVBENORMessageBase.ProjectDataColumnNames.CodeCurrent,
                          EVBENORMessageBase.ProjectDataColumnNames.CodeNext,
                        };
      var pkColumnNames = new List<string>(pkColumns.Length);
      for (var indexer = 0; indexer < pkColumns.Length; indexer++)
      {
        EVBENORMessageBase.ProjectDataColumnNames pkMember = pkColumns[indexer];
        pkColumnNames.Add(Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames),
                                       pkMember));
      }

      var dataColumns = new List<DataColumn>(pkColumns.Length);
      for (var indexer = 0; indexer < pkColumnNames.Count; indexer++)
      {
        var pkColumn = pkColumnNames[indexer];
        dataColumns.Add(projectTable.Columns[pkColumn]);
      }

      // Assigning PrimaryKey adds a unique constraint and forbids DBNull in these six columns, so
      // adding a second row with the same six values throws a ConstraintException.
      projectTable.PrimaryKey = dataColumns.ToArray();
    }

    /// <summary>
    /// Gets the compound primary key of analyzer message to search for.
    /// </summary>
    /// <param name="errorInfo">The message.</param>
    /// <returns></returns>
    public static object[] GetMessagePkValues(ErrorInfo errorInfo)
    {
      // Values come in primary key order, so the array can go straight to Rows.Find or
      // Rows.Contains on a table from ManufactureProjectTable.
      return new object[]
               {
                 errorInfo.FileName,
                 errorInfo.ErrorCode,
                 errorInfo.Message,
                 errorInfo.CodePrev,
                 errorInfo.CodeCurrent,
                 errorInfo.CodeNext,
               };
    }

    /// <summary>
    /// Gets the compound primary key of analyzer message to search for.
    /// </summary>
    /// <param name="row">The message record.</param>
    /// <returns>
    /// Primary key corresponding to this table.
    /// </returns>
    public static object[] GetMessagePkValues(DataRow row)
    {
      // Reads the same six columns by name, so a row from one message table can be looked up in
      // another table of the same shape.
      return new object[]
               {
                 row[Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames),
                                  EVBENORMessageBase.ProjectDataColumnNames.FileName)],
                 row[Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames),
                                  EVBENORMessageBase.ProjectDataColumnNames.ErrorCode)],
                 row[Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames),
                                  EVBENORMessageBase.ProjectDataColumnNames.Message)],
                 row[Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames),
                                  EVBENORMessageBase.ProjectDataColumnNames.CodePrev)],
                 row[Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames),
                                  EVBENORMessageBase.ProjectDataColumnNames.CodeCurrent)],
                 row[Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames),
                                  EVBENORMessageBase.ProjectDataColumnNames.CodeNext)],
               };
    }

    /// <summary>
    /// Fills the record with values from message.
    /// </summary>
    /// <param name="analyzerMessage">The analyzer message.</param>
    /// <param name="messageRecord">The message record.</param>
    public static void FillRecord(ErrorInfo analyzerMessage, DataRow messageRecord)
    {
      // Enum.GetName returns null only for an undefined value, so each check passes for these
      // constants; only the six key columns are written and every other column keeps its default.
      string columnName = Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), EVBENORMessageBase.ProjectDataColumnNames.FileName);
      if (columnName != null)
        messageRecord[columnName] = analyzerMessage.FileName;
      columnName = Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), EVBENORMessageBase.ProjectDataColumnNames.ErrorCode);
      if (columnName != null)
        messageRecord[columnName] = analyzerMessage.ErrorCode;
      columnName = Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), EVBENORMessageBase.ProjectDataColumnNames.Message);
      if (columnName != null) 
        messageRecord[columnName] = analyzerMessage.Message;
      columnName = Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), EVBENORMessageBase.ProjectDataColumnNames.CodePrev);
      if (columnName != null) 
        messageRecord[columnName] = analyzerMessage.CodePrev;
      columnName = Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), EVBENORMessageBase.ProjectDataColumnNames.CodeCurrent);
      if (columnName != null) 
        messageRecord[columnName] = analyzerMessage.CodeCurrent;
      columnName = Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), EVBENORMessageBase.ProjectDataColumnNames.CodeNext);
      if (columnName != null) 
        messageRecord[columnName] = analyzerMessage.CodeNext;
    }

    /// <summary>
    /// Gets the relative path of file suppressPath (important: the suppressPath file must exist).
    /// </summary>
    /// <param name="suppressPath">The suppress file.</param>
    /// <param name="projectFileName">Name of the project file.</param>
    /// <returns></returns>
    public static string GetRelativePath(string suppressPath, string projectFileName)
    {
      // Both paths must be non-empty and share a root compared without case, because a URI across
      // different drives cannot be relative; otherwise the absolute project path is returned as
      // is.
      if (IsOnTheSameLogicalDrive(suppressPath, projectFileName))
      {
        // Full paths give Mono's form of a path written with backslashes (Common.GetErrorInfo), which a Uri can read.
        var suppressUri = new Uri(Path.GetFullPath(suppressPath), UriKind.Absolute);
        var projectUri = new Uri(Path.GetFullPath(projectFileName), UriKind.Absolute);
        // MakeRelativeUri measures from the suppress file's directory and returns URI form with
        // forward slashes and escaped characters, e.g. C:\a\b\x.suppress and C:\a\c\p.proj give
        // ../c/p.proj.
        return suppressUri.MakeRelativeUri(projectUri).ToString();
      }
      return projectFileName;
    }

    /// <summary>
    /// Restores the absolute path from relative.
    /// </summary>
    /// <param name="suppressPath">The suppress file.</param>
    /// <param name="relativeFileName">Name of the relative file.</param>
    /// <returns></returns>
    public static string RestoreAbsolutePath(string suppressPath, string relativeFileName)
    {
      if (!Path.IsPathRooted(relativeFileName))
      {
        // Reverses GetRelativePath: with C:\a\b\x.suppress and ../c/p.proj the joined
        // C:\a\b\../c/p.proj becomes C:\a\c\p.proj through FileInfo.FullName, which also turns
        // forward slashes into backslashes.
        var fullPath = Path.GetDirectoryName(suppressPath) + Path.DirectorySeparatorChar + Uri.UnescapeDataString(relativeFileName);
        var fileInfo = new FileInfo(fullPath);
        return fileInfo.FullName;
      }
      // Absolute names pass through unchanged, including those that GetRelativePath returned for a
      // file on another drive.
      return relativeFileName;
    }

    private static bool IsOnTheSameLogicalDrive(string firstPath, string secondPath)
    {
      // Null or empty input counts as a different drive; Path.GetPathRoot gives roots such as C:\,
      // and ignoring case lets c:\ match C:\.
      return (!String.IsNullOrEmpty(firstPath)) && (!String.IsNullOrEmpty(secondPath))
             &&
             (String.Compare(Path.GetPathRoot(firstPath), Path.GetPathRoot(secondPath), StringComparison.InvariantCultureIgnoreCase) == 0);
    }

    /// <summary>
    /// Determines whether the errorInfo is suitable to show.
    /// </summary>
    /// <param name="anErrorInfo">The errorInfo.</param>
    /// <returns>
    /// 	<c>true</c> if the specified errorInfo is suitable; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsSuitableErrorInfo(ErrorInfo anErrorInfo)
    {
      // Each test runs only if the earlier ones passed, so ErrorCode is known non-null before
      // StartsWith; a code beginning with v00 in any case, an empty message or file name, or a
      // CodeCurrent of 0 rejects the message.
      return (anErrorInfo != null)
             && (!String.IsNullOrEmpty(anErrorInfo.ErrorCode))
             && (!anErrorInfo.ErrorCode.StartsWith("v00", true, CultureInfo.InvariantCulture))
             && (!String.IsNullOrEmpty(anErrorInfo.Message))
             && (!String.IsNullOrEmpty(anErrorInfo.FileName))
             && (anErrorInfo.CodeCurrent != 0);
    }

    /// <summary>
    /// Replaces all digits of the message with replacementChar.
    /// </summary>
    /// <param name="aString">The message.</param>
    /// <param name="replacementChar">The replacement char.</param>
    /// <returns></returns>
    public static string NormalizeMessage(string aString, char replacementChar)
    {
      StringBuilder builder = new StringBuilder(aString.Length);

      for (var i = 0; i < aString.Length; i++)
      {
        if (Char.IsDigit(aString[i]))
        {
          var index = i;
          while ((index < aString.Length) && (Char.IsDigit(aString[index])))
            index++;

          // Sets i to the last character of the run, so the loop's increment lands on the first
          // character after it.
          i += index - i - 1;
          builder.Append(replacementChar);
        }
        else if (Char.IsWhiteSpace(aString[i]))
        {
          var index = i;
          while ((index < aString.Length) && Char.IsWhiteSpace(aString[index]))
            index++;

          // Same skip as for digits; tabs and line breaks also collapse into the single space.
          i += index - i - 1;
          builder.Append(' ');
        }
        else
        {
          builder.Append(aString[i]);
        }
      }
      return builder.ToString();
    }
  }

  /// <summary>
  /// Represents errors that occur during EVBENORMessageBase application ececution
  /// </summary>
  [Serializable]
  public sealed class MessageBaseException : Exception
  {
    public MessageBaseException(string message)
      : base(message)
    { }

    public MessageBaseException(string message, Exception inner)
      : base(message, inner)
    { }

    /// <summary>
    /// Lets the exception be rebuilt when it is deserialized.
    /// </summary>
    private MessageBaseException(System.Runtime.Serialization.SerializationInfo info, 
                                 System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    { }
  }

  /// <summary>
  /// Exception to be thrown when project's version unmatch the current program version 
  /// </summary>
  [Serializable]
  public sealed class MismatchVersionException : Exception
  {
    private int _currentVersion;
    /// <summary>
    /// NonSerialized affects only field-based serialization; GetObjectData writes these values
    /// under named keys, so they still travel with the exception.
    /// </summary>
    [NonSerialized]
    private int? _loadedVersion;
    [NonSerialized]
    private string _projectName;

    public int CurrentVersion
    {
      get { return _currentVersion; }
    }

    public int? LoadedVersion
    {
      get { return _loadedVersion; }
    }

    public string ProjectName
    {
      get { return _projectName; }
    }

    /// <summary>
    /// Shared by both public constructors; LoadedVersion may be null.
    /// </summary>
    private void InitVersions(int currentVersion, int? loadedVersion, string projectName)
    {
      _currentVersion = currentVersion;
      _loadedVersion = loadedVersion;
      _projectName = projectName;
    }

    public MismatchVersionException(string message, int currentVersion, int? loadedVersion, string projectName)
      : base(message)
    {
      InitVersions(currentVersion, loadedVersion, projectName);
    }

    public MismatchVersionException(string message, Exception innerException, int currentVersion, int? loadedVersion, string projectName)
      : base(message, innerException)
    {
      InitVersions(currentVersion, loadedVersion, projectName);
    }

    private MismatchVersionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      : base(info, context)
    {
      _currentVersion = info.GetInt32("currentVersion");
      // Reads back a possibly null loaded version; the key strings here must match the ones
      // written in GetObjectData.
      _loadedVersion = info.GetValue("loadedVersion", typeof(int?)) as int?;
      _projectName = info.GetString("projectName");
    }

    [System.Security.Permissions.SecurityPermission(
      System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("currentVersion", _currentVersion);
      info.AddValue("loadedVersion", _loadedVersion);
      info.AddValue("projectName", _projectName);
    }
  }
}
