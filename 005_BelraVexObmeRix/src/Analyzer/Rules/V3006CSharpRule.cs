/*
 * Flags the creation of an exception type (one named Exception, or one derived from
 * System.Exception) whose result is discarded because it is the whole of an expression statement
 * or the body of a lambda not known to return a value, so the exception is built but never thrown.
 * VisitObjectCreationExpression passes the node to ApplyRuleV3006, which resolves the type through
 * the semantic model, confirms it with IsExceptionType, checks the parent syntax and, on a match,
 * builds the suggested throw text for the verbose message.
 */
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;
using System;
using Microsoft.CodeAnalysis;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3006CSharpRule
        : IVisitObjectCreationExpressionRule
    {
        public const string errorCode = "V3006";

        public AnalyzerType AnalyzerType
        {
            get
            {
                return AnalyzerType.General;
            }
        }

        public string ErrorCode
        {
            get
            {
                return V3006CSharpRule.errorCode;
            }
        }

        public uint Level
        {
            get
            {
                return 1;
            }
        }

        public void VisitObjectCreationExpression(SemanticModelAdapter model, VisitInfo visitInfo, ObjectCreationExpressionSyntax node, AnalysisResults results)
        {
            // strForMsg receives the suggested statement only when ApplyRuleV3006 returns true; it
            // goes into the verbose message, while the short message takes no arguments.
            string strForMsg = null;
            if (ApplyRuleV3006(model, node, ref strForMsg))
            {
                results.AppendError(this, node, AnalyzerResources.V3006Message,
                    string.Format(AnalyzerResources.V3006VerboseMessage, strForMsg));
            }
        }

        private bool ApplyRuleV3006(SemanticModelAdapter model, ObjectCreationExpressionSyntax node, ref string strForMsg)
        {
            strForMsg = string.Empty;

            TypeInfo typeInf = model.GetTypeInfo(node);

            // A type that cannot be resolved, or that has no base type (System.Object,
            // interfaces), cannot be an exception, so nothing is reported.
            if (typeInf.Type == null || typeInf.Type.BaseType == null)
            {
                return false;
            }

            if (!IsExceptionType(model, typeInf))
            {
                return false;
            }

            // designNode climbs past any enclosing parentheses, so for () => (new E()) it ends at
            // the outermost parenthesized expression, whose parent is the lambda.
            SyntaxNode designNode = node;
            while (designNode.Parent is ParenthesizedExpressionSyntax)
            {
                designNode = designNode.Parent as ParenthesizedExpressionSyntax;
            }

            if (node.Parent == null)
            {
                return false;
            }

            // Past this test the parent is a parenthesized lambda, a simple lambda or an
            // expression statement; any other parent leads to false.
            if (node.Parent.Kind() != SyntaxKind.ParenthesizedLambdaExpression
                && node.Parent.Kind() != SyntaxKind.SimpleLambdaExpression
                && node.Parent.Kind() != SyntaxKind.ExpressionStatement)
            {
                if (node.Parent.Parent.Kind() != SyntaxKind.Block
                    || node.Parent.Parent.Kind() != SyntaxKind.CaseSwitchLabel)
                {
                    return false;
                }
            }

            // A lambda whose symbol resolves to a non-void method returns the created exception,
            // as in Func<Exception> f = () => new Exception();, so it is not reported; if the
            // symbol cannot be resolved, the report stands.
            if (designNode.Parent is LambdaExpressionSyntax)
            {
                LambdaExpressionSyntax expSyntax = designNode.Parent as LambdaExpressionSyntax;
                IMethodSymbol methodSymbol = model.GetSymbol(expSyntax) as IMethodSymbol;
                if (methodSymbol != null && !methodSymbol.ReturnsVoid)
                {
                    return false;
                }
            }

            // For new ArgumentException("bad") this yields "throw new ArgumentException(FOO)":
            // only the written type name is kept and the arguments are replaced by fixed text.
            strForMsg = "throw new " + node.Type.ToString().Trim() + "(FOO)";

            return true;
        }

        /// <summary>
        /// True when the type itself is named Exception, in any namespace, or when its base chain
        /// reaches a type named Exception in the System namespace; InvalidOperationException, then
        /// SystemException, then Exception stops at System.Exception and returns true.
        /// </summary>
        private bool IsExceptionType(SemanticModelAdapter model, TypeInfo typeInf)
        {
            if (string.Equals(typeInf.Type.MetadataName, "Exception"))
            {
                return true;
            }

            var baseSymbol = typeInf.Type.BaseType;
            while (baseSymbol != null && !string.Equals(baseSymbol.MetadataName, "Exception"))
            {
                baseSymbol = baseSymbol.BaseType;
            }

            // The chain ran out without meeting any type named Exception.
            if (baseSymbol == null)
            {
                return false;
            }

            return string.Equals(baseSymbol.MetadataName, "Exception")
                && string.Equals(baseSymbol.ContainingNamespace.MetadataName, "System");
        }
    }
}
