/*
 * Part of the EVBENOR-Studio.exe stand-in (the C++ analyzer): one finding of a check, at the token
 * where it was found.
 */
namespace BelraVex.ObmeRix.CppAnalyzer
{
    class Finding
    {
        public string Code;
        public uint Level;
        public string Message;
        public SourceToken Token;

        public Finding(string code, uint level, string message, SourceToken token)
        {
            Code = code;
            Level = level;
            Message = message;
            Token = token;
        }
    }
}
