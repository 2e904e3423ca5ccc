using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace BelraVex.ObmeRix.Analyzer.Core.Utils
{
    public static class ExpressionSyntaxExtensions
    {
        /// <summary>((a)) gives a; any other expression comes back as it is.</summary>
        public static ExpressionSyntax SkipParenthesize(this ExpressionSyntax node) =>
            (ExpressionSyntax)SyntaxNodeExtensions.SkipParenthesize(node);

        /// <summary>
        /// The name token an expression ends in: b for a.b, a.b() and a?.b, F for F&lt;T&gt;;
        /// null for other expressions.
        /// </summary>
        public static SyntaxToken? GetTokenName(this ExpressionSyntax node)
        {
            switch (node?.SkipParenthesize())
            {
                case SimpleNameSyntax name: return name.Identifier;
                case QualifiedNameSyntax qualified: return qualified.Right.Identifier;
                case AliasQualifiedNameSyntax alias: return alias.Name.Identifier;
                case MemberAccessExpressionSyntax memberAccess: return memberAccess.Name.Identifier;
                case MemberBindingExpressionSyntax memberBinding: return memberBinding.Name.Identifier;
                case InvocationExpressionSyntax invocation: return invocation.Expression.GetTokenName();
                case ConditionalAccessExpressionSyntax conditionalAccess: return conditionalAccess.WhenNotNull.GetTokenName();
                default: return null;
            }
        }

        /// <summary>A literal, or a literal with a sign such as -1.</summary>
        public static bool IsLiteralExpression(this ExpressionSyntax node)
        {
            node = node.SkipParenthesize();
            if (node is PrefixUnaryExpressionSyntax unary &&
                (unary.IsKind(SyntaxKind.UnaryMinusExpression) || unary.IsKind(SyntaxKind.UnaryPlusExpression)))
                node = unary.Operand.SkipParenthesize();
            return node is LiteralExpressionSyntax;
        }

        /// <summary>
        /// True if the expression names a field, property, event or method of the class it stands
        /// in (or of a base of that class).
        /// </summary>
        public static bool IsMemberThisClass(this ExpressionSyntax node, SemanticModelAdapter model)
        {
            var symbol = model.GetSymbol(node);
            if (symbol == null || symbol.ContainingType == null ||
                !(symbol.Kind == SymbolKind.Field || symbol.Kind == SymbolKind.Property || symbol.Kind == SymbolKind.Event ||
                  symbol is IMethodSymbol method && method.MethodKind != MethodKind.LocalFunction))
                return false;

            var typeDeclaration = node.FirstAncestorOrSelf<TypeDeclarationSyntax>();
            var thisType = model.GetSymbol(typeDeclaration) as ITypeSymbol;
            return thisType != null &&
                   model.GetBaseTypesAndSelf(thisType).Any(type => SymbolEqualityComparer.Default.Equals(type, symbol.ContainingType));
        }
    }
}
