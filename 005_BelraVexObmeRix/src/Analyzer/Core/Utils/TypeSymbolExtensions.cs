using System;
using System.Linq;
using Microsoft.CodeAnalysis;

namespace BelraVex.ObmeRix.Analyzer.Core.Utils
{
    public static class TypeSymbolExtensions
    {
        /// <summary>The name as System.Type.FullName spells it: System.Double, System.Collections.Generic.List`1, A+B.</summary>
        public static string FullName(this ITypeSymbol type)
        {
            if (type is IArrayTypeSymbol array)
                return array.ElementType.FullName() + "[]";
            if (type.ContainingType != null)
                return type.ContainingType.FullName() + "+" + type.MetadataName;
            if (type.ContainingNamespace == null || type.ContainingNamespace.IsGlobalNamespace)
                return type.MetadataName;
            return type.ContainingNamespace.ToDisplayString() + "." + type.MetadataName;
        }

        /// <summary>bool, char and the built-in numeric types, whose operators commute.</summary>
        public static bool IsStandartType(this ITypeSymbol type) =>
            type.SpecialType >= SpecialType.System_Boolean && type.SpecialType <= SpecialType.System_Double;

        /// <summary>
        /// True if the type, a base class or an interface of it has the given namespace and class
        /// name; a null name matches any. compare(actual, wanted) defaults to equality.
        /// </summary>
        public static bool IsSubclassOf(this ITypeSymbol type, SemanticModelAdapter model, string namespaceName, string className,
            Func<string, string, bool> compare = null)
        {
            compare = compare ?? ((actual, wanted) => actual == wanted);
            return model.GetBaseTypesAndSelf(type).Any(baseType =>
                (namespaceName == null || compare(baseType.ContainingNamespace?.ToDisplayString() ?? string.Empty, namespaceName)) &&
                (className == null || compare(baseType.Name, className)));
        }
    }
}
