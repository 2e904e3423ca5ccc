using System;
using System.Runtime.Serialization;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Исключение, сигнализирующее о том, что версия файла предыдущей компиляции проекта не
    /// соответствует версии текущей компиляции.
    /// Класс предназначен для хранения информации об имени файла, текущей версии файла,
    /// версии файла, версия которого несовместима с текущей версией файла.
    /// </summary>
    [Serializable]
    public sealed class MismatchVersionException : Exception
    {
        /// <summary>
        /// Содержит текущую версию файла.
        /// </summary>
        private int _currentVersion;

        /// <summary>
        /// Содержит версию файла, который возбудил исключение.
        /// </summary>
        [NonSerialized]
        private int? _loadedVersion;

        /// <summary>
        /// Содержит имя файла, который возбудил исключение.
        /// </summary>
        [NonSerialized]
        private string _projectName;

        /// <summary>
        /// Получает текущую версию файла.
        /// </summary>
        public int CurrentVersion
        {
            // Only _currentVersion is serialized by default; the other two fields are
            // [NonSerialized] and are carried through GetObjectData and the serialization
            // constructor instead.
            get { return _currentVersion; }
        }

        /// <summary>
        /// Получает версию файла, который возбудил исключение.
        /// </summary>
        public int? LoadedVersion
        {
            get { return _loadedVersion; }
        }

        /// <summary>
        /// Получает имя файла, который возбудил исключение.
        /// </summary>
        public string ProjectName
        {
            get { return _projectName; }
        }

        /// <summary>
        /// Инициализирует версии файла в классе исключения.
        /// </summary>
        /// <param name="currentVersion">Текущая версия файла.</param>
        /// <param name="loadedVersion">Версия файла, который возбудил исключение.</param>
        /// <param name="projectName">Имя файла, который возбудил исключение.</param>
        private void InitVersions(int currentVersion, int? loadedVersion, string projectName)
        {
            this._currentVersion = currentVersion;
            _loadedVersion = loadedVersion;
            _projectName = projectName;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">сообщение.</param>
        /// <param name="currentVersion">Текущая версия файла.</param>
        /// <param name="loadedVersion">Версия файла, который возбудил исключение.</param>
        /// <param name="projectName">Имя файла, который возбудил исключение.</param>
        public MismatchVersionException(string message, int currentVersion, int? loadedVersion, string projectName)
            : base(message)
        {
            InitVersions(currentVersion, loadedVersion, projectName);
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="message">сообщение.</param>
        /// <param name="innerException">внутреннее исключение.</param>
        /// <param name="currentVersion">Текущая версия файла.</param>
        /// <param name="loadedVersion">Версия файла, который возбудил исключение.</param>
        /// <param name="projectName">Имя файла, который возбудил исключение.</param>
        public MismatchVersionException(string message, Exception innerException, int currentVersion, int? loadedVersion, string projectName)
            : base(message, innerException)
        {
            InitVersions(currentVersion, loadedVersion, projectName);
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="info">Информация о классе.</param>
        /// <param name="context">Контекст, в котором выполняется сериализация или десериализация.</param>
        private MismatchVersionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // These keys must match the AddValue names in GetObjectData exactly, or
            // deserialization throws SerializationException.
            _currentVersion = info.GetInt32("currentVersion");
            // A null stored for the nullable value comes back as null through the "as" cast, so a
            // missing loaded version survives the round trip.
            _loadedVersion = info.GetValue("loadedVersion", typeof(int?)) as int?;
            _projectName = info.GetString("projectName");
        }

        /// <summary>
        /// Сериализует информацию об исключении.
        /// </summary>
        /// <param name="info">Информация о классе исключения.</param>
        /// <param name="context">Контекст, в котором выполняется сериализация или десериализация.</param>
        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.Demand,
            SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // The base data is added first so that the standard exception fields stay alongside
            // these three custom entries.
            info.AddValue("currentVersion", _currentVersion);
            info.AddValue("loadedVersion", _loadedVersion);
            info.AddValue("projectName", _projectName);
        }
    }
}
