/*
 * Finds assignments that store a variable back into itself, including inside chained assignments
 * such as a = b = a. VisitAssignmentExpression resets the warning level and calls ApplyRuleV3005,
 * which flattens the chain into its targets and final value and compares every pair. A matching
 * pair is then filtered by AreEqualsExprsInAssignment, which drops volatile fields, object
 * initializers, non-trivial properties, casts to another type and sign flips in an else branch.
 * The level field is shared state: it is reset on each visit and may be lowered while properties
 * are checked, so the reported level belongs to the current node.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.CommonTypes;

namespace BelraVex.ObmeRix.Analyzer.Rules
{
    /// <summary>
    /// Rule V3005
    /// </summary>
    public class V3005CSharpRule : IVisitAssignmentExpressionRule
    {
        public const string errorCode = "V3005";
        private const uint defaultLevel = 1;
        /// <summary>
        /// Read through Level when an error is appended; changed only by the reset on each visit
        /// and by DecreaseWarningLevel.
        /// </summary>
        private uint level = defaultLevel;

        public AnalyzerType AnalyzerType
        {
            get { return AnalyzerType.General; }
        }

        public string ErrorCode
        {
            get { return errorCode; }
        }

        public uint Level
        {
            get { return level; }
        }

        public void VisitAssignmentExpression(SemanticModelAdapter model, VisitInfo visitInfo, AssignmentExpressionSyntax node, AnalysisResults results)
        {
            // Reset so that a level lowered for an earlier node does not carry over to this one.
            level = defaultLevel;
            string varName;
            if (ApplyRuleV3005(model, node, out varName))
            {
                results.AppendError(this, node, String.Format(AnalyzerResources.V3005Message, varName));
            }
        }

        private bool ApplyRuleV3005(SemanticModelAdapter model, AssignmentExpressionSyntax node, out string varName)
        {
            varName = string.Empty;
            // Only plain '=' is checked; compound operators such as += are not self-assignments.
            if (!node.OperatorToken.IsOperatorEqual("="))
            {
                return false;
            }

            // For a = b = a the list is [a, b, a]; pairs (0,1), (0,2) and (1,2) are tried, and
            // (0,2) matches and reports "a".
            var exprsInAssignment = GetExprsInAssignment(node);
            // The list always holds at least two entries, so there is always at least one pair;
            // the first pair that passes every filter ends the search.
            for (var i = 0; i < exprsInAssignment.Count-1; i++)
                for (var j = i + 1; j < exprsInAssignment.Count; j++)
                {
                    if (AreEqualsExprsInAssignment(model, node, exprsInAssignment[i], exprsInAssignment[j], out varName))
                        return true;
                }

            return false;
        }

        private bool AreEqualsExprsInAssignment(SemanticModelAdapter model, AssignmentExpressionSyntax node,
            ExpressionSyntax left, ExpressionSyntax right, out string varName)
        {
            varName = string.Empty;

            // When the later expression is a cast, its operand (the last child, after the type) is
            // compared instead, so x = (int)x can match; whether the cast matters is decided
            // further down.
            var rValTmpExpr = (right.IsKind(SyntaxKind.CastExpression) ? (right as CastExpressionSyntax).ChildNodes().Last() : right) as ExpressionSyntax;
            var lValStr = GetIdentifierStr(left);
            var rValStr = GetIdentifierStr(right);
            if (!SyntaxNodeUtils.CompareExpressions(model, left, rValTmpExpr, SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways))
            {
                return false;
            }

            // A volatile field's self-assignment still does a volatile read and write, so it is
            // not reported.
            if (IsVolatile(model, left))
            {
                return false;
            }

            // Inside an object initializer, as in new C { X = X }, the left name is the new
            // object's member and the right one comes from the enclosing scope.
            if (node.Parent.Parent is ObjectCreationExpressionSyntax)
            {
                return false;
            }

            var varSymbol = model.GetSymbol(left);
            if (varSymbol != null && varSymbol.Kind == SymbolKind.Property)
            {
                bool? isTrivProp;
                // Only a definite false rejects the match; null (unknown) lets the check go on.
                if ((isTrivProp = SyntaxNodeUtils.IsTrivialProperty(model, right)) == false && isTrivProp != null)
                {
                    return false;
                }
                var currentClass = GetCurrentClass(node);
                var properties = currentClass?.Members.Where(p => p.IsKind(SyntaxKind.PropertyDeclaration)).Select(p => p as PropertyDeclarationSyntax);
                var fields = currentClass?.Members.Where(p => p.IsKind(SyntaxKind.FieldDeclaration)).Select(p => p as FieldDeclarationSyntax);

                // True for this.X, or for a bare name that matches a field or property declared in
                // the enclosing class; it is called only after currentClass is known to be
                // non-null.
                Func<ExpressionSyntax, string, bool> isThisOrIdentifierMember = (val, strVal) => (val is MemberAccessExpressionSyntax && (val as MemberAccessExpressionSyntax).Expression is ThisExpressionSyntax) ||
                                                                                            (val is IdentifierNameSyntax && IsAnyFieldOrProperty(strVal, properties, fields));

                var classFieldName = currentClass?.Identifier.Text;
                // For other.X this is the type of other; for a bare name it is the type of the
                // name itself.
                var varTypeName = model.GetTypeInfo(left is MemberAccessExpressionSyntax ? (left as MemberAccessExpressionSyntax).Expression : left).Type.MetadataName;
                if (currentClass != null && !string.Equals(classFieldName, varTypeName))
                {

                    var localDataFlow = model.AnalyzeDataFlow(node);
                    // Locals and parameters written outside the assignment; the implicit this
                    // parameter is excluded.
                    var localVariables = localDataFlow.WrittenOutside.Where(p => (p.Kind == SymbolKind.Local || p.Kind == SymbolKind.Parameter) && !string.Equals(p.Name, "this"));

                    var isLeftThisOrIdentifMem = isThisOrIdentifierMember(left, lValStr);
                    var isRightThisOrIdentifMem = isThisOrIdentifierMember(right, rValStr);

                    //left->field, right->localvar
                    if (!isLeftThisOrIdentifMem && !isRightThisOrIdentifMem && !localVariables
                      .Any(p => string.Equals(p.MetadataName.ToLower(), rValStr.ToLower())))
                    {
                        // Lowered when neither side is this-qualified or a bare class member and
                        // the right name matches no such local or parameter, ignoring case.
                        SyntaxNodeUtils.DecreaseWarningLevel(ref level);
                    }
                }
            }
            // A cast keeps the report only if it converts to the operand's own type and that type
            // is not object: x = (int)x with int x is reported, while x = (long)x and x =
            // (object)x are not.
            if (right.IsKind(SyntaxKind.CastExpression))
            {
                var leftType = model.GetTypeInfo(left).Type;
                var rValType = model.GetTypeInfo(rValTmpExpr).Type;
                var castType = model.GetTypeInfo(right).Type;

                if (leftType == null || rValType == null || castType == null)
                {
                    return false;
                }
                if (string.Equals(castType.FullName(), typeof(object).FullName)
                    || !string.Equals(rValType.FullName(), castType.FullName()))
                {
                    return false;
                }
            }

            var parentNode = node.Parent;
            IfStatementSyntax parentIf = null;
            // Covers an assignment statement that is the if body itself, or that sits in a block
            // which is the if body.
            if (parentNode.Parent.IsKind(SyntaxKind.IfStatement))
            {
                parentIf = parentNode.Parent as IfStatementSyntax;
            }
            else if (parentNode.Parent.IsKind(SyntaxKind.Block) && parentNode.Parent.Parent.IsKind(SyntaxKind.IfStatement))
            {
                parentIf = parentNode.Parent.Parent as IfStatementSyntax;
            }
            // if (c) x = x; else x = -x; is not reported, because the else branch negates the same
            // variable.
            if (parentIf != null && IsAntiAssginmentInIfElse(model, parentIf, lValStr))
            {
                return false;
            }

            // The message shows the source text of the left target.
            varName = left.ToString();

            return true;
        }

        /// <summary>
        /// Checking for returning back assignment
        /// </summary>
        /// <param name="node">Node for checking</param>
        /// <param name="identifier">Identifier that was changed in left part of assignment expression</param>
        private bool IsAntiAssignment(SemanticModelAdapter model, SyntaxNode node, string identifier)
        {
            // Matches only a node that is itself a simple assignment whose right side is the unary
            // negation of the same variable as its left side.
            if (!node.IsKind(SyntaxKind.SimpleAssignmentExpression))
            {
                return false;
            }
            var assignExpr = node as AssignmentExpressionSyntax;

            if (!assignExpr.OperatorToken.IsOperatorEqual("="))
            {
                return false;
            }
            
            var left = assignExpr.Left;
            var right = assignExpr.Right;
            if (!right.IsKind(SyntaxKind.UnaryMinusExpression))
            {
                return false;
            }

            // The last child of the unary minus is its operand.
            return SyntaxNodeUtils.AreNodesTheSameVariable(model, left, right.ChildNodes().Last(), SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);
        }

        private bool IsAntiAssginmentInIfElse(SemanticModelAdapter model, IfStatementSyntax ifNode, string identifier)
        {
            var elseNode = ifNode.Else;
            // Only the direct children of the else statement are examined.
            if (elseNode != null && elseNode.Statement.ChildNodes().Any(p => IsAntiAssignment(model, p, identifier)))
            {
                return true;
            }
            return false;
        }

        private bool IsVolatile(SemanticModelAdapter model, SyntaxNode node)
        {
            // For arr[i] the symbol of arr is checked, so an element of a volatile array field
            // also counts.
            var leftExpr = node is ElementAccessExpressionSyntax ? node.ChildNodes().First() : node;
            var leftSymbol = model.GetSymbol(leftExpr);
            // Unresolved symbols and symbols that are not fields count as not volatile.
            return (leftSymbol != null && leftSymbol.Kind == SymbolKind.Field) ? (leftSymbol as IFieldSymbol).IsVolatile : false;
        }

        private ClassDeclarationSyntax GetCurrentClass(SyntaxNode node)
        {
            var currentUnit = node;
            // Walks up to the nearest class; returns null when there is none, for example inside a
            // struct, which skips the level adjustment.
            while (currentUnit != null && !currentUnit.IsKind(SyntaxKind.ClassDeclaration))
                currentUnit = currentUnit.Parent;

            return currentUnit as ClassDeclarationSyntax;
        }

        private MethodDeclarationSyntax GetCurrentMethod(SyntaxNode node)
        {
            var currentUnit = node;
            // Stops at the first method or class ancestor; when a class is reached first, the cast
            // yields null.
            while (!currentUnit.IsKind(SyntaxKind.ClassDeclaration) 
                && !currentUnit.IsKind(SyntaxKind.MethodDeclaration))
                currentUnit = currentUnit.Parent;

            return currentUnit as MethodDeclarationSyntax;
        }

        private bool IsAnyFieldOrProperty(string str, IEnumerable<PropertyDeclarationSyntax> props, IEnumerable<FieldDeclarationSyntax> fields)
        {
            // Names are compared exactly and case-sensitively, and every declarator of a
            // multi-variable field is checked.
            return props.Any(p => str.Equals(p.Identifier.ToString())) || fields.Any(p => p.Declaration.Variables.Any(s => str.Equals(s.Identifier.ToString())));
        }

        private IdentifierNameSyntax GetMemberAccessIdentifier(MemberAccessExpressionSyntax node)
        {
            SyntaxNode res = null;
            var tmp = node.ChildNodes().First();
            // Descends through a.b.c to its root receiver a.
            while (tmp is MemberAccessExpressionSyntax)
                tmp = tmp.ChildNodes().First();

            if (tmp.IsKind(SyntaxKind.ThisExpression))
            {
                // For this.X it returns X; for this.a.b it returns a, the member directly after
                // this.
                res = tmp.Parent.ChildNodes().Last();
            }
            else if (tmp.IsKind(SyntaxKind.IdentifierName))
            {
                // A root identifier is returned as is; any other root, such as an invocation,
                // gives null.
                res = tmp;
            }

            return res as IdentifierNameSyntax;
        }

        private string GetIdentifierStr(ExpressionSyntax node)
        {
            SyntaxNode res = null;
            // Any other expression kind, such as element access, yields an empty string.
            if (node.IsKind(SyntaxKind.IdentifierName))
            {
                return node.ToString();
            }
            else if (node is MemberAccessExpressionSyntax)
            {
                res = GetMemberAccessIdentifier(node as MemberAccessExpressionSyntax);
                return (res == null) ? string.Empty : res.ToString();
            }
            return string.Empty;
        }
        
        private List<ExpressionSyntax> GetExprsInAssignment(AssignmentExpressionSyntax node)
        {
            AssignmentExpressionSyntax exprRight;
            var res = new List<ExpressionSyntax>();
            // Parentheses are removed only from the outermost target and the final value; the
            // inner targets are added unchanged.
            res.Add(node.Left.SkipParenthesize());
            // Follows right-nested assignments, so a = b = c gives [a, b, c].
            while ((exprRight = node.Right as AssignmentExpressionSyntax) != null)
            {
                res.Add(exprRight.Left);
                node = exprRight;
            }
            res.Add(node.Right.SkipParenthesize());
            return res;
        }
    }
}
