using System;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Метаданные для колонок таблицы projectTable в классе MessageBase.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class ProjectMetaDataAttribute : Attribute
    {
        /// <summary>
        /// Only the public parameterless constructor is reachable, so both values start null; a
        /// column type or default comes only through the property setters in the attribute usage.
        /// </summary>
        private Type _dataColumnType;
        private object _defaultValue;

        /// <summary>
        /// Тип колонки
        /// </summary>
        public Type DataColumnType
        {
            get { return _dataColumnType; }
            set { _dataColumnType = value; }
        }

        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        public object DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// .ctor
        /// </summary>
        public ProjectMetaDataAttribute(): this(null){}

        /// <summary>
        /// .ctor
        /// </summary>
        private ProjectMetaDataAttribute(Type dataColumnType): this(dataColumnType, null){}

        /// <summary>
        /// .ctor
        /// </summary>
        private ProjectMetaDataAttribute(Type dataColumnType, object defaultValue) 
        {
            // A null column type here gives a DataColumn of the DataTable default type when
            // ManufactureProjectTable builds the column.
            _dataColumnType = dataColumnType;
            _defaultValue = defaultValue;
        }
    }
}
