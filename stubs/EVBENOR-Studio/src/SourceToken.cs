/*
 * Part of the EVBENOR-Studio.exe stand-in (the C++ analyzer): one token of the analyzed text with
 * the file (index into PreprocessedFile.Files) and line it comes from.
 */
namespace BelraVex.ObmeRix.CppAnalyzer
{
    enum TokenKind
    {
        Identifier,
        Number,
        Literal,
        Punctuator
    }

    class SourceToken
    {
        public string Text;
        public TokenKind Kind;
        public int File;
        public int Line;

        public SourceToken(string text, TokenKind kind, int file, int line)
        {
            Text = text;
            Kind = kind;
            File = file;
            Line = line;
        }
    }
}
