using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Общие методы из MessageBase и SuppressGeneralRecord
    /// </summary>
    public static class MessageBaseExtensions
    {
        /// <summary>
        /// Преобразует относительный путь path в абсолютный, если path — относительный.
        /// </summary>
        public static string RestoreToCurrentDirectory(string path)
        {
            // Joins the current working directory, not the solution folder, so the result changes
            // if the process directory changes; FullName collapses "..\" segments.
            return Path.IsPathRooted(path) ? path : new FileInfo(string.Concat(Environment.CurrentDirectory, Path.DirectorySeparatorChar.ToString(), path)).FullName;
        }
        
        /// <summary>
        /// Возвращает метаданные для колонки projectTable
        /// </summary>
        /// <param name="projectDataColumnNames">Колонка из таблицы projectTable</param>
        /// <returns>Pair<Type,object>. Возвращаем Pair, т. к. он является структурой, соответственно Pair не может быть null</returns>
        /// <exception cref="MessageBaseException">У константы <see cref="projectDataColumnNames"></see> нет аттрибута <see cref="ProjectMetaDataAttribute"/>. </exception>
        private static Pair<Type, Object> GetProjectMetadata(EVBENORMessageBase.ProjectDataColumnNames projectDataColumnNames)
        {
            // Looks up the enum field by its name, so every ProjectDataColumnNames constant must
            // be a distinct named field; a combined or undefined value gives no field.
            ProjectMetaDataAttribute[] projectMetadataAttributes = (ProjectMetaDataAttribute[])projectDataColumnNames.GetType().GetField(projectDataColumnNames.ToString()).GetCustomAttributes(typeof(ProjectMetaDataAttribute), false);
            // Не должно быть записей без ProjectMetaDataAttribute
            if (projectMetadataAttributes.Length == 1)
                return new Pair<Type, object>(projectMetadataAttributes[0].DataColumnType, projectMetadataAttributes[0].DefaultValue);

            // Zero attributes or more than one both land here, because only exactly one is
            // accepted.
            InvalidOperationException workingInvalidOperationException = new InvalidOperationException(String.Format("{0} has no ProjectMetaDataAttribute attrubute", projectDataColumnNames));
            throw new MessageBaseException("Must have ProjectMetaDataAttribute", workingInvalidOperationException);
        }

        /// <summary>
        /// Создает projectData таблицу.
        /// </summary>
        /// <param name="dataTableName">Имя созданной DataTable.</param>
        /// <returns>Созданная DataTable.</returns>
        public static DataTable ManufactureProjectTable(string dataTableName)
        {
            // Column order follows Enum.GetValues, that is, the numeric order of the constants,
            // not their declaration order.
            DataTable projectTable = new DataTable(dataTableName);
            // Проходим по всем константам ProjectDataColumnNames, чтобы создать колонки.
            foreach (EVBENORMessageBase.ProjectDataColumnNames projectDataColumnName in Enum.GetValues(typeof(EVBENORMessageBase.ProjectDataColumnNames)))
            {
                // Берем метаданные для очередной константы.
                // Возвращаем Pair, т. к. он является структурой, соответственно Pair не может быть null.
                Pair<Type, object> projectMetadata = GetProjectMetadata(projectDataColumnName);

                // Создаем колонку для этой константы
                DataColumn col =
                    new DataColumn(
                        Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), projectDataColumnName),
                        projectMetadata.First);
                // Устанавливаем значение по умолчанию для этой колонки
                col.DefaultValue = projectMetadata.Second;

                // A duplicate enum name would make Add throw DuplicateNameException.
                projectTable.Columns.Add(col);
            }

            // The key needs the columns to exist already, so it must come after the loop.
            ManufactureProjectPrimaryKey(projectTable);
            return projectTable;
        }

        /// <summary>
        /// Создаем Primary Key в projectTable
        /// </summary>
        /// <param name="projectTable">projectTable с уже созданными колонками</param>
        private static void ManufactureProjectPrimaryKey(DataTable projectTable)
        {
            // Создаем массив из колонок, которые образуют Primary Key в projectTable
            EVBENORMessageBase.ProjectDataColumnNames[] columnNames =
                new EVBENORMessageBase.ProjectDataColumnNames[] {
                                       EVBENORMessageBase.ProjectDataColumnNames.FileName,
                                       EVBENORMessageBase.ProjectDataColumnNames.ErrorCode,
                                       EVBENORMessageBase.ProjectDataColumnNames.Message,
                                       EVBENORMessageBase.ProjectDataColumnNames.CodePrev,
                                       EVBENORMessageBase.ProjectDataColumnNames.CodeCurrent,
                                       EVBENORMessageBase.ProjectDataColumnNames.CodeNext
                                   };

            // Получили названия колонок, которые образуют Primary Key в projectTable
            List<String> columnsForPrimaryKey = new List<String>(columnNames.Length);
            // This list sets the key column order, which must match both GetMessagePkValues
            // overloads so that Rows.Find compares value for value.
            foreach (EVBENORMessageBase.ProjectDataColumnNames projectDataCoumn in columnNames)
                columnsForPrimaryKey.Add(Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), projectDataCoumn));

            // Получили колонки, которые образуют Primary Key в projectTable
            List<DataColumn> listColumnsForPrimaryKey = new List<DataColumn>(columnNames.Length);
            for (int index = 0; index < columnsForPrimaryKey.Count; index++)
            {
                string columnName = columnsForPrimaryKey[index];
                // A name missing from the table gives null here, and setting PrimaryKey with a
                // null column fails.
                listColumnsForPrimaryKey.Add(projectTable.Columns[columnName]);
            }

            // Создаем PrimaryKey
            projectTable.PrimaryKey = listColumnsForPrimaryKey.ToArray();
        }
        
        /// <summary>
        /// Values in the same order as the key built in ManufactureProjectPrimaryKey: FileName,
        /// ErrorCode, Message, CodePrev, CodeCurrent, CodeNext.
        /// </summary>
        public static Object[] GetMessagePkValues(CommonTypes.ErrorInfo errorInfo)
        {
            Object[] values = new Object[]
                                  {
                                      errorInfo.FileName,
                                      errorInfo.ErrorCode,
                                      errorInfo.Message,
                                      errorInfo.CodePrev,
                                      errorInfo.CodeCurrent,
                                      errorInfo.CodeNext
                                  };
            return values;
        }

        /// <summary>
        /// Формирует значения колонок первичного ключа для записи из DataRow.
        /// </summary>
        /// <param name="row">Строка, для которой создается первичный ключ.</param>
        /// <returns>Объект, содержащий значения колонок первичного ключа</returns>
        public static Object[] GetMessagePkValues(DataRow row)
        {
            // Same key order as the ErrorInfo overload, so a row and a message with equal fields
            // give equal arrays.
            Object[] values = new Object[]
                                  {
                                      row[Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), EVBENORMessageBase.ProjectDataColumnNames.FileName)],
                                      row[Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), EVBENORMessageBase.ProjectDataColumnNames.ErrorCode)],
                                      row[Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), EVBENORMessageBase.ProjectDataColumnNames.Message)],
                                      row[Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), EVBENORMessageBase.ProjectDataColumnNames.CodePrev)],
                                      row[Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), EVBENORMessageBase.ProjectDataColumnNames.CodeCurrent)],
                                      row[Enum.GetName(typeof(EVBENORMessageBase.ProjectDataColumnNames), EVBENORMessageBase.ProjectDataColumnNames.CodeNext)]
                                  };

            return values;
        }

        /// <summary>
        /// Заполняет колонки первичного ключа записи таблицы project из AnalyzerMessage
        /// </summary>
        /// <param name="analyzerMessage">
        /// Сообщение анализатора
        /// </param>
        /// <param name="messageRecord">
        /// Запись таблицы проекта
        /// </param>
        public static void FillRecord(CommonTypes.ErrorInfo analyzerMessage, DataRow messageRecord)
        {
            // Заполнение первичного ключа
            string columnName = Enum.GetName(typeof (EVBENORMessageBase.ProjectDataColumnNames),
                                              EVBENORMessageBase.ProjectDataColumnNames.FileName);
            // Enum.GetName returns null only for an undefined value; with named constants each
            // column is always set.
            if (columnName != null) messageRecord[columnName] = analyzerMessage.FileName;

            // Заполнение первичного ключа
            columnName = Enum.GetName(typeof (EVBENORMessageBase.ProjectDataColumnNames),
                                              EVBENORMessageBase.ProjectDataColumnNames.ErrorCode);
            if (columnName != null) messageRecord[columnName] = analyzerMessage.ErrorCode;

            // Заполнение первичного ключа
            columnName = Enum.GetName(typeof (EVBENORMessageBase.ProjectDataColumnNames),
                                              EVBENORMessageBase.ProjectDataColumnNames.Message);
            if (columnName != null) messageRecord[columnName] = analyzerMessage.Message;

            // Заполнение первичного ключа
            columnName = Enum.GetName(typeof (EVBENORMessageBase.ProjectDataColumnNames),
                                              EVBENORMessageBase.ProjectDataColumnNames.CodePrev);
            if (columnName != null) messageRecord[columnName] = analyzerMessage.CodePrev;

            // Заполнение первичного ключа
            columnName = Enum.GetName(typeof (EVBENORMessageBase.ProjectDataColumnNames),
                                              EVBENORMessageBase.ProjectDataColumnNames.CodeCurrent);
            if (columnName != null) messageRecord[columnName] = analyzerMessage.CodeCurrent;

            // Заполнение первичного ключа
            columnName = Enum.GetName(typeof (EVBENORMessageBase.ProjectDataColumnNames),
                                              EVBENORMessageBase.ProjectDataColumnNames.CodeNext);
            if (columnName != null) messageRecord[columnName] = analyzerMessage.CodeNext;
        }

        /// <summary>
        /// Строит относительный путь из последовательности <see cref="suppressPath"/> в последовательность <see cref="projectFileName"/>.
        /// </summary>
        /// <returns>строку, представлюящую относительный путь.</returns>
        public static string GetRelativePath(string suppressPath, string projectFileName)
        {
            // Different roots, such as C:\ and D:\, or an empty path, have no relative form, so
            // the project path is returned unchanged.
            if (!IsOnTheSameLogicalDrive(suppressPath, projectFileName)) return projectFileName;

            // create uri-s
            Uri baseUri = new Uri(suppressPath, UriKind.Absolute);
            Uri projectUri = new Uri(projectFileName, UriKind.Absolute);

            // The Uri result uses '/' separators and escapes characters such as spaces as %20, and
            // it is relative to the directory of suppressPath. Example: C:\a\s.xml to C:\a\b\p.cs
            // gives "b/p.cs".
            return baseUri.MakeRelativeUri(projectUri).ToString();
        }

        /// <summary>
        /// Восстанавливает полный путь для файла <see cref="relativeFileName">, используя путь расположения <see cref="suppressPath">.
        /// </summary>
        public static string RestoreAbsolutePath(string suppressPath, string relativeFileName)
        {
            // Absolute paths, including those kept by GetRelativePath across drives, pass through
            // untouched.
            if (Path.IsPathRooted(relativeFileName)) return relativeFileName;

            string suppressDirectoryName = Path.GetDirectoryName(suppressPath);
            // FullName turns the '/' separators from GetRelativePath back into native ones. The
            // %20 escaping is undone before that.
            return new FileInfo(string.Concat(suppressDirectoryName, Path.DirectorySeparatorChar.ToString(), Uri.UnescapeDataString(relativeFileName))).FullName;
        }

        private static bool IsOnTheSameLogicalDrive(string firstPath, string secondPath)
        {
            // Root comparison ignores case, so "c:\" and "C:\" count as the same drive.
            return !string.IsNullOrEmpty(firstPath) && !string.IsNullOrEmpty(secondPath) &&
                   string.Compare(Path.GetPathRoot(firstPath), Path.GetPathRoot(secondPath), StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Проверяет, корректна ли структура ErrorInfo, проверяет только наличие обязательных полей
        /// </summary>
        public static bool IsSuitableErrorInfo(CommonTypes.ErrorInfo anErrorInfo)
        {
            // Codes starting with "v00" in any case are rejected along with null or empty code,
            // message or file name, and a zero CodeCurrent.
            return anErrorInfo != null &&
                   !string.IsNullOrEmpty(anErrorInfo.ErrorCode) && !anErrorInfo.ErrorCode.StartsWith("v00", true, CultureInfo.InvariantCulture) && 
                   !string.IsNullOrEmpty(anErrorInfo.Message) &&
                   !string.IsNullOrEmpty(anErrorInfo.FileName) &&
                    anErrorInfo.CodeCurrent != 0;
        }

        /// <summary>
        /// Производит замену числовых значений и упрощение структуры строки, 
        /// чтоб иметь возможность сравнивать сообщения с незначительными отличиями
        /// Последовательность пробельных символов заменяется на один пробел, число на символ из аргумента
        /// </summary>
        public static string NormalizeMessage(string aString, char replacementChar)
        {
            // A null string throws NullReferenceException here. An empty string returns an empty
            // string.
            StringBuilder resultStr = new StringBuilder(aString.Length);
            for (int i = 0; i < aString.Length; i++)
            {
                if (Char.IsDigit(aString[i]))
                {
                    int digitsStart = i;
                    while (digitsStart < aString.Length && Char.IsDigit(aString[digitsStart]))
                        digitsStart++;
                    // The loop's i++ advances once more, so i is set to the last character of the
                    // run; the algebra reduces to digitsStart - 1. Example: "ab123c" with '#'
                    // gives "ab#c".
                    i = i + digitsStart - i - 1;
                    resultStr.Append(replacementChar);
                }
                else if (Char.IsWhiteSpace(aString[i]))
                {
                    int whiteSpaceCount = i;
                    while (whiteSpaceCount < aString.Length && Char.IsWhiteSpace(aString[whiteSpaceCount]))
                        whiteSpaceCount++;
                    // The same skip for whitespace: "a \t\n b" becomes "a b". Leading and trailing
                    // runs still leave one space.
                    i = i + whiteSpaceCount - i - 1;
                    resultStr.Append(' ');
                }
                else
                    resultStr.Append(aString[i]);
            }
            return resultStr.ToString();
        }
    }
}
