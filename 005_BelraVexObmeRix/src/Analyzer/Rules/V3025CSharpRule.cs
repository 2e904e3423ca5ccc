using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Annotations;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    /// <inheritdoc />
    [Export(typeof(IRuleBase))]
    [ExportMetadata("Language", LanguageName.CSharp)]
    public class V3025CSharpRule : IVisitInvocationExpressionRule
    {
        /// <summary>
        /// Error code V3025.
        /// </summary>
        public const string errorCode = "V3025";

        /// <summary>
        /// Level of  error message.
        /// </summary>
        private uint defaultLevel = 1;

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
            get { return defaultLevel; }
        }

        /// <summary>
        /// Constructor for rule V3025
        /// </summary>
        public V3025CSharpRule()
        {
        }

        /// <summary>
        /// Entry point for rule V3025
        /// </summary>
        /// <param name="model"> semantic model from <see cref="AnalyzerManager"/></param>
        /// <param name="visitInfo"> Information about current node parent </param>
        /// <param name="node"> pointer to current node </param>
        /// <param name="results"> results analysis proxy object </param>
        public void VisitInvocationExpression(SemanticModelAdapter model, VisitInfo visitInfo, InvocationExpressionSyntax node, AnalysisResults results)
        {
            var expectedArguments = 0;
            var presentArguments = 0;
            if (ApplyRuleV3025(model, node, ref expectedArguments, ref presentArguments))
            {
                results.AppendError(this, node, string.Format(AnalyzerResources.V3025Message, node.GetTokenName().ToString(), expectedArguments, presentArguments));
            }
        }

        /// <summary>
        /// Implementation rule V3025
        /// </summary>
        /// <param name="model"> semantic model from <see cref="AnalyzerManager"/></param>
        /// <param name="node"> pointer to current node </param>
        /// <param name="expectedArguments"> number of expected arguments </param>
        /// <param name="presentArguments"> number of present arguments</param>
        /// <returns>
        /// Returns true if at least one type of error was detected.
        /// Returns false otherwise.
        /// </returns>
        private bool ApplyRuleV3025(SemanticModelAdapter model, InvocationExpressionSyntax node, ref int expectedArguments, ref int presentArguments)
        {
            CSharpMethodAnnotation method;
            if (!model.CheckMethodAnnotation(node, (cmaMethod) => cmaMethod.IsFormat, out method))
            {
                return false;
            }

            // The last argument flagged as format in the annotation is taken as the format string,
            // so the scan runs backwards and stops at the first hit.
            var formatStringArgumentIndex = -1;
            for (var i = method.Arguments.Count - 1; i >= 0 && formatStringArgumentIndex < 0; i--)
            {
                if (method.Arguments[i].Format)
                {
                    formatStringArgumentIndex = i;
                }
            }

            // Arguments after the format string are the values for its items; with none passed
            // there is nothing to count, so the call is skipped.
            var formatArgsIndex = formatStringArgumentIndex + 1; 
            if (formatStringArgumentIndex < 0 ||
                formatArgsIndex < 0 ||
                node.ArgumentList.Arguments.Count <= formatArgsIndex)
            {
                return false;
            }

            var stringBuffer = string.Empty;

            // Only a literal or an identifier with a compile-time constant value can be read; any
            // other expression leaves the item count unknown and the call is not reported.
            if (node.ArgumentList.Arguments[formatStringArgumentIndex].Expression.IsKind(SyntaxKind.StringLiteralExpression))
            {
                // ToString keeps the quotes and any verbatim or escape characters of the literal;
                // they contain no braces, so the index search is unaffected.
                stringBuffer = node.ArgumentList.Arguments[formatStringArgumentIndex].ToString();
            }
            else if (node.ArgumentList.Arguments[formatStringArgumentIndex].Expression.IsKind(SyntaxKind.IdentifierName))
            {
                var optionalFormatString = model.GetConstantValue(node.ArgumentList.Arguments[formatStringArgumentIndex].Expression);
                if (optionalFormatString.HasValue)
                {
                    stringBuffer = optionalFormatString.Value as string;
                }
                else
                {
                    return false;
                }
            }
            else return false;

            // Long format strings are skipped to bound the cost of the regex and brace scan.
            if (stringBuffer.Length > MaxPatternFormatLength)
            {
                return false;
            }

            var argumentsList = node.ArgumentList.Arguments;
            var actuallyPassedArgumentsCount = argumentsList.Count - (formatStringArgumentIndex + 1);

            // A single explicit array passed to a params object[] overload counts as its elements,
            // so "new object[] { a, b }" counts as 2, not 1. An array without an initializer
            // counts as 0.
            if (argumentsList[formatStringArgumentIndex + 1].Expression.IsKind(SyntaxKind.ArrayCreationExpression))
            {
                var expression = argumentsList[formatStringArgumentIndex + 1].Expression;
                var creationExpression = expression as ArrayCreationExpressionSyntax;

                actuallyPassedArgumentsCount = creationExpression.Initializer?.Expressions.Count ?? 0;
            }
            else if (argumentsList[formatStringArgumentIndex + 1].Expression.IsKind(SyntaxKind.ImplicitArrayCreationExpression)
                && (model.GetTypeInfo(argumentsList[formatStringArgumentIndex + 1].Expression).Type as IArrayTypeSymbol)?.ElementType.IsReferenceType == true)
            {
                var implicitCreation = argumentsList[formatStringArgumentIndex + 1].Expression as ImplicitArrayCreationExpressionSyntax;

                actuallyPassedArgumentsCount = implicitCreation.Initializer.Expressions.Count;
            }

            // Distinct makes "{0} {0}" one expected argument, since an index may repeat.
            var formatArgumentIndexes = GetFormatIndexes(stringBuffer).Distinct().ToList();
            if (formatArgumentIndexes.Count == 0)
            {
                return false;
            }

            var seqential = true;
            // The call is correct only when the distinct indexes are exactly 0..n-1 and n values
            // are passed. For example {0},{1} with two values is fine, but {0},{2} with two values
            // is not.
            if (formatArgumentIndexes.Count == actuallyPassedArgumentsCount)
            {
                formatArgumentIndexes.Sort();
                for (var i = 0; i < formatArgumentIndexes.Count; i++)
                {
                    if (formatArgumentIndexes[i] != i)
                    {
                        seqential = false;
                        break;
                    }
                }

                if (seqential)
                {
                    return false;
                }
            }

            // When the counts differ, the number of distinct indexes is reported as expected. When
            // the counts match but the indexes have a gap, the highest index plus one is reported.
            // For example {0},{2} gives 3.
            expectedArguments = seqential ? formatArgumentIndexes.Count :
                expectedArguments = formatArgumentIndexes.Max() + 1;
            presentArguments = actuallyPassedArgumentsCount;

            return true;
        }


        /// <summary>
        /// Regex pattern for findling indexes of format items.
        /// </summary>
        private static readonly Regex indexReges =
                    new Regex(@"(?<=\{)\d{1,3}(?=(,-?\d{1,3})?(:.+)?\})", RegexOptions.IgnoreCase);


        /// <summary>
        /// Length limit for format string.
        /// </summary>
        public const int MaxPatternFormatLength = 5000;



        /// <summary>
        /// Get list of format items indexes from format string.
        /// </summary>
        /// <param name="stringBuffer">Format string.</param>
        /// <returns>List of indexes.</returns>
        public List<int> GetFormatIndexes(string stringBuffer)
        {
            var result = new List<int>();
            var matches = indexReges.Matches(stringBuffer);

            foreach (Match match in matches)
            {
                var value = 0;

                // Numbers inside escaped braces also match the regex; the brace-depth parity test
                // drops them. For example "{{0}}" has depth 2, which is even, so it is not a
                // format item.
                if (int.TryParse(match.Value, out value) && WrappedInCurlyBracesCount(match, stringBuffer) % 2 != 0)
                {
                    result.Add(value);
                }
            }

            return result;
        }

        /// <summary>
        /// Counts matching brace pairs outward from the digits: '{' going left from just before the
        /// match, '}' going right from the first '}' after it. The count stops at the first
        /// mismatch or either end of the string.
        /// </summary>
        private int WrappedInCurlyBracesCount(Match match, string stringBuffer)
        {
            /*
             * A format item is wrapped in an odd number of brace pairs.
             * An escaped brace pair doubles the braces, so an even count
             * means the index is plain text and not a format item.
             */
            var result = 0;
            // When no '}' follows, IndexOf gives -1. The loop condition then fails at once and the
            // count is 0.
            var maxAvaibleClosePosition = stringBuffer.IndexOf('}', match.Index);

            for (int open = match.Index - 1, close = maxAvaibleClosePosition;
                open >= 0 && open < close && close < stringBuffer.Length;
                open--, close++)
            {
                if (stringBuffer[open] != '{' || stringBuffer[close] != '}')
                {
                    break;
                }

                result++;
            }
            return result;
        }
    }

}
