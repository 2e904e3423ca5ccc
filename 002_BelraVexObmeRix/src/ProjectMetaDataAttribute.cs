/*
 * Declares the attribute placed on ProjectDataColumnNames constants to give each generated
 * DataColumn its type and default value; reflection reads both when a message table is built.
 */
using System;
using System.Data;
using System.ComponentModel;

namespace BelraVex.ObmeRix
{
  /// <summary>
  /// Apply this attribute to EVBENORMessageBase.ProjectDataColumnNames enum constants. 
  /// </summary>
  [AttributeUsage(AttributeTargets.All, Inherited = false)]
  public sealed class ProjectMetaDataAttribute : Attribute
  {
    private Type _dataColumnType;
    private object _defaultValue;

    /// <summary>
    /// Type of DataColumn that will be constructed for this constant
    /// </summary>
    public Type DataColumnType
    {
      get { return _dataColumnType; }
      set { _dataColumnType = value; }
    }

    public object DefaultValue
    {
      get { return _defaultValue; }
      set { _defaultValue = value; }
    }

    /// <summary>
    /// Only the parameterless constructor is public, so DataColumnType and DefaultValue are given
    /// as named arguments; either one left unset stays null.
    /// </summary>
    public ProjectMetaDataAttribute()
      : this(null)
    { }

    private ProjectMetaDataAttribute(Type dataColumnType)
      : this(dataColumnType, null)
    { }

    private ProjectMetaDataAttribute(Type dataColumnType, object defaultValue)
    {
      _dataColumnType = dataColumnType;
      _defaultValue = defaultValue;
    }
  }
}
