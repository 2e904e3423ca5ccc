/*
 * Maps an analyzer enum value to the name set by its XmlEnum attribute, which is the name that XML
 * serialization writes for that value.
 */
namespace BelraVex.ObmeRix.Statistics {
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    using CommonTypes;

    public static class AnalyzerTypeUtils {
        /// <summary>
        /// Gets the short name.
        /// </summary>
        /// <param name="analyzerType">Type of the analyzer.</param>
        public static string GetShortName(AnalyzerType analyzerType) {
            // Reflection looks up the enum field named by the value. GetField returns null for a
            // value that has no named member, and First throws if the field lacks an
            // XmlEnumAttribute.
            return analyzerType.GetType()
                                .GetField(analyzerType.ToString())
                                .GetCustomAttributes(typeof(XmlEnumAttribute), false)
                                .Cast<XmlEnumAttribute>()
                                .First()
                                .Name;
        }
    }
}
