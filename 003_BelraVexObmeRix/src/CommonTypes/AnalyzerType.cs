/*
 * The analyzer (rule group) a message comes from. The numbers are stored in the Analyzer column of
 * the .plog message table and used in the error list's row filters ("Analyzer = '3'"), so they must
 * not change. The XmlEnum names are the short names the toolbar shows (64, MP, GA, OP, CS) and are
 * what XML serialization writes, e.g. for the settings' StatisticsFilter keys.
 */
using System.Xml.Serialization;

namespace BelraVex.ObmeRix.CommonTypes
{
    public enum AnalyzerType
    {
        [XmlEnum("Fail")]
        Unknown = 0,
        [XmlEnum("64")]
        Viva64 = 1,
        [XmlEnum("MP")]
        VivaMP = 2,
        [XmlEnum("GA")]
        General = 3,
        [XmlEnum("OP")]
        Optimization = 4,
        [XmlEnum("CS")]
        CustomerSpecific = 5,
        [XmlEnum("GPA")]
        GPAAnalyzer = 6
    }
}
