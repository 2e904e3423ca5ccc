namespace Unicode
{
    /// <summary>
    /// Checks whether bytes form valid UTF-8: every lead byte is followed by the right number of
    /// 10xxxxxx continuation bytes, with no overlong forms or surrogates.
    /// </summary>
    public static class Utf8Checker
    {
        public static bool IsUtf8(byte[] buffer, int length)
        {
            int i = 0;
            while (i < length)
            {
                byte b = buffer[i];
                int extra;
                int min;
                if (b < 0x80) { i++; continue; }
                else if ((b & 0xE0) == 0xC0) { extra = 1; min = 0x80; }
                else if ((b & 0xF0) == 0xE0) { extra = 2; min = 0x800; }
                else if ((b & 0xF8) == 0xF0) { extra = 3; min = 0x10000; }
                else return false;

                if (i + extra >= length)
                    return false;
                int code = b & (0x3F >> extra);
                for (int k = 1; k <= extra; k++)
                {
                    if ((buffer[i + k] & 0xC0) != 0x80)
                        return false;
                    code = (code << 6) | (buffer[i + k] & 0x3F);
                }
                if (code < min || code > 0x10FFFF || (code >= 0xD800 && code <= 0xDFFF))
                    return false;
                i += extra + 1;
            }
            return true;
        }
    }
}
