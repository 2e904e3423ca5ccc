/*
 * The version file on the product site that the update check reads (XML); only files of
 * compatibility version "1" are understood.
 */
using System.Xml.Serialization;

namespace BelraVex.ObmeRix
{
    [XmlRoot("ApplicationUpdate")]
    public class ApplicationUpdate
    {
        public string CompatibilityVersion { get; set; }
        public string Version { get; set; }
    }
}
