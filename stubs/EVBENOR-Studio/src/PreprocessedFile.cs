/*
 * Part of the EVBENOR-Studio.exe stand-in (the C++ analyzer): the analyzed text as tokens, each
 * with the original file and line it comes from. Line markers of a preprocessed file set them:
 * gcc/clang `# 12 "file" flags` (flag 3: a system header) and Visual C++ `#line 12 "file"`; the
 * line after a marker is that line of that file. Without markers (a source file read as it is)
 * the lines are the source file's own. Other directives and comments are skipped. The source
 * file and the files named by markers, less gcc's <built-in>/<command-line>, are its
 * dependencies. The original files are read for the texts of reported lines (the error list
 * hashes them to find the line again); a file that can't be read gives the text seen here.
 * A relative marker name is relative to the folder gcc ran in: it is looked for from the source's
 * folder, the analyzed file's, the current folder, then each folder above the source's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BelraVex.ObmeRix.CppAnalyzer
{
    class PreprocessedFile
    {
        private static readonly string[] Punctuators =
        {
            ">>=", "<<=", "...", "->*", "->", "++", "--", "<<", ">>", "<=", ">=", "==", "!=", "&&", "||",
            "+=", "-=", "*=", "/=", "%=", "&=", "|=", "^=", "::", ".*", "##"
        };

        public readonly List<SourceToken> Tokens = new List<SourceToken>();
        /// <summary>Full paths of the files the text comes from; index 0 is the source file.</summary>
        public readonly List<string> Files = new List<string>();
        public readonly HashSet<int> SystemFiles = new HashSet<int>();
        public readonly HashSet<int> PseudoFiles = new HashSet<int>();

        private readonly Dictionary<long, string> seenLines = new Dictionary<long, string>();
        private readonly Dictionary<int, string[]> originalLines = new Dictionary<int, string[]>();
        private readonly string[] searchDirs;
        private bool inComment;

        private PreprocessedFile(string sourceFile, string analyzedFile)
        {
            searchDirs = new[] { Path.GetDirectoryName(Path.GetFullPath(sourceFile)), Path.GetDirectoryName(Path.GetFullPath(analyzedFile)), Environment.CurrentDirectory }
                .Concat(FoldersUp(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetFullPath(sourceFile))))).ToArray();
            Files.Add(Path.GetFullPath(sourceFile));
        }

        public static PreprocessedFile Read(string analyzedFile, string sourceFile)
        {
            PreprocessedFile text = new PreprocessedFile(sourceFile, analyzedFile);
            int file = 0, line = 1;
            foreach (string rawLine in File.ReadAllLines(analyzedFile))
            {
                if (!text.inComment && rawLine.TrimStart().StartsWith("#"))
                {
                    if (text.ReadLineMarker(rawLine.TrimStart().Substring(1), ref file, ref line))
                        continue;
                }
                else
                {
                    text.seenLines[Key(file, line)] = rawLine;
                    text.Tokenize(rawLine, file, line);
                }
                line++;
            }
            return text;
        }

        /// <summary>The source file, then the included files in the order met (not gcc's pseudo files).</summary>
        public IEnumerable<string> Dependencies
        {
            get { return Enumerable.Range(0, Files.Count).Where(i => !PseudoFiles.Contains(i)).Select(i => Files[i]); }
        }

        /// <summary>Text of a line of an original file (1-based); empty outside the file.</summary>
        public string LineText(int file, int line)
        {
            string[] lines;
            if (!originalLines.TryGetValue(file, out lines))
            {
                try
                {
                    lines = File.ReadAllLines(Files[file]);
                }
                catch (Exception)
                {
                    lines = null;
                }
                originalLines[file] = lines;
            }
            string text;
            if (lines != null)
                return line >= 1 && line <= lines.Length ? lines[line - 1] : string.Empty;
            return seenLines.TryGetValue(Key(file, line), out text) ? text : string.Empty;
        }

        private static IEnumerable<string> FoldersUp(string dir)
        {
            for (; dir != null; dir = Path.GetDirectoryName(dir))
                yield return dir;
        }

        private static long Key(int file, int line)
        {
            return ((long)file << 32) | (uint)line;
        }

        /// <summary>
        /// Reads "[line] N ["file" [flags]]" after the '#'; false for any other directive.
        /// </summary>
        private bool ReadLineMarker(string directive, ref int file, ref int line)
        {
            string rest = directive.TrimStart();
            if (rest.StartsWith("line"))
                rest = rest.Substring(4).TrimStart();
            int digits = 0;
            while (digits < rest.Length && char.IsDigit(rest[digits]))
                digits++;
            if (digits == 0)
                return false;
            line = int.Parse(rest.Substring(0, digits));
            rest = rest.Substring(digits).TrimStart();
            if (rest.StartsWith("\""))
            {
                StringBuilder name = new StringBuilder();
                int i = 1;
                for (; i < rest.Length && rest[i] != '"'; i++)
                {
                    if (rest[i] == '\\' && i + 1 < rest.Length)
                        i++;
                    name.Append(rest[i]);
                }
                file = FileIndex(name.ToString());
                if (rest.Substring(Math.Min(i + 1, rest.Length)).Split(' ').Contains("3"))
                    SystemFiles.Add(file);
            }
            return true;
        }

        private int FileIndex(string name)
        {
            bool pseudo = name.StartsWith("<") && name.EndsWith(">");
            string path = name;
            if (!pseudo)
            {
                path = Path.GetFullPath(Path.Combine(searchDirs[0], name));
                if (!Path.IsPathRooted(name))
                {
                    string existing = searchDirs.Select(d => Path.Combine(d, name)).FirstOrDefault(File.Exists);
                    if (existing != null)
                        path = Path.GetFullPath(existing);
                }
            }
            int index = Files.FindIndex(f => string.Equals(f, path, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
                return index;
            Files.Add(path);
            if (pseudo)
                PseudoFiles.Add(Files.Count - 1);
            return Files.Count - 1;
        }

        private void Tokenize(string s, int file, int line)
        {
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                if (inComment)
                {
                    int end = s.IndexOf("*/", i, StringComparison.Ordinal);
                    inComment = end < 0;
                    i = end < 0 ? n : end + 2;
                    continue;
                }
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (c == '/' && i + 1 < n && s[i + 1] == '/')
                    break;
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    inComment = true;
                    i += 2;
                    continue;
                }

                int start = i;
                TokenKind kind;
                if (char.IsLetter(c) || c == '_')
                {
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_'))
                        i++;
                    kind = TokenKind.Identifier;
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    for (i++; i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '.' || s[i] == '_' || ((s[i] == '+' || s[i] == '-') && "eEpP".IndexOf(s[i - 1]) >= 0)); i++)
                    { }
                    kind = TokenKind.Number;
                }
                else if (c == '"' || c == '\'')
                {
                    for (i++; i < n && s[i] != c; i++)
                    {
                        if (s[i] == '\\')
                            i++;
                    }
                    i = Math.Min(i + 1, n);
                    kind = TokenKind.Literal;
                }
                else
                {
                    string punctuator = Punctuators.FirstOrDefault(p => string.CompareOrdinal(s, i, p, 0, p.Length) == 0) ?? c.ToString();
                    i += punctuator.Length;
                    kind = TokenKind.Punctuator;
                }
                Tokens.Add(new SourceToken(s.Substring(start, i - start), kind, file, line));
            }
        }
    }
}
