using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    [Export(typeof(IRuleBase))]
    [ExportMetadata("Language", LanguageName.CSharp)]
    public class V3026CSharpRule : IVisitLiteralExpressionRule
    {
        /// <summary>
        /// Error code V3026.
        /// </summary>
        public const string errorCode = "V3026";
        /// <summary>
        /// Level reports this field, not defaultLevel.
        /// </summary>
        private uint level = 3;
        private const uint defaultLevel = 3;
        /// <summary>
        /// The first value of each pair is the text shown in the message. The second value is the
        /// round-trip decimal text of the double, compared as a prefix of the literal.
        /// </summary>
        private readonly KeyValuePair<string, string>[] constsTable =
        {
            new KeyValuePair<string, string>("Math.PI", "3.1415926535897931"),
            new KeyValuePair<string, string>("Math.PI * 2", "6.2831853071795862"),
            new KeyValuePair<string, string>("Math.E", "2.7182818284590451"),
            new KeyValuePair<string, string>("Math.Log(Math.E, 2)", "1.4426950408889634"),
            new KeyValuePair<string, string>("Math.Log10(Math.E)", "0.43429448190325182"),
            new KeyValuePair<string, string>("Math.Log(2)", "0.69314718055994529"),
            new KeyValuePair<string, string>("Math.Log(10)", "2.3025850929940459"),
            new KeyValuePair<string, string>("Math.PI / 2", "1.5707963267948966"),
            new KeyValuePair<string, string>("Math.PI / 4", "0.78539816339744828"),
            new KeyValuePair<string, string>("1 / Math.PI", "0.31830988618379069"),
            new KeyValuePair<string, string>("2 / Math.PI", "0.63661977236758138"),
            new KeyValuePair<string, string>("2 / Math.Sqrt(Math.PI)", "1.1283791670955126"),
            new KeyValuePair<string, string>("Math.Sqrt(2)", "1.4142135623730952"),
            new KeyValuePair<string, string>("Math.Sqrt(0.5)", "0.70710678118654757")
        };

        // Literals in array initializers with at least this many elements are ignored.
        private readonly uint big_array_size = 10;

        /// <summary>
        /// Type of the analyzer.
        /// </summary>
        public AnalyzerType AnalyzerType
        {
            get { return AnalyzerType.General; }
        }

        /// <summary>
        /// Error code of the rule.
        /// </summary>
        public string ErrorCode
        {
            get { return errorCode; }
        }

        /// <summary>
        /// Level of the rule.
        /// </summary>
        public uint Level
        {
            get { return level; }
        }

        /// <summary>
        /// Constructor for rule <see cref="V3026CSharpRule"/>.
        /// </summary>
        public V3026CSharpRule()
        {
        }

        /// <summary>
        /// Entry point for rule V3026.
        /// </summary>
        /// <param name="model"> semantic model from <see cref="AnalyzerManager"/>.</param>
        /// <param name="visitInfo"> Information about current node parent.</param>
        /// <param name="node"> pointer to current node.</param>
        /// <param name="results"> results analysis proxy object.</param>
        public void VisitLiteralExpression(SemanticModelAdapter model, VisitInfo visitInfo, LiteralExpressionSyntax node, AnalysisResults results)
        {
            var mathOperationOrConstant = string.Empty;
            if (ApplyRuleV3026(model, node, out mathOperationOrConstant))
            {
                results.AppendError(this, node, string.Format(AnalyzerResources.V3026Message, node.ToString(), mathOperationOrConstant));
            }
        }

        /// <summary>
        /// Implementation rule V3026.
        /// </summary>
        /// <param name="model"> semantic model from <see cref="AnalyzerManager"/>.</param>
        /// <param name="node"> pointer to current node.</param>
        /// <param name="mathOperationOrConstant">Math operation on doubles.</param>
        /// <returns>
        /// True if at least one type of error was detected.
        /// False otherwise.
        /// </returns>
        private bool ApplyRuleV3026(SemanticModelAdapter model, LiteralExpressionSyntax node, out string mathOperationOrConstant)
        {
            mathOperationOrConstant = string.Empty;
            // Literal length bounds, counted after a leading '0' has been added. Literals shorter
            // than 6 characters, such as "3.14", and literals longer than 15 characters are both
            // ignored.
            const uint MIN_STR_LEN = 6;
            const uint MAX_STR_LEN = 15;
            // Only literals typed as double are checked, so float and decimal literals such as
            // 3.14159f or 3.14159m are skipped here.
            var typeInfo = model.GetTypeInfo(node).Type;
            if (typeInfo == null)
            {
                return false;
            }
            var fullname = typeInfo.FullName();
            if (!string.Equals(fullname, typeof(double).FullName))
            {
                return false;
            }
            var stringLiteral = node.ToString();

            // prepend zero to a leading point.
            if (Equals(stringLiteral.First(), '.'))
            {
                // Table values all start with a digit, so ".7071" must become "0.7071" to match
                // "0.70710678118654757".
                stringLiteral = '0' + stringLiteral;
            }

            // Too short or too long numbers are considered intentional
            if (stringLiteral.Length < MIN_STR_LEN || stringLiteral.Length > MAX_STR_LEN)
            {
                return false;
            }

            // ignore huge arrays
            if (IsInBigArray(node, this.big_array_size))
            {
                return false;
            }

            // The last character is dropped because a rounded literal may differ from the exact
            // value in its final digit. A trailing letter is a type suffix and is dropped along
            // with the digit before it. For example "3.14159d" becomes "3.1415", which is a prefix
            // of the Math.PI value.
            var index = char.IsLetter(stringLiteral.Last()) ? stringLiteral.Length - 2 : stringLiteral.Length - 1;
            var constantWithoutLastDigit = stringLiteral.Substring(0, index);

            // The first table entry whose value starts with the trimmed text wins, so the order of
            // the table decides which name is reported.
            for (var i = 0; i < constsTable.Length; i++)
            {
                if (constsTable[i].Value.StartsWith(constantWithoutLastDigit))
                {
                    mathOperationOrConstant = constsTable[i].Key;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check that element is in big array with size greater or equal to parameter size.
        /// </summary>
        /// <param name="literal">Literal.</param>
        /// <param name="size">Maximum size for small array.</param>
        /// <returns>True if the literal is in such an array.</returns>
        private bool IsInBigArray(LiteralExpressionSyntax literal, uint size)
        {
            var parent = (SyntaxNode)literal;
            // A sign wrapping the literal is stepped over so that a negative element is still seen
            // as part of the initializer.
            if (parent.Parent.IsKind(SyntaxKind.UnaryMinusExpression) ||
                parent.Parent.IsKind(SyntaxKind.UnaryPlusExpression))
            {
                parent = parent.Parent;
            }

            // Nested initializers are walked upward, and any level with at least size elements
            // suppresses the warning. For example, an inner row of 3 inside an outer initializer
            // of 10 rows is suppressed.
            while (parent.Parent.IsKind(SyntaxKind.ArrayInitializerExpression))
            {
                if ((parent.Parent as InitializerExpressionSyntax).Expressions.Count >= size)
                {
                    return true;
                }

                parent = parent.Parent;
            }

            return false;
        }
    }


}
