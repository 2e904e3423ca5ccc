/*
 * Holds the rules for which property uses the analyzer lets be reassigned without a warning, and
 * matches syntax nodes against them through the semantic model. Each rule can constrain three
 * things: the type that declares the property, the type of the property's value (through a
 * CSharpPropertyTypeAnnotation), and the property name. A null part constrains nothing.
 * EqualsOwnerProperty checks only the declaring type, and EqualsAnotationProperty checks only the
 * value type and the name. The static list builds every rule once, on first use, and callers read
 * them through Properties.
 */
using System.Collections.Generic;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using BelraVex.ObmeRix.CommonTypes;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace BelraVex.ObmeRix.Analyzer.Core.Annotations
{
    /// <summary>
    /// Constraint on the type of an expression's value. NamespaceName and ClassName are compared
    /// with that type, and a null part is not checked.
    /// </summary>
    public class CSharpPropertyTypeAnnotation
    {
        PropertyTypeFlags Annotation { get; }

        public string NamespaceName { get; }

        public string ClassName { get; }

        public bool NotLookToSubclass => this.AreEqualFlags(PropertyTypeFlags.NotLookToSubclass);

        public CSharpPropertyTypeAnnotation(
            PropertyTypeFlags annotation,
            string namespaceName,
            string className)
        {
            this.Annotation = annotation;
            this.NamespaceName = namespaceName;
            this.ClassName = className;
        }

        /// <summary>
        /// True only when every bit of param is set in Annotation, whatever other bits are set, so
        /// a param with no bits set always passes.
        /// </summary>
        public bool AreEqualFlags(PropertyTypeFlags param) =>
            (this.Annotation & param) == param;
    }

    public class CSharpPropertyAnnotation
    {
        // ReSharper disable UnusedAutoPropertyAccessor.Local
        CSharpPropertyTypeAnnotation TypeProperty { get; }

        PropertyFlags Annotation { get; }

        string NamespaceName { get; }

        string ClassName { get; }

        string PropertyName { get; }
        // ReSharper restore UnusedAutoPropertyAccessor.Local

        public List<CSharpMethodArgumentAnnotation> Arguments { get; }

        /// <summary>
        /// Depends only on the AllowReassignment bit, not on whether any node matched this rule.
        /// </summary>
        public bool Reappointment => this.AreEqualFlags(PropertyFlags.AllowReassignment);

        public CSharpPropertyAnnotation(
            CSharpPropertyTypeAnnotation typeProperty,
            PropertyFlags annotation,
            string namespaceName,
            string className,
            string propertyName)
        {
            this.TypeProperty = typeProperty;
            this.Annotation = annotation;
            this.NamespaceName = namespaceName;
            this.ClassName = className;
            this.PropertyName = propertyName;
        }

        /// <summary>
        /// A rule with neither NamespaceName nor ClassName accepts every node without asking for a
        /// symbol. Otherwise a node with no symbol, or with no containing type, is rejected.
        /// </summary>
        public bool EqualsOwnerProperty(SemanticModelAdapter model, ExpressionSyntax node)
        {
            if (this.NamespaceName != null || this.ClassName != null)
            {
                var owner = model.GetSymbol(node)?.ContainingType;
                if (owner == null)
                    return false;

                // Exact mode compares the namespace text and the simple name, so ClassName Control
                // matches System.Windows.Forms.Control but not a Button derived from it.
                if (this.AreEqualFlags(PropertyFlags.NotLookToSubclass))
                {
                    if (this.NamespaceName != null &&
                        !this.NamespaceName.Equals(owner.ContainingNamespace?.ToString()))
                        return false;

                    if (this.ClassName != null &&
                        !this.ClassName.Equals(owner.Name))
                        return false;
                }
                else if (this.NamespaceName != null || this.ClassName != null)
                    if (!owner.IsSubclassOf(model, this.NamespaceName, this.ClassName))
                        return false;
            }

            return true;
        }

        /// <summary>
        /// The type comes from the semantic model for the node itself. A rule without TypeProperty
        /// skips the type test, and a blank PropertyName accepts any name.
        /// </summary>
        public bool EqualsAnotationProperty(SemanticModelAdapter model, ExpressionSyntax node)
        {
            var typeInfo = model.GetTypeInfo(node).Type;

            if (this.TypeProperty != null)
            {
                if (this.TypeProperty.AreEqualFlags(PropertyTypeFlags.NotLookToSubclass))
                {
                    // A null type fails here once a namespace or class is required, because
                    // Equals(null) returns false.
                    if (this.TypeProperty.NamespaceName != null &&
                        !this.TypeProperty.NamespaceName.Equals(typeInfo?.ContainingNamespace?.ToString()))
                        return false;

                    if (this.TypeProperty.ClassName != null &&
                        !this.TypeProperty.ClassName.Equals(typeInfo?.Name))
                        return false;
                }
                else if (this.TypeProperty.NamespaceName != null || this.TypeProperty.ClassName != null)
                    if (typeInfo == null ||
                        !typeInfo.IsSubclassOf(model, this.TypeProperty.NamespaceName, this.TypeProperty.ClassName))
                        return false;
            }

            if (!string.IsNullOrWhiteSpace(this.PropertyName))
            {
                // Compares ValueText, so a verbatim identifier such as @Cursor matches Cursor. A
                // node with no name token fails.
                var tokenName = node.GetTokenName();
                if (!tokenName.HasValue || !this.PropertyName.Equals(tokenName.Value.ValueText))
                    return false;
            }

            return true;
        }

        bool AreEqualFlags(PropertyFlags param) =>
            (this.Annotation & param) == param;
    }

    internal static class CSharpPropertyAnnotationList
    {
        public static List<CSharpPropertyAnnotation> Properties { get; }

        /// <summary>
        /// Properties must exist before Initialize runs, because every Add appends to it. The
        /// runtime runs this once, before the class is first used.
        /// </summary>
        static CSharpPropertyAnnotationList()
        {
            Properties = new List<CSharpPropertyAnnotation>();

            Initialize();
        }

        static void Add(PropertyFlags propertyFlags,
            string ownerNamespaceName = null, string ownerClassName = null, string propertyName = null)
        {
            Properties.Add(
                new CSharpPropertyAnnotation(
                    null, propertyFlags,
                    ownerNamespaceName, ownerClassName, propertyName));
        }

        static void Add(CSharpPropertyTypeAnnotation typeProperty, PropertyFlags propertyFlags,
            string ownerNamespaceName = null, string ownerClassName = null, string propertyName = null)
        {
            Properties.Add(
                new CSharpPropertyAnnotation(
                    typeProperty, propertyFlags,
                    ownerNamespaceName, ownerClassName, propertyName));
        }

        /// <summary>
        /// These overloads only build the type constraint. It is stored once it is passed to the
        /// two-argument Add.
        /// </summary>
        static CSharpPropertyTypeAnnotation AddPropertyType(PropertyTypeFlags annotation) => new CSharpPropertyTypeAnnotation(annotation, null, null);

        static CSharpPropertyTypeAnnotation AddPropertyType(PropertyTypeFlags annotation, System.Type type) => new CSharpPropertyTypeAnnotation(annotation, type.Namespace, type.Name);

        static CSharpPropertyTypeAnnotation AddPropertyType(PropertyTypeFlags annotation,
            string namespaceName,
            string className) => new CSharpPropertyTypeAnnotation(annotation, namespaceName, className);

        static void Initialize()
        {
            // Any property whose declaring type passes IsSubclassOf for
            // System.Windows.Forms.Cursor.
            Add(PropertyFlags.AllowReassignment, "System.Windows.Forms", "Cursor");

            // Any property, on any owner and with any name, whose value's type is exactly
            // System.Windows.Forms.Cursor. The exact-match bit sits on the type rule, not on the
            // property flags.
            Add(AddPropertyType(PropertyTypeFlags.NotLookToSubclass, "System.Windows.Forms", "Cursor"),
                PropertyFlags.AllowReassignment);

            // Properties declared on types that pass IsSubclassOf for
            // System.Windows.FrameworkElement, and then for System.Windows.Forms.Control.
            Add(PropertyFlags.AllowReassignment, "System.Windows", "FrameworkElement");

            Add(PropertyFlags.AllowReassignment, "System.Windows.Forms", "Control");
        }
    }
}
