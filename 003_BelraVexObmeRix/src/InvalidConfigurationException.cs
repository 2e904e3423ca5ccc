/*
 * Signals a project configuration that could not be obtained and carries the project name through
 * serialization. ProcessInternalError treats it as a short notice rather than an internal error.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace BelraVex.ObmeRix
{
    /// <summary>
    /// Invalid configuration exception
    /// </summary>
    [Serializable]
    public class InvalidConfigurationException : Exception
    {
        private string _projectName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="projectName">Project name</param>
        public InvalidConfigurationException(string projectName)
        {
            _projectName = projectName;
        }
        public InvalidConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key "projectName" must match the one written in GetObjectData, since GetString
            // throws when the key is missing.
            _projectName = info.GetString("projectName");
        }
        /// <summary>
        /// Serialized obect with data
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("projectName", _projectName);
        }

        /// <summary>
        /// Gets project name
        /// </summary>
        /// <returns>Project name or "current" string if project name is not set</returns>
        public string GetProjectName()
        {
            // A null or empty name reads as "current", so callers always get a non-empty name.
            if (string.IsNullOrEmpty(_projectName))
                return "current";
            else
                return _projectName;
        }
    }
}
