/*
 * Reports an integer division whose result ends up where float, double or decimal is expected,
 * where the fractional part is lost. Each binary expression the walker visits is checked: it must
 * be a division of two integer-typed operands. The nearest enclosing context (a declaration,
 * return, call argument, comparison or assignment) supplies the real type the result goes into.
 * When both type names can be found, the rule adds an error with the division's own type name and
 * that real type name.
 */
using System;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3041CSharpRule : IVisitBinaryExpressionRule
    {
        public const string errorCode = "V3041";
        private uint level = 1;
        private const uint defaultLevel = 1;

        public AnalyzerType AnalyzerType => AnalyzerType.General;

        public string ErrorCode => errorCode;

        public uint Level => level;

        public void VisitBinaryExpression(SemanticModelAdapter model, VisitInfo visitInfo,
            BinaryExpressionSyntax node, AnalysisResults results)
        {
            string castedTypeStr, castToTypeStr;
            // The two names are filled only when the check returns true, and only then does the
            // rule use them in the messages.
            if (ApplyRuleV3041(model, node, out castedTypeStr, out castToTypeStr))
            {
                results.AppendError(this, node,
                    String.Format(AnalyzerResources.V3041Message, castedTypeStr, castToTypeStr),
                    String.Format(AnalyzerResources.V3041VerboseMessage, node.ToString(), castedTypeStr, castToTypeStr));
            }
        }

        private bool ApplyRuleV3041(SemanticModelAdapter model, BinaryExpressionSyntax node,
            out string castedTypeStr, out string castToTypeStr)
        {
            // On every early false return both names stay empty.
            castedTypeStr = castToTypeStr = String.Empty;
            // Only the "/" operator is checked; "%" and other operators end here.
            if (!node.IsKind(SyntaxKind.DivideExpression)) return false;

            ITypeSymbol castToTypeSmb = null;

            var rightExprType = model.GetTypeInfo(node.Left).Type;
            var leftExprType = model.GetTypeInfo(node.Right).Type;
            if (rightExprType == null || leftExprType == null) return false;
            // Both operand types must be resolved and one of the six integer types IsIntegerType
            // accepts. For example, int / long passes, while int / double or byte / int stops
            // here.
            if (!IsIntegerType(rightExprType) || !IsIntegerType(leftExprType)) return false;

            // The division's own type name is the first name in the message.
            if (!TryGetTypeName(model.GetTypeSymbol(node), out castedTypeStr))
                return false;

            // A left operand cast from a real value, as in (int)d / 2 with double d, makes the
            // truncation explicit, so it is not reported. A cast whose inner type cannot be
            // resolved is also skipped.
            if (node.Left.IsKind(SyntaxKind.CastExpression))
            {
                var typeSymbol = model.GetTypeInfo(((CastExpressionSyntax)node.Left).Expression).Type;
                if (typeSymbol == null || IsRealType(typeSymbol))
                    return false;
            }

            // The search starts above the division and stops at the first listed kind. Nodes in
            // between are passed over: in double r = a / b * 2.0; it passes the multiplication and
            // reaches the local declaration. BracketedArgumentList has no case below, so a
            // division inside an indexer argument list, as in arr[a / b], ends in the default
            // branch and is not reported.
            var rootNode = UpToKind(node, SyntaxKind.LocalDeclarationStatement,
                SyntaxKind.BracketedArgumentList, SyntaxKind.InvocationExpression, SyntaxKind.PropertyDeclaration,
                SyntaxKind.FieldDeclaration, SyntaxKind.ReturnStatement, SyntaxKind.LessThanExpression,
                SyntaxKind.LessThanOrEqualExpression, SyntaxKind.GreaterThanExpression, SyntaxKind.GreaterThanOrEqualExpression,
                SyntaxKind.EqualsExpression, SyntaxKind.NotEqualsExpression, SyntaxKind.AddAssignmentExpression,
                SyntaxKind.SimpleAssignmentExpression, SyntaxKind.MultiplyAssignmentExpression, SyntaxKind.DivideAssignmentExpression,
                SyntaxKind.SubtractAssignmentExpression, SyntaxKind.AndAssignmentExpression, SyntaxKind.OrAssignmentExpression);

            // Null means no listed ancestor exists. For example, an expression-bodied method
            // double M() => a / b; has no listed kind above the division.
            if (rootNode == null)
                return false;

            switch (rootNode.Kind())
            {
                case SyntaxKind.LocalDeclarationStatement:
                    // The variable's declared type must be real; its name becomes the second
                    // message argument.
                    return TryGetTypeSymbol(model, ((LocalDeclarationStatementSyntax)rootNode).Declaration.Type, out castToTypeSmb)
                        && IsRealType(castToTypeSmb)
                        && TryGetTypeName(castToTypeSmb, out castToTypeStr);
                case SyntaxKind.FieldDeclaration:
                    // All declarators of one field declaration share this declared type.
                    return TryGetTypeSymbol(model, ((FieldDeclarationSyntax)rootNode).Declaration.Type, out castToTypeSmb)
                        && IsRealType(castToTypeSmb)
                        && TryGetTypeName(castToTypeSmb, out castToTypeStr);
                case SyntaxKind.PropertyDeclaration:
                    // This branch is reached for an expression-bodied property or a property
                    // initializer. A division inside an accessor body's return statement goes
                    // through the ReturnStatement case instead.
                    return TryGetTypeSymbol(model, ((PropertyDeclarationSyntax)rootNode).Type, out castToTypeSmb)
                        && IsRealType(castToTypeSmb)
                        && TryGetTypeName(castToTypeSmb, out castToTypeStr);
                case SyntaxKind.ReturnStatement:
                    // For a return, the target is the enclosing method's or local function's return
                    // type or the property's type, whichever is reached first; a return inside a
                    // lambda or anonymous method is not checked.
                    var methodDecl = UpToKind(rootNode, SyntaxKind.MethodDeclaration, SyntaxKind.PropertyDeclaration,
                        SyntaxKind.LocalFunctionStatement, SyntaxKind.ParenthesizedLambdaExpression,
                        SyntaxKind.SimpleLambdaExpression, SyntaxKind.AnonymousMethodExpression);
                    if(methodDecl == null)
                        return false;

                    if (methodDecl.IsKind(SyntaxKind.MethodDeclaration))
                        return TryGetTypeSymbol(model, ((MethodDeclarationSyntax)methodDecl).ReturnType, out castToTypeSmb)
                            && IsRealType(castToTypeSmb)
                            && TryGetTypeName(castToTypeSmb, out castToTypeStr);
                        
                    if (methodDecl.IsKind(SyntaxKind.PropertyDeclaration))
                        return TryGetTypeSymbol(model, ((PropertyDeclarationSyntax)methodDecl).Type, out castToTypeSmb)
                            && IsRealType(castToTypeSmb)
                            && TryGetTypeName(castToTypeSmb, out castToTypeStr);

                    if (methodDecl.IsKind(SyntaxKind.LocalFunctionStatement))
                        return TryGetTypeSymbol(model, ((LocalFunctionStatementSyntax)methodDecl).ReturnType, out castToTypeSmb)
                            && IsRealType(castToTypeSmb)
                            && TryGetTypeName(castToTypeSmb, out castToTypeStr);
                    // Lambdas and anonymous methods are among the stop kinds so a return inside
                    // them ends here. Otherwise it would be checked against the return type of an
                    // outer method.
                    break;
                case SyntaxKind.InvocationExpression:
                    // The argument is searched again from the division, so the nearest enclosing
                    // argument decides, even when it belongs to a call nested inside the
                    // invocation that was found.
                    var arg = UpToKind(node, SyntaxKind.Argument) as ArgumentSyntax;
                    if (arg == null) 
                        return false;
                    var argsList = arg.Parent as ArgumentListSyntax;
                    if (argsList == null)
                        return false;
                    var argIndex = argsList.Arguments.IndexOf(arg);
                    // The symbol comes from whatever node owns the argument list; anything that is
                    // not a method symbol ends the check.
                    var methodSmb = model.GetSymbol(argsList.Parent) as IMethodSymbol;
                    if (methodSmb == null)
                        return false;
                    var parametersArray = methodSmb.Parameters;
                    var parametersLength = parametersArray.Length;
                    var argsCount = argsList.Arguments.Count;
                    // The argument's position is used directly as the parameter index, so the
                    // counts must match. A call that leaves out optional parameters has fewer
                    // arguments than parameters and is skipped.
                    if (parametersLength != argsCount) return false;
                    var formalParam = methodSmb.Parameters.ElementAt(argIndex);
                    if (IsRealType(formalParam.Type))
                        return TryGetTypeName(formalParam.Type, out castToTypeStr);
                    break;
                case SyntaxKind.EqualsExpression:
                case SyntaxKind.NotEqualsExpression:
                case SyntaxKind.LessThanExpression:
                case SyntaxKind.LessThanOrEqualExpression:
                case SyntaxKind.GreaterThanExpression:
                case SyntaxKind.GreaterThanOrEqualExpression:
                    var comparison = (BinaryExpressionSyntax)rootNode;
                    var isRightReal = false;
                    // The left side is tried first and decides the reported type. In a / b == 0.5,
                    // the left side a / b is an integer, so the right side's double is used.
                    var isLeftReal = TryGetTypeSymbol(model, comparison.Left.SkipParenthesize(), out castToTypeSmb)
                        && IsRealType(castToTypeSmb);
                    if (!isLeftReal)
                        isRightReal = TryGetTypeSymbol(model, comparison.Right.SkipParenthesize(), out castToTypeSmb)
                            && IsRealType(castToTypeSmb);
                    if (isLeftReal || isRightReal)
                        return TryGetTypeName(castToTypeSmb, out castToTypeStr);
                    break;
                case SyntaxKind.SimpleAssignmentExpression:
                case SyntaxKind.AddAssignmentExpression:
                case SyntaxKind.SubtractAssignmentExpression:
                case SyntaxKind.MultiplyAssignmentExpression:
                case SyntaxKind.DivideAssignmentExpression:
                case SyntaxKind.AndAssignmentExpression:
                case SyntaxKind.OrAssignmentExpression:
                    var assignment = (AssignmentExpressionSyntax)rootNode;
                    // Only the assigned target's type matters. In d += a / b with double d, double
                    // is reported.
                    if (TryGetTypeSymbol(model, assignment.Left, out castToTypeSmb)
                        && IsRealType(castToTypeSmb))
                        return TryGetTypeName(castToTypeSmb, out castToTypeStr);
                    break;
                default:
                    return false;
            }
            // Every case that breaks without a real target lands here.
            return false;
        }

        /// <summary>
        /// Gives false with a null symbol for a null node or an expression whose type cannot be
        /// resolved.
        /// </summary>
        private bool TryGetTypeSymbol(SemanticModelAdapter model, SyntaxNode node, out ITypeSymbol typeSmb)
        {
            typeSmb = null;
            if (node == null)
                return false;

            typeSmb = model.GetTypeInfo(node).Type;
            return typeSmb != null;

        }

        /// <summary>
        /// Compares the symbol's full name with the runtime full names of float, decimal and
        /// double.
        /// </summary>
        private bool IsRealType(ITypeSymbol exprType)
        {
            if (exprType == null) return false;
            var fullTypeName = exprType.FullName();
            return string.Equals(fullTypeName, typeof(float).FullName)
                || string.Equals(fullTypeName, typeof(decimal).FullName)
                || string.Equals(fullTypeName, typeof(double).FullName);
        }

        /// <summary>
        /// For any non-null symbol this succeeds and returns the symbol's display string.
        /// </summary>
        private bool TryGetTypeName(ITypeSymbol exprType, out string typeName)
        {
            typeName = string.Empty;
            if (exprType == null) return false;
            typeName = exprType.ToString();
            return true;
        }

        /// <summary>
        /// Only int, long, short and their unsigned forms count; byte, sbyte and char operands are
        /// not integer here.
        /// </summary>
        private bool IsIntegerType(ITypeSymbol exprType)
        {
            if (exprType == null) return false;
            var fullTypeName = exprType.FullName();
            return string.Equals(fullTypeName, typeof(int).FullName)
                || string.Equals(fullTypeName, typeof(long).FullName)
                || string.Equals(fullTypeName, typeof(short).FullName)
                || string.Equals(fullTypeName, typeof(uint).FullName)
                || string.Equals(fullTypeName, typeof(ulong).FullName)
                || string.Equals(fullTypeName, typeof(ushort).FullName);
        }

        /// <summary>
        /// The node itself is tested first, then each parent in turn. The result is the first
        /// match, or null once the root is passed.
        /// </summary>
        private SyntaxNode UpToKind(SyntaxNode node, params SyntaxKind[] kinds)
        {
            while (node != null && !kinds.Any(kind => node.IsKind(kind)))
                node = node.Parent;
            return node;
        }
    }
}
