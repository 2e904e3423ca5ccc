using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace BelraVex.ObmeRix.Analyzer.Core.Utils
{
    public static class SyntaxTokenExtensions
    {
        public static bool IsOperatorEqual(this SyntaxToken token, SyntaxToken other) => token.RawKind == other.RawKind;

        /// <summary>True if the token is any of the operators given as text.</summary>
        public static bool IsOperatorEqual(this SyntaxToken token, params string[] operatorTexts) => operatorTexts.Contains(token.Text);

        /// <summary>&amp;, | or ^.</summary>
        public static bool IsBitwiseOperation(this SyntaxToken token) =>
            token.IsKind(SyntaxKind.AmpersandToken) || token.IsKind(SyntaxKind.BarToken) || token.IsKind(SyntaxKind.CaretToken);

        /// <summary>&amp;&amp; or ||.</summary>
        public static bool IsBoolOperation(this SyntaxToken token) =>
            token.IsKind(SyntaxKind.AmpersandAmpersandToken) || token.IsKind(SyntaxKind.BarBarToken);

        /// <summary>A compound assignment (+=, -=, ...), which reads the variable it writes; = is not one.</summary>
        public static bool IsAssignmentOperation(this SyntaxToken token)
        {
            switch (token.Kind())
            {
                case SyntaxKind.PlusEqualsToken:
                case SyntaxKind.MinusEqualsToken:
                case SyntaxKind.AsteriskEqualsToken:
                case SyntaxKind.SlashEqualsToken:
                case SyntaxKind.PercentEqualsToken:
                case SyntaxKind.AmpersandEqualsToken:
                case SyntaxKind.BarEqualsToken:
                case SyntaxKind.CaretEqualsToken:
                case SyntaxKind.LessThanLessThanEqualsToken:
                case SyntaxKind.GreaterThanGreaterThanEqualsToken:
                case SyntaxKind.QuestionQuestionEqualsToken:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsBitwiseOperations(this SyntaxKind kind) =>
            kind == SyntaxKind.BitwiseAndExpression || kind == SyntaxKind.BitwiseOrExpression || kind == SyntaxKind.ExclusiveOrExpression;

        public static bool IsBoolOperations(this SyntaxKind kind) =>
            kind == SyntaxKind.LogicalAndExpression || kind == SyntaxKind.LogicalOrExpression;
    }
}
