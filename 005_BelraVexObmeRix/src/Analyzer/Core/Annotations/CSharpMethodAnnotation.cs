/*
 * Describes expected call shapes and matches Roslyn invocation syntax against them. A
 * CSharpMethodAnnotation holds method flags, an optional return-type annotation and an ordered
 * list of argument annotations. At each level a null namespace or class name means any.
 * EqualsOwnerMethod tests the type an invocation belongs to. EqualsSigantureMethod tests the
 * return type, then the method name, then the arguments by position, and every flag test goes
 * through an all-bits AreEqualFlags check.
 */
using System;
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using BelraVex.ObmeRix.Analyzer.Core.Utils;
using ExpressionSyntaxExtensions = BelraVex.ObmeRix.Analyzer.Core.Utils.ExpressionSyntaxExtensions;

namespace BelraVex.ObmeRix.Analyzer.Core.Annotations
{
    /// <summary>
    /// Return-type part of a method annotation; a null NamespaceName or ClassName leaves that part
    /// unconstrained in EqualsSigantureMethod.
    /// </summary>
    public class CSharpMethodReturnTypeAnnotation
    {
        private ReturnFlags Annotation { get; }
        public string NamespaceName { get; }
        public string ClassName { get; }
        public bool IsVoid => this.AreEqualFlags(ReturnFlags.IsVoid);

        public CSharpMethodReturnTypeAnnotation(ReturnFlags annotation, string namespaceName, string className)
        {
            this.Annotation = annotation;
            this.NamespaceName = namespaceName;
            this.ClassName = className;
        }


        /// <summary>
        /// True only when every bit of param is set, so a combined mask such as
        /// IsVoid|NotLookToSubclass needs both bits, and an empty mask is always true.
        /// </summary>
        public bool AreEqualFlags(ReturnFlags param)
        {
            return (Annotation & param) == param;
        }
    }

    public class CSharpMethodArgumentAnnotation
    {
        private ArgFlags Annotation { get; }
        public string NamespaceName { get; }
        public string ClassName { get; }
        /// <summary>
        /// Position in the owning method's argument list; it stays -1 until
        /// CSharpMethodAnnotation's constructor makes an indexed copy.
        /// </summary>
        public int ArgumentIndex { get; }
        public int MutualExcludeGroup { get; }

        public bool Skip => this.AreEqualFlags(ArgFlags.Skip);
        public bool Format => this.AreEqualFlags(ArgFlags.Format);
        public bool Params => AreEqualFlags(ArgFlags.Params);
        public bool RefOrOut => this.AreEqualFlags(ArgFlags.RefOrOut);
        public bool FilePath => this.AreEqualFlags(ArgFlags.FilePath);

        /// <summary>
        /// Copies the flags, namespace, class and group from annotation and sets only the index,
        /// leaving the source instance unchanged.
        /// </summary>
        public CSharpMethodArgumentAnnotation(int argumentIndex, CSharpMethodArgumentAnnotation annotation) :
            this(annotation.Annotation, annotation.NamespaceName, annotation.ClassName, annotation.MutualExcludeGroup)
        {
            this.ArgumentIndex = argumentIndex;
        }

        public CSharpMethodArgumentAnnotation(ArgFlags annotation, string namespaceName, string className, int mutualExcludeGroup = -1)
        {
            this.ArgumentIndex = -1;
            this.Annotation = annotation;
            this.NamespaceName = namespaceName;
            this.ClassName = className;
            this.MutualExcludeGroup = mutualExcludeGroup;
        }

        public bool AreEqualFlags(ArgFlags param)
        {
            return (this.Annotation & param) == param;
        }
    }

    public class CSharpMethodAnnotation
    {
        private CSharpMethodReturnTypeAnnotation ReturnType { get; }
        private MethodFlags Annotation { get; }
        private string NamespaceName { get; }
        private string ClassName { get; }
        private string MethodName { get; }
        public List<CSharpMethodArgumentAnnotation> Arguments { get; }

        public bool IsGetValueBeSureToUse => AreEqualFlags(MethodFlags.UseReturn);
        public bool IsFormat => AreEqualFlags(MethodFlags.IsFormat);
        public bool IsControlNotReturned => AreEqualFlags(MethodFlags.ControlNotReturned);
        public bool IsReentrant => AreEqualFlags(MethodFlags.IsReentrant);
        public bool IsNotReentrant => AreEqualFlags(MethodFlags.IsNotReentrant);
        public bool IsImmutableState => AreEqualFlags(MethodFlags.IsImmutableState);
        public bool IsNotImmutableState => AreEqualFlags(MethodFlags.IsNotImmutableState);

        /// <summary>
        /// Each argument annotation is stored as a copy indexed by its array position, so an
        /// annotation object passed to several methods gets its own indexed copy in each, while the
        /// passed objects keep index -1.
        /// </summary>
        public CSharpMethodAnnotation(CSharpMethodReturnTypeAnnotation returnType, MethodFlags methodAnnotationFlags, string namespaceName, string className, string methodName, params CSharpMethodArgumentAnnotation[] methodArgumentAnnotations)
        {
            this.ReturnType = returnType;
            this.NamespaceName = namespaceName;
            this.ClassName = className;
            this.MethodName = methodName;
            this.Annotation = methodAnnotationFlags;

            this.Arguments = new List<CSharpMethodArgumentAnnotation>(methodArgumentAnnotations.Length);

            for (int i = 0; i < methodArgumentAnnotations.Length; i++)
            {
                CSharpMethodArgumentAnnotation tmp = methodArgumentAnnotations[i];

                // Any argument marked Format makes IsFormat true for the method without the caller
                // setting MethodFlags.IsFormat.
                if (tmp.Format)
                    this.Annotation |= MethodFlags.IsFormat;

                this.Arguments.Add(new CSharpMethodArgumentAnnotation(i, tmp));
            }
        }

