using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Analyzer.Tests
{
    /// <summary>
    /// One test per group of related rules. Each case is a class body that the analyzer, run as its
    /// user runs it, must flag with the given code ("" = must flag nothing); a group's cases share
    /// one project, and each reported line is traced back to the case it lies in.
    /// </summary>
    public class RuleGroupTests
    {
        [Fact]
        public void IfStatementRules() => Check(
            ("V3003", "void M(int a) { if (a == 1) t = 1; else if (a == 2) t = 2; else if (a == 1) t = 3; }"),
            ("", "void M(int a) { if (a == 1) t = 1; else if (a == 2) t = 2; else if (a == 3) t = 3; }"),
            ("V3004", "void M(int a) { if (a > 0) { t = a; } else { t = a; } }"),
            ("", "void M(int a) { if (a > 0) { t = a; } else { t = -a; } }"),
            ("V3011", "void M(int a) { if (a > 0) { if (a <= 0) t = a; } }"),
            ("V3018", "void M(int a)\n{\n if (a > 0)\n {\n t = 1;\n } if (a > 1)\n {\n t = 2;\n }\n}"),
            ("", "void M(int a)\n{\n if (a > 0)\n {\n t = 1;\n }\n else if (a > 1)\n {\n t = 2;\n }\n}"),
            ("V3021", "int M(int a)\n{\n if (a > 5)\n return 1;\n if (a > 5)\n return 2;\n return 0;\n}"),
            ("V3029", "void M(int a)\n{\n if (a > 0)\n t = 1;\n if (a > 0)\n u = 2;\n}"),
            ("", "void M(int a)\n{\n if (a > 0)\n t = 1;\n if (a > 1)\n u = 2;\n}"),
            ("V3030", "void M(int a) { if (a > 0) { t = 1; } else { if (a > 0) t = 2; } }"),
            ("", "void M(int a) { if (a > 0) { t = 1; } else { if (a < -5) t = 2; } }"),
            ("V3033", "void M(int a, int b)\n{\n    if (a > 0)\n        if (b > 0)\n            t = 1;\n    else\n        t = 2;\n}"),
            ("", "void M(int a, int b)\n{\n    if (a > 0)\n        if (b > 0)\n            t = 1;\n        else\n            t = 2;\n}"));

        [Fact]
        public void LoopRules() => Check(
            ("V3007", "void M(int n)\n{\n for (int i = 0; i < n; i++);\n {\n t = n;\n }\n}"),
            ("V3007", "void M(int[] xs)\n{\n foreach (var x in xs);\n {\n t++;\n }\n}"),
            ("", "void M(int[] xs)\n{\n foreach (var x in xs)\n {\n t++;\n }\n}"),
            ("", "void M(int n)\n{\n for (int i = 0; i < n; i++);\n// note\n{\n t = n;\n }\n}"),
            ("V3014", "void M(int n) { for (int i = 0; i < n; i++) for (int j = 0; j < n; i++) t += j; }"),
            ("V3015", "void M(int n) { for (int i = 0; i < n; i++) for (int j = 0; i < n; j++) t += j; }"),
            ("", "void M(int n) { for (int i = 0; i < n; i++) for (int j = 0; j < i; j++) t += j; }"),
            ("V3016", "void M(int n) { for (int i = 0; i < n; i++) { for (i = 0; i < 5; i++) t += i; } }"),
            ("V3020", "void M(int n) { while (t < n) { t++; return; } }"),
            ("", "void M(int n) { while (t < n) { t++; if (t == 3) return; } }"),
            ("V3020", "void M(int n) { while (t < n) { t++; break; if (t == 2) continue; t--; } }"),
            ("V3028", "void M(int n) { for (int i = n; i < n; i++) t += i; }"),
            ("V3032", "bool stop; void M() { while (!stop) System.Threading.Thread.Sleep(10); }"),
            ("", "volatile bool stop; void M() { while (!stop) System.Threading.Thread.Sleep(10); }"));

        [Fact]
        public void ExpressionRules() => Check(
            ("V3017", "void M(int a, int b) { if (a > 0 || (a > 0 && b > 0)) t = 1; }"),
            ("", "void M(int a, int b) { if (a > 0 || (a < 0 && b > 0)) t = 1; }"),
            ("V3019", "void M(object o)\n{\n var s = o as string;\n if (o != null)\n t = s.Length;\n}"),
            ("", "void M(object o)\n{\n var s = o as string;\n if (s != null)\n t = s.Length;\n}"),
            ("V3022", "void M(int a) { if (a > 10 && a < 5) t = a; }"),
            ("V3023", "void M(int a) { if (a == 1 && a != 2) t = a; }"),
            ("", "void M(int a) { if (a == 1 || a == 2) t = a; }"),
            ("V3024", "void M(double d) { if (d == 0.3) t = 1; }"),
            ("V3027", "void M(string s) { if (s.Length == 0 || s == null) t = 0; }"),
            ("", "bool IsNullOrEmpty(string a, string b) { return a == null; }\nvoid M(string s, string v) { if (s.Length == 0 || this.IsNullOrEmpty(s, v)) t = 0; }"),
            ("", "void M(string s) { if (s == null || s.Length == 0) t = 0; }"),
            ("V3031", "void M(bool a, bool b) { if (a || (!a && b)) t = 1; }"),
            ("V3040", "void M(int a) { if (a > 2.5) t = a; }"),
            ("V3041", "double M(int a, int b) { double d = a / b; return d; }"),
            ("", "void Take((int, int) p) { }\nvoid M(int a, int b) { Take((a / b, 1)); }"),
            ("", "double M(int a, int b) { double d = (double)a / b; return d; }"));

        [Fact]
        public void AssignmentRules() => Check(
            ("V3005", "void M(int a) { a = a; t = a; }"),
            ("V3005", "void M(int a, int b) { if (a > 0) a = a; else a = b; t = a; }"),
            ("V3008", "void M(int a)\n{\n int x;\n x = a;\n x = a + 1;\n t = x;\n}"),
            ("V3008", "void M(int a)\n{\n switch (a)\n {\n case 1:\n t = 1;\n t = 2;\n break;\n }\n}"),
            ("", "void M(int a)\n{\n int x;\n x = a;\n t = x;\n x = a + 1;\n t += x;\n}"),
            ("V3034", "void M(bool b) { bool x; x =!b; f = x; }"),
            ("V3035", "void M(int a) { int x = 0; x =+ a; t = x; }"),
            ("V3036", "void M(int a) { int x = 0; x =- a; t = x; }"),
            ("", "void M(int a, bool b) { int x = 0; x += a; x -= a; f = !b; t = x; }"),
            ("V3037", "void M(int a, int b)\n{\n a = b;\n b = a;\n t = a + b;\n}"),
            ("", "void M(int a, int b)\n{\n int c = a;\n a = b;\n b = c;\n t = a + b;\n}"));

        [Fact]
        public void CallRules() => Check(
            ("V3006", "void M(int a) { if (a < 0) new System.ArgumentException(\"a\"); t = a; }"),
            ("", "void M(int a) { if (a < 0) throw new System.ArgumentException(\"a\"); t = a; }"),
            ("V3010", "void M(string s) { s.Replace(\"a\", \"b\"); t = s.Length; }"),
            ("", "void M(string s) { s = s.Replace(\"a\", \"b\"); t = s.Length; }"),
            ("V3025", "string M(int a, int b) { return string.Format(\"{0} {1} {2}\", a, b); }"),
            ("", "string M(int a, int b) { return string.Format(\"{0} {1}\", a, b); }"),
            ("V3038", "int M(int a) { return System.Math.Max(a, a); }"),
            ("", "int M(int a, int b) { return System.Math.Max(a, b); }"),
            ("V3039", "void M() { System.IO.File.Delete(\"/var/data/file.txt\"); }"),
            ("", "void M(string dir) { System.IO.File.Delete(System.IO.Path.Combine(dir, \"file.txt\")); }"));

        [Fact]
        public void DeclarationAndValueRules() => Check(
            ("V3002", "void M(Color c) { switch (c) { case Color.Red: t = 1; break; case Color.Green: t = 2; break; case Color.Blue: t = 3; break; } }"),
            ("", "void M(Color c) { switch (c) { case Color.Red: t = 1; break; case Color.Green: t = 2; break; case Color.Blue: t = 3; break; case Color.Yellow: t = 4; break; } }"),
            ("V3009", "int M(int a) { if (a > 0) return 5; return 5; }"),
            ("", "int M(int a) { if (a > 0) return 5; return 6; }"),
            ("V3012", "int M(bool b, int a) { return b ? a + 1 : a + 1; }"),
            ("", "int M(bool b, int a) { return b ? a + 1 : a - 1; }"),
            ("V3013", "int A(int a) { t += a; return t * 2; }\nint B(int a) { t += a; return t * 2; }"),
            ("", "int A(int a) { t += a; return t * 2; }\nint B(int a) { t -= a; return t * 3; }"),
            ("V3026", "double M(double r) { return 3.141592 * r; }"),
            ("", "double M(double r) { return System.Math.PI * r; }"));

        /// <summary>
        /// Puts each case into its own class, analyzes the project and compares, case by case, the
        /// codes reported on the case's lines with the expected one.
        /// </summary>
        private static void Check(params (string Code, string Members)[] cases)
        {
            var source = new StringBuilder("namespace Cases\n{\n    enum Color { Red, Green, Blue, Yellow }\n");
            var firstLines = new int[cases.Length + 1];
            for (var i = 0; i < cases.Length; i++)
            {
                firstLines[i] = source.ToString().Count(c => c == '\n') + 1;
                source.Append($"class C{i}\n{{\nint t, u; bool f;\n{cases[i].Members}\n}}\n");
            }
            firstLines[cases.Length] = int.MaxValue;
            source.Append("}\n");

            var run = new AnalyzerRun();
            var project = run.WriteProject("Rules", source.ToString());
            run.WriteSettings("Settings.xml");
            var (_, output) = run.Start("-t", project, "-o", "Rules.plog", "-s", "Settings.xml");
            var rows = AnalyzerRun.ReadPlog(Path.Combine(run.Folder, "Rules.plog"));

            var failures = cases.Select((c, i) =>
            {
                var got = rows.Where(r => (int)r["Line"] >= firstLines[i] && (int)r["Line"] < firstLines[i + 1])
                              .Select(r => (string)r["ErrorCode"]).Distinct().OrderBy(code => code);
                var gotText = string.Join(" ", got);
                return gotText == c.Code ? null : $"case {i} ({c.Members.Split('\n')[0]}): expected '{c.Code}', got '{gotText}'";
            }).Where(f => f != null).ToList();

            Assert.True(failures.Count == 0, string.Join("\n", failures) + "\n" + output);
        }
    }
}
