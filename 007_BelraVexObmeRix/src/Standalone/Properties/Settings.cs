using System.Collections.Specialized;
using System.Configuration;

namespace BelraVex.ObmeRix.Standalone.Properties
{
    /// <summary>
    /// The Standalone's own user settings, kept between runs: the recent files list.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        public StringCollection RecentFiles
        {
            get { return (StringCollection)this["RecentFiles"]; }
            set { this["RecentFiles"] = value; }
        }
    }
}
