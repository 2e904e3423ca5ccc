/*
 * Reports a method call whose return value is thrown away when the called method carries an
 * annotation saying its result must be used. VisitInvocationExpression hands each invocation to
 * ApplyRuleV3010. That method filters by where the call sits, checks the annotation, exempts a
 * lone call in a try block and value-returning lambda bodies, and yields the method name. The
 * error is attached to the argument list, and the name is formatted into the message.
 */
using BelraVex.ObmeRix.CommonTypes;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

using BelraVex.ObmeRix.Analyzer.Rules.Base;


using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Annotations;



namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3010CSharpRule : IVisitInvocationExpressionRule
    {
        public AnalyzerType AnalyzerType { get { return AnalyzerType.General; } }

        public const string errorCode = "V3010";
        const uint defaultLevel = 1;

        public string ErrorCode { get { return errorCode; } }

        public uint Level { get { return defaultLevel; } }
        
        public void VisitInvocationExpression(SemanticModelAdapter model, VisitInfo visitInfo, InvocationExpressionSyntax node, AnalysisResults results)
        {
            string methodName;
            if (ApplyRuleV3010(model, node, out methodName))
                results.AppendError(this, node.ArgumentList, string.Format(AnalyzerResources.V3010Message, methodName));
        }

        private bool ApplyRuleV3010(SemanticModelAdapter model, InvocationExpressionSyntax node, out string methodName)
        {
            methodName = string.Empty;
            // Invocations that are an expression statement or the body of a lambda get past this
            // position check.
            if (node.Parent.Kind() != SyntaxKind.ParenthesizedLambdaExpression &&
                node.Parent.Kind() != SyntaxKind.SimpleLambdaExpression &&
                node.Parent.Kind() != SyntaxKind.ExpressionStatement)
            {
                if (node.Parent.Parent.Kind() != SyntaxKind.Block ||
                    node.Parent.Parent.Kind() != SyntaxKind.CaseSwitchLabel)
                    return false;

            }            

            // The annotation lookup comes after the cheap syntax checks. Methods without the
            // IsGetValueBeSureToUse mark are never reported.
            if (!model.CheckMethodAnnotation(node, p => p.IsGetValueBeSureToUse))
                return false;
            

            if (node.Parent.Parent.Kind() == SyntaxKind.Block)
            {
                var blockNode = node.Parent.Parent as BlockSyntax;
                // A call that is the only statement of a try block is exempt. As soon as the block
                // holds a second statement, the call is reported again.
                if (blockNode.Parent != null && blockNode.Parent is TryStatementSyntax)
                {
                    if (blockNode.Statements.Count == 1)
                        return false;
                }                
            }

            if (node.Parent is LambdaExpressionSyntax)
            {
                var lambdaNode = node.Parent as LambdaExpressionSyntax;
                // When the lambda is inferred as value-returning, as in x => x.ToString() bound to
                // a Func<string>, the call's value is the lambda's result and is not discarded. A
                // void lambda drops it, so it is still reported.
                var methodSymbol = model.GetSymbol(lambdaNode) as IMethodSymbol;

                if (methodSymbol != null && !methodSymbol.ReturnsVoid)
                    return false;
            }

            // For Foo() or Foo<T>() the whole callee text is used. For list.Where(f) only the
            // member name "Where" is taken.
            methodName = (node.Expression.IsKind(SyntaxKind.IdentifierName) || node.Expression.IsKind(SyntaxKind.GenericName)) ? node.Expression.ToString() : (node.Expression as MemberAccessExpressionSyntax).Name.ToString();

            return true;
        }
    }
}
