using System.Collections.Generic;

namespace BelraVex.ObmeRix.Models
{
    /// <summary>
    /// C and C++ reserved words; the editor offers no reference or definition search for them.
    /// </summary>
    public static class CppKeyWords
    {
        public static readonly HashSet<string> Keywords = new HashSet<string>
        {
            "alignas", "alignof", "asm", "auto", "bool", "break", "case", "catch", "char", "char16_t", "char32_t",
            "class", "const", "constexpr", "const_cast", "continue", "decltype", "default", "delete", "do", "double",
            "dynamic_cast", "else", "enum", "explicit", "export", "extern", "false", "float", "for", "friend", "goto",
            "if", "inline", "int", "long", "mutable", "namespace", "new", "noexcept", "nullptr", "operator", "private",
            "protected", "public", "register", "reinterpret_cast", "return", "short", "signed", "sizeof", "static",
            "static_assert", "static_cast", "struct", "switch", "template", "this", "thread_local", "throw", "true",
            "try", "typedef", "typeid", "typename", "union", "unsigned", "using", "virtual", "void", "volatile",
            "wchar_t", "while", "define", "include", "ifdef", "ifndef", "endif", "elif", "pragma", "undef"
        };
    }
}
