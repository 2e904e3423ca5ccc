/*
 * Part of the EVBENOR-Studio.exe stand-in (the C++ analyzer): the plain checks it really performs
 * on the tokens, both of the General Analysis group (analysis-mode bit 4):
 * - V501: the same sub-expression on both sides of '==', '-', '&&' or '||'. The operands are
 *   found by C operator precedence: to the left up to an operator of lower precedence, to the
 *   right up to one of lower or equal precedence (the operators are left-associative), bracketed
 *   groups taken whole, stopping at an unmatched bracket, ';', ',', '?', ':', an assignment or a
 *   statement keyword. Operands without a name (constant arithmetic from macros) are left.
 * - V559: an assignment '=' at the top level of an if or while condition (after a C++17
 *   init-statement, if any); `if ((a = b))` in extra brackets and a declaration
 *   (`if (T* p = f())`) are not reported.
 * The message texts are those of the options page (OptionsPageDetectableErrorsCpp).
 */
using System.Collections.Generic;
using System.Linq;

namespace BelraVex.ObmeRix.CppAnalyzer
{
    static class Checks
    {
        /// <summary>analysis-mode bit of the General Analysis group; 0 means every group (CLMonitor writes it).</summary>
        public const int GeneralAnalysisBit = 4;

        private static readonly Dictionary<string, int> Precedence = new Dictionary<string, int>
        {
            { "*", 13 }, { "/", 13 }, { "%", 13 }, { "+", 12 }, { "-", 12 }, { "<<", 11 }, { ">>", 11 },
            { "<", 10 }, { ">", 10 }, { "<=", 10 }, { ">=", 10 }, { "==", 9 }, { "!=", 9 }, { "&", 8 },
            { "^", 7 }, { "|", 6 }, { "&&", 5 }, { "||", 4 }
        };

        private static readonly string[] CheckedOperators = { "==", "-", "&&", "||" };

        private static readonly HashSet<string> Stops = new HashSet<string>
        {
            "(", ")", "[", "]", "{", "}", ";", ",", "?", ":",
            "=", "+=", "-=", "*=", "/=", "%=", "&=", "|=", "^=", "<<=", ">>=",
            "return", "case", "if", "while", "for", "switch", "else", "do", "goto", "throw", "default"
        };

        public static List<Finding> Run(List<SourceToken> tokens, int analysisMode)
        {
            List<Finding> findings = new List<Finding>();
            if (analysisMode != 0 && (analysisMode & GeneralAnalysisBit) == 0)
                return findings;

            for (int i = 0; i < tokens.Count; i++)
            {
                SourceToken token = tokens[i];
                if (token.Kind == TokenKind.Punctuator && CheckedOperators.Contains(token.Text) && IsBinary(tokens, i))
                {
                    List<SourceToken> left = LeftOperand(tokens, i);
                    List<SourceToken> right = RightOperand(tokens, i);
                    if (left.Count > 0 && left.Select(t => t.Text).SequenceEqual(right.Select(t => t.Text))
                        && left.Any(t => t.Kind == TokenKind.Identifier))
                    {
                        findings.Add(new Finding("V501", 1, "There are identical sub-expressions to the left and to the right of the '" + token.Text + "' operator.", token));
                    }
                }
                if (token.Kind == TokenKind.Identifier && (token.Text == "if" || token.Text == "while")
                    && i + 1 < tokens.Count && tokens[i + 1].Text == "(" && AssignsInCondition(tokens, i + 1))
                {
                    findings.Add(new Finding("V559", 2, "Suspicious assignment inside the condition expression of '" + token.Text + "' operator.", token));
                }
            }
            return findings;
        }

        /// <summary>'-', '+', '*' and '&' are binary only after the end of an operand.</summary>
        private static bool IsBinary(List<SourceToken> tokens, int i)
        {
            string text = tokens[i].Text;
            if (text.Length != 1 || "-+*&".IndexOf(text[0]) < 0)
                return Precedence.ContainsKey(text);
            if (i == 0)
                return false;
            SourceToken before = tokens[i - 1];
            return (before.Kind != TokenKind.Punctuator && !Stops.Contains(before.Text) && before.Text != "sizeof")
                   || before.Text == ")" || before.Text == "]" || before.Text == "++" || before.Text == "--";
        }

        private static bool EndsOperand(List<SourceToken> tokens, int i, int precedence, bool leftSide)
        {
            SourceToken token = tokens[i];
            if (Stops.Contains(token.Text))
                return true;
            int other;
            if (token.Kind != TokenKind.Punctuator || !Precedence.TryGetValue(token.Text, out other) || !IsBinary(tokens, i))
                return false;
            return leftSide ? other < precedence : other <= precedence;
        }

        private static List<SourceToken> LeftOperand(List<SourceToken> tokens, int op)
        {
            int precedence = Precedence[tokens[op].Text];
            int j = op - 1;
            while (j >= 0)
            {
                if (tokens[j].Text == ")" || tokens[j].Text == "]")
                {
                    int open = Match(tokens, j, -1);
                    if (open < 0)
                        break;
                    j = open - 1;
                    continue;
                }
                if (EndsOperand(tokens, j, precedence, true))
                    break;
                j--;
            }
            return tokens.GetRange(j + 1, op - j - 1);
        }

        private static List<SourceToken> RightOperand(List<SourceToken> tokens, int op)
        {
            int precedence = Precedence[tokens[op].Text];
            int j = op + 1;
            while (j < tokens.Count)
            {
                if (tokens[j].Text == "(" || tokens[j].Text == "[")
                {
                    int close = Match(tokens, j, 1);
                    if (close < 0)
                        break;
                    j = close + 1;
                    continue;
                }
                if (EndsOperand(tokens, j, precedence, false))
                    break;
                j++;
            }
            return tokens.GetRange(op + 1, j - op - 1);
        }

        /// <summary>Index of the bracket matching the one at i, searching in direction step; -1 if none.</summary>
        private static int Match(List<SourceToken> tokens, int i, int step)
        {
            int depth = 0;
            for (int j = i; j >= 0 && j < tokens.Count; j += step)
            {
                string text = tokens[j].Text;
                if (text == "(" || text == "[" || text == "{")
                    depth += step;
                else if (text == ")" || text == "]" || text == "}")
                    depth -= step;
                if (depth == 0)
                    return j;
                if (depth < 0)
                    return -1;
            }
            return -1;
        }

        private static bool AssignsInCondition(List<SourceToken> tokens, int open)
        {
            int close = Match(tokens, open, 1);
            if (close < 0)
                return false;
            int start = open + 1, depth = 0, assignment = -1;
            for (int j = open + 1; j < close; j++)
            {
                string text = tokens[j].Text;
                if (text == "(" || text == "[" || text == "{")
                    depth++;
                else if (text == ")" || text == "]" || text == "}")
                    depth--;
                else if (depth == 0 && text == ";")
                {
                    start = j + 1;
                    assignment = -1;
                }
                else if (depth == 0 && text == "=" && assignment < 0)
                    assignment = j;
            }
            if (assignment < 0)
                return false;
            List<SourceToken> target = tokens.GetRange(start, assignment - start);
            int last = target.Count - 1;
            bool declaration = last >= 1 && target[last].Kind == TokenKind.Identifier
                               && (target[last - 1].Kind == TokenKind.Identifier
                                   || (last >= 2 && (target[last - 1].Text == "*" || target[last - 1].Text == "&" || target[last - 1].Text == "&&"))
                                   || target[last - 1].Text == ">");
            return !declaration;
        }
    }
}