        /// <summary>
        /// When neither name is set, any owner matches. With NotLookToSubclass, the namespace and
        /// simple type name must match exactly, and an unresolved type fails. Otherwise the
        /// IsSubclassOf extension decides.
        /// </summary>
        public bool EqualsOwnerMethod(SemanticModelAdapter model, Microsoft.CodeAnalysis.CSharp.Syntax.InvocationExpressionSyntax node)
        {
            if (NamespaceName != null || ClassName != null)
            {
                if (AreEqualFlags(MethodFlags.NotLookToSubclass))
                {
                    var type = model.GetTypeSymbol(node);

                    if (type == null)
                        return false;

                    if (NamespaceName != null && !NamespaceName.Equals(type.ContainingNamespace.ToString()))
                        return false;

                    if (ClassName != null && !ClassName.Equals(type.Name))
                        return false;
                }
                else
                {
                    if (NamespaceName != null || ClassName != null)
                    {
                        if (!node.IsSubclassOf(model, NamespaceName, ClassName))
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks run in a fixed order: return type, method name, then arguments, and the first
        /// mismatch returns false.
        /// </summary>
        public bool EqualsSigantureMethod(SemanticModelAdapter model, Microsoft.CodeAnalysis.CSharp.Syntax.InvocationExpressionSyntax node)
        {
            var type = model.GetTypeInfo(node).Type;

            if (ReturnType != null)
            {
                // This void check runs whenever a return annotation exists: IsVoid must agree with
                // whether the full name equals typeof(void).ToString(), so a null type counts as
                // non-void.
                if (ReturnType.IsVoid != (type?.FullName() == typeof(void).ToString()))
                {
                    return false;
                }

                // In exact mode, a null type makes Equals compare against null and fail whenever
                // that name is set.
                if (ReturnType.AreEqualFlags(ReturnFlags.NotLookToSubclass))
                {
                    if (ReturnType.NamespaceName != null)
                    {
                        if (!ReturnType.NamespaceName.Equals(type?.ContainingNamespace.ToString()))
                            return false;
                    }

                    if (ReturnType.ClassName != null)
                    {
                        if (!ReturnType.ClassName.Equals(type?.Name))
                            return false;
                    }
                }
                else
                {
                    if (ReturnType.NamespaceName != null || ReturnType.ClassName != null)
                    {
                        if (type == null || !type.IsSubclassOf(model, ReturnType.NamespaceName, ReturnType.ClassName))
                        {
                            return false;
                        }
                    }
                }
            }

            // Takes the called name after stripping parentheses from the invoked expression; no
            // name means no match.
            var name = node.Expression.SkipParenthesize().GetTokenName();

            if (name == null)
                return false;

            if (MethodName != null)
            {
                if (!MethodName.Equals(name.Value.Value))
                {
                    return false;
                }
            }

            // Once the return type and name have passed, ArgIndifferent accepts any argument list.
            if (AreEqualFlags(MethodFlags.ArgIndifferent))
                return true;

            var index = 0;

            // Walks call arguments and annotations in step by position, ignoring argument names. A
            // call with more arguments than annotations fails unless a Params annotation is
            // reached first.
            for (var i = 0; i < node.ArgumentList.Arguments.Count; i++)
            {
                if (index >= this.Arguments.Count)
                    return false;

                var arg = node.ArgumentList.Arguments[i];
                var nameCall = arg.Expression.SkipParenthesize();

                // Exact mode compares the namespace and simple name of the argument expression's
                // type. Otherwise IsSubclassOf on the expression decides, and with no names set
                // any type passes.
                if (this.Arguments[index].AreEqualFlags(ArgFlags.NotLookToSubclass))
                {
                    var tpi = model.GetTypeInfo(nameCall);

                    if (this.Arguments[index].NamespaceName != null && !this.Arguments[index].NamespaceName.Equals(tpi.Type?.ContainingNamespace.ToString()))
                        return false;

                    if (this.Arguments[index].ClassName != null && !this.Arguments[index].ClassName.Equals(tpi.Type?.Name))
                        return false;
                }
                else
                {
                    if (this.Arguments[index].NamespaceName != null || this.Arguments[index].ClassName != null)
                    {
                        if (!nameCall.IsSubclassOf(model, Arguments[index].NamespaceName, Arguments[index].ClassName))
                            return false;
                    }
                }

                // A RefOrOut annotation requires an explicit ref or out keyword on the call
                // argument.
                if (Arguments[index].RefOrOut && !arg.RefOrOutKeyword.IsKind(Microsoft.CodeAnalysis.CSharp.SyntaxKind.RefKeyword) && !arg.RefOrOutKeyword.IsKind(Microsoft.CodeAnalysis.CSharp.SyntaxKind.OutKeyword))
                    return false;

                // A Params annotation accepts this argument and all remaining ones without
                // checking them, so index jumps to the end.
                if (Arguments[index].Params)
                {
                    index = Arguments.Count;
                    break;
                }

                index++;
            }

            // Succeeds when all annotations were consumed, or when only a trailing Params
            // annotation was left unused. For example, [string, params] matches a one-argument
            // call (index 1 == Count - 1), [params] matches a call with no arguments, and [string,
            // params] with no arguments fails at index 0.
            return index == this.Arguments.Count || (index == this.Arguments.Count - 1 && Arguments[index].Params);
        }

        private bool AreEqualFlags(MethodFlags param)
        {
            return (Annotation & param) == param;
        }
    }
}
