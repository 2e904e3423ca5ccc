using System.Text;

namespace KlerksSoft
{
    /// <summary>
    /// Tells a text file's encoding from the byte-order mark at its start.
    /// </summary>
    public static class TextFileEncodingDetector
    {
        /// <summary>
        /// Returns the encoding whose byte-order mark begins the bytes, and the mark's length in
        /// bomLength; null and 0 when there is none. UTF-32 LE is tested before UTF-16 LE, whose
        /// mark is its prefix.
        /// </summary>
        public static Encoding DetectBOMBytes(byte[] BOMBytes, out int bomLength)
        {
            bomLength = 0;
            if (BOMBytes.Length >= 4 && BOMBytes[0] == 0xFF && BOMBytes[1] == 0xFE && BOMBytes[2] == 0 && BOMBytes[3] == 0)
            {
                bomLength = 4;
                return Encoding.UTF32;
            }
            if (BOMBytes.Length >= 4 && BOMBytes[0] == 0 && BOMBytes[1] == 0 && BOMBytes[2] == 0xFE && BOMBytes[3] == 0xFF)
            {
                bomLength = 4;
                return new UTF32Encoding(true, true);
            }
            if (BOMBytes.Length >= 3 && BOMBytes[0] == 0xEF && BOMBytes[1] == 0xBB && BOMBytes[2] == 0xBF)
            {
                bomLength = 3;
                return Encoding.UTF8;
            }
            if (BOMBytes.Length >= 2 && BOMBytes[0] == 0xFF && BOMBytes[1] == 0xFE)
            {
                bomLength = 2;
                return Encoding.Unicode;
            }
            if (BOMBytes.Length >= 2 && BOMBytes[0] == 0xFE && BOMBytes[1] == 0xFF)
            {
                bomLength = 2;
                return Encoding.BigEndianUnicode;
            }
            return null;
        }
    }
}
