/*
 * Reports an == or != comparison in which either operand has type double or float, and names the
 * operator in the message through a symbol character. ApplyRuleV3024 passes through a series of
 * exclusions before reporting. These cover self-comparisons and the x * 0.5 form found by
 * IsNaNCheck, and round-trip casts such as (double)(int)x == x. They also cover comparisons
 * against NaN or the infinities, results of Math.Round, Truncate or Floor, and a constant compared
 * with a variable whose declaration in the enclosing class, struct or block is initialized with
 * that same constant. Several helpers return bool?, and null means the operand is not of the
 * expected shape or its type or symbol could not be resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.Analyzer.Rules.Base;
using BelraVex.ObmeRix.Analyzer.Core;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.Analyzer.Core.Walkers;


namespace BelraVex.ObmeRix.Analyzer.Rules
{
    public class V3024CSharpRule : IVisitBinaryExpressionRule
    {
		#region Внутренние поля, свойства.
        /// <summary>
        /// Returned by Level; nothing in this class changes it, so every instance reports level 3.
        /// </summary>
        private uint level = 3;
		public const string errorCode = "V3024";
		private const uint defaultLevel = 3;
		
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
				return errorCode;
			}
		}
		
		public uint Level
		{
			get
			{
				return level;
			}
		}
		#endregion
		
        #region IVisitOperatorsRule

        /// <summary>
        /// oper is set by ApplyRuleV3024 and fills the placeholder in both message formats.
        /// </summary>
        public void VisitBinaryExpression(SemanticModelAdapter model, VisitInfo visitInfo, BinaryExpressionSyntax node, AnalysisResults results)
        {
            char oper;
            if (ApplyRuleV3024(model, node, out oper))
            {
                results.AppendError(this, node,
                    string.Format(AnalyzerResources.V3024Message, oper),
                    string.Format(AnalyzerResources.V3024VerboseMessage, node, oper));
            }
        }
        #endregion

        #region Вспомогательные методы.

        private bool ApplyRuleV3024(SemanticModelAdapter model, BinaryExpressionSyntax node, out char operatorSmb)
        {
            // The out value must be assigned on every path; callers read it only when true is
            // returned.
            operatorSmb = ' ';

            var isEqual = node.IsKind(SyntaxKind.EqualsExpression);
            var isNotEqual = node.IsKind(SyntaxKind.NotEqualsExpression);
            if (!isEqual && !isNotEqual) return false;

            var left = node.Left.SkipParenthesize();
            var right = node.Right.SkipParenthesize();

            var lType = model.GetTypeInfo(left);
            var rType = model.GetTypeInfo(right);

            if (lType.Type == null || rType.Type == null) return false;
            // One real-typed side is enough, so int == double is checked as well.
            if (!IsRealType(lType.Type) && !IsRealType(rType.Type)) return false;
            // Runs before any cast is stripped, so it sees the operands as written.
            if (IsNaNCheck(model, left, right, node.OperatorToken)) return false;

            var isLcast = left.IsKind(SyntaxKind.CastExpression);
            var isRcast = right.IsKind(SyntaxKind.CastExpression);

            // Both sides may be casts, and the flag is set if either one is an integer-to-real
            // round trip. With (double)(int)d == d, both sides reduce to d, compare equal, and
            // nothing is reported.
            if (isLcast || isRcast)
            {
                var castFromIntToReal = false;

                if (isLcast)
                {
                    castFromIntToReal = IsIntRealCast(model, left as CastExpressionSyntax);
                    // The cast is stripped even when no round trip was found, so the checks below
                    // see the inner expression.
                    left = GetCastedExpr(left);
                }
                if (isRcast)
                {
                    castFromIntToReal = castFromIntToReal || IsIntRealCast(model, right as CastExpressionSyntax);
                    right = GetCastedExpr(right);
                }

                if (castFromIntToReal)
                {
                    if(SyntaxNodeUtils.CompareExpressions(model, left, right,
                        SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways))
                        return false;
                }
            }

            var isMemberAccess = left.IsKind(SyntaxKind.SimpleMemberAccessExpression);
            var isMemberAccess2 = right.IsKind(SyntaxKind.SimpleMemberAccessExpression);

            if (isMemberAccess || isMemberAccess2)
            {
                var fromRealToIntCast = IsNaNOrInfinityCheck(model, left as MemberAccessExpressionSyntax);
                var fromRealToIntCast2 = IsNaNOrInfinityCheck(model, right as MemberAccessExpressionSyntax);

                // A side that is not a member access yields null. So when the member-access side's
                // type or field cannot be resolved, both results are null and the node is left
                // unreported.
                if (!fromRealToIntCast.HasValue && !fromRealToIntCast2.HasValue) return false;

                // A comparison with NaN, PositiveInfinity or NegativeInfinity of a real type is
                // not reported. A member of any other type gives false and checking continues.
                if ((fromRealToIntCast.HasValue && fromRealToIntCast.Value) ||
                    (fromRealToIntCast2.HasValue && fromRealToIntCast2.Value))
                    return false;
            }

            var isInvocExpr = left.IsKind(SyntaxKind.InvocationExpression);
            var isInvocExpr2 = right.IsKind(SyntaxKind.InvocationExpression);

            if (isInvocExpr || isInvocExpr2)
            {
                var isUseMathRoundMethod = IsUseMathRoundedMethod(model, left as InvocationExpressionSyntax);
                var isUseMathRoundMethod2 = IsUseMathRoundedMethod(model, right as InvocationExpressionSyntax);

                // Same pattern as above. An unresolved receiver type on the call side, with no
                // call on the other side, ends the check without a report.
                if (!isUseMathRoundMethod.HasValue && !isUseMathRoundMethod2.HasValue) return false;

                // A result taken from Math.Round, Math.Truncate or Math.Floor is not reported, as
                // in Math.Floor(x) == x.
                if ((isUseMathRoundMethod.HasValue && isUseMathRoundMethod.Value) ||
                    (isUseMathRoundMethod2.HasValue && isUseMathRoundMethod2.Value)) return false;
            }

            var isConstL = IsConst(model, left);
            var isConstR = IsConst(model, right);

            // Runs only when both sides resolve, either to a numeric literal or to a symbol, and
            // at least one is constant. If both are constant, the left one is treated as the
            // constant.
            if (isConstL.HasValue && isConstR.HasValue)
            {
                if (isConstL.Value || isConstR.Value)
                {
                    var constExpr = isConstL.Value ? left : right;
                    var exprForAssg = isConstL.Value ? right : left;

                    var varDeclarators = new List<VariableDeclaratorSyntax>();
                    var smb = model.GetSymbol(exprForAssg);
                    if (smb == null) return false;

                    // Fields and properties are searched in the enclosing class, or the enclosing
                    // struct when there is no class ancestor. Locals are searched in the nearest
                    // enclosing block. Any other symbol kind, such as a parameter, leaves the list
                    // empty, so the node is reported.
                    if (smb.Kind == SymbolKind.Property || smb.Kind == SymbolKind.Field)
                    {
                        varDeclarators = GetAllDeclarators(node, SyntaxKind.ClassDeclaration);
                        if (varDeclarators == null)
                            varDeclarators = GetAllDeclarators(node, SyntaxKind.StructDeclaration);
                    }
                    else if (smb.Kind == SymbolKind.Local)
                    {
                        varDeclarators = GetAllDeclarators(node, SyntaxKind.Block);
                    }

                    if (varDeclarators == null) return false;

                    foreach (var varDecl in varDeclarators)
                    {
                        if (varDecl.Initializer != null)
                        {
                            var init = varDecl.Initializer;
                            if (SyntaxNodeUtils.CompareExpressions(model, init.Value, constExpr,
                                SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways))
                            {
                                // The match is by text: the declarator name must equal the whole
                                // source text of the other operand. With float f = 1.5f; and f ==
                                // 1.5f, nothing is reported, but this.f == 1.5f does not match f.
                                if (string.Equals(varDecl.Identifier.ValueText, exprForAssg.ToString()))
                                    return false;
                            }
                        }
                    }
                }
            }

            // Every exclusion has been passed. == maps to '<' and != to '>'.
            operatorSmb = isEqual ? '<' : '>';
            return true;
        }

        /// <summary>
        /// Returns true for x == x or x != x, compared by value, and for a product with the literal
        /// 0.5 compared against its other factor, such as x * 0.5 == x. When both sides are
        /// products, only the left one is examined.
        /// </summary>
        private bool IsNaNCheck(SemanticModelAdapter model, ExpressionSyntax lExpr, ExpressionSyntax rExpr, SyntaxToken op)
        {
            if (!op.IsOperatorEqual("==", "!=")) return false;

            if (SyntaxNodeUtils.CompareExpressions(model, lExpr, rExpr,
                SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways)) return true;
            
            var isMultiply1 = lExpr.IsKind(SyntaxKind.MultiplyExpression);
            var isMultiply2 = rExpr.IsKind(SyntaxKind.MultiplyExpression);
            if (!isMultiply1 && !isMultiply2) return false;

            var mult = (isMultiply1 ? lExpr : rExpr) as BinaryExpressionSyntax;

            var isNumber1 = mult.Left.IsKind(SyntaxKind.NumericLiteralExpression);
            var isNumber2 = mult.Right.IsKind(SyntaxKind.NumericLiteralExpression);
            if (!isNumber1 && !isNumber2) return false;

            var literal = (isNumber1 ? mult.Left : mult.Right) as LiteralExpressionSyntax;
            // The literal's constant value is converted to double and must equal 0.5 within
            // double.Epsilon.
            var isNaNvalue = Math.Abs((0.5 - Convert.ToDouble(model.GetConstantValue(literal).Value))) <= double.Epsilon;
            if (!isNaNvalue) return false;

            var exprForNaNCheck = isNumber1 ? mult.Right : mult.Left;
            var otherExpr = isMultiply1 ? rExpr : lExpr;

            return SyntaxNodeUtils.CompareExpressions(model, exprForNaNCheck, otherExpr,
                SyntaxNodeUtils.NodesComparrisonOptions.CompareByValueAlways);
        }

        /// <summary>
        /// Matches a real cast applied directly to an integer cast, such as (double)(int)x.
        /// castExpr.Type is the outer real type, and the inner cast's Type is the integer type.
        /// Both must be predefined keywords, so a cast to a type named through an alias or class
        /// name is not recognised.
        /// </summary>
        private bool IsIntRealCast(SemanticModelAdapter model, CastExpressionSyntax castExpr)
        {
            var realOuterCast = castExpr.Expression as CastExpressionSyntax;
            var realType = castExpr.Type as PredefinedTypeSyntax;
            var integerType = (realOuterCast == null ? castExpr.Type : realOuterCast.Type) as PredefinedTypeSyntax;

            if (realOuterCast != null && realType != null && integerType != null)
            {
                var rType = model.GetTypeInfo(realType);
                var iType = model.GetTypeInfo(integerType);

                return rType.Type != null && iType.Type != null && 
                    IsRealType(rType.Type) && IsIntegerType(iType.Type);
            }

            return false;
        }

        private bool IsRealType(ITypeSymbol smb)
        {
            var fullName = smb.FullName();
            // Compares against typeof(...).FullName, which is System.Double or System.Single, so
            // decimal is not treated as real.
            return string.Equals(fullName, typeof(double).FullName) || string.Equals(fullName, typeof(float).FullName);
        }

        private bool IsIntegerType(ITypeSymbol smb)
        {
            var fullName = smb.FullName();
            // byte, sbyte and char are not in the list, so (double)(byte)x is not a round trip
            // here.
            return 
                string.Equals(fullName, typeof(short).FullName) ||
                string.Equals(fullName, typeof(int).FullName) ||
                string.Equals(fullName, typeof(long).FullName) ||
                string.Equals(fullName, typeof(ushort).FullName) ||
                string.Equals(fullName, typeof(uint).FullName) ||
                string.Equals(fullName, typeof(ulong).FullName);
        }

        private ExpressionSyntax GetCastedExpr(ExpressionSyntax expr)
        {
            if (!expr.IsKind(SyntaxKind.CastExpression)) return expr;

            var cast = expr as CastExpressionSyntax;
            // Strips every nested cast, so (double)(int)(long)x yields x.
            while (cast.Expression.IsKind(SyntaxKind.CastExpression)) { cast = cast.Expression as CastExpressionSyntax; }

            return cast.Expression;
        }

        private bool? IsNaNOrInfinityCheck(SemanticModelAdapter model, MemberAccessExpressionSyntax node)
        {
            if (node == null)  return null;

            var exprType = model.GetTypeInfo(node.Expression);
            if (exprType.Type == null) return null;
            // false, rather than null, tells the caller that the member is on a non-real type and
            // checking should continue.
            if (!IsRealType(exprType.Type)) return false;

            var memberSmb = model.GetSymbol(node.Name) as IFieldSymbol;
            if (memberSmb == null) return null;

            // Only the field's name is compared, after the receiver is known to be double or
            // float.
            return string.Equals(memberSmb.Name, "NaN") ||
                string.Equals(memberSmb.Name, "PositiveInfinity") ||
                string.Equals(memberSmb.Name, "NegativeInfinity");
        }

        private bool? IsUseMathRoundedMethod(SemanticModelAdapter model, InvocationExpressionSyntax node)
        {
            if (node == null) return null;

            var memberAccess = node.Expression as MemberAccessExpressionSyntax;
            // A call without a receiver, such as Round(x) through a static import, gives false,
            // not null.
            if (memberAccess == null) return false;

            var containt = model.GetTypeInfo(memberAccess.Expression).Type;
            if (containt == null) return null;
            // Only the simple type name is compared, so any type named Math matches.
            if (!string.Equals(containt.Name, "Math")) return false;

            var name = memberAccess.Name.ToString();
            return string.Equals(name, "Round") ||
                string.Equals(name, "Truncate") ||
                string.Equals(name, "Floor");
        }

        private List<VariableDeclaratorSyntax> GetAllDeclarators(SyntaxNode node, SyntaxKind upToKind)
        {
            // The walk starts at node itself. It returns null when no ancestor has the requested
            // kind, and callers treat that as grounds to skip the report.
            while (node != null && !node.IsKind(upToKind)) { node = node.Parent; }
            if (node == null) return null;

            // Includes declarators in nested members, lambdas and nested blocks under the found
            // ancestor, not just its direct declarations.
            var varDecls = node.DescendantNodes().OfType<VariableDeclaratorSyntax>();
            return varDecls.ToList();
        }

        private bool? IsConst(SemanticModelAdapter model, SyntaxNode node)
        {
            // Only numeric literals are treated as constant syntax. Other literals fall through to
            // symbol lookup, which yields null for them.
            if (node.IsKind(SyntaxKind.NumericLiteralExpression))
                return true;

            var smb = model.GetSymbol(node);
            if (smb == null) return null;

            // Symbols other than locals and fields, such as properties, parameters or methods,
            // count as non-constant.
            var isConst = false;
            if (smb.Kind == SymbolKind.Local)
            {
                isConst = (smb as ILocalSymbol).IsConst;
            }
            else if (smb.Kind == SymbolKind.Field)
            {
                isConst = (smb as IFieldSymbol).IsConst;
            }

            return isConst;
        }
        #endregion
    }
}
