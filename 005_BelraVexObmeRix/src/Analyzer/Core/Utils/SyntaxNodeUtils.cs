/*
 * Decides whether two Roslyn syntax nodes stand for the same value or the same variable. It uses a
 * SemanticModelAdapter for constants, symbols and types, and a NodesComparrisonOptions flag set
 * that turns individual matching rules on or off. CheckNodesSimilarity tries compile-time constant
 * equality first and otherwise falls back to symbol identity. CompareExpressions peels
 * parentheses, unary operators and casts in a loop and hands binary, conditional, element-access
 * and invocation shapes to helpers that recurse back into it. On top of this sit analyses that
 * rate a called method as reentrant or state-preserving (from its body or from annotations),
 * collect for-loop control variables, and EqualValues, which walks outward from one node to decide
 * whether a value can change before a second node is reached. Several of these return a nullable
 * Boolean whose null means the analysis could not decide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelraVex.ObmeRix.Analyzer.Core.Annotations;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace BelraVex.ObmeRix.Analyzer.Core.Utils
{
    /// <summary>
    /// Class provides analysis for Roslyn syntax nodes.
    /// </summary>
    public static class SyntaxNodeUtils
    {
        /// <summary>
        /// Default for most public comparison methods. It carries all five CompareBy* bits, so any
        /// constant pair may match by value, and none of the Ignore* or CompareStruct* bits, so
        /// wrappers such as casts or prefix operations are never stripped unless asked for.
        /// </summary>
        public const NodesComparrisonOptions DefaultNodesEqualsOptions = NodesComparrisonOptions.CompareByValueAlways;

        private const String strThis = "this.";

        private const Int32 legthThis = 5;

        /// <summary>
        /// Default read/write mode for value-change checks: both a read of the watched expression
        /// and a write to any of its key parts count as a change.
        /// </summary>
        public const EqualValuesOptions DefaultEqualValuesOptions = EqualValuesOptions.ReadWriteValue;


        /// <summary>
        /// Represents the options for values comparison of expressions.
        /// </summary>
        [Flags]
        public enum EqualValuesOptions
        {
            None = 0,

            /// <summary>
            /// Both bits together; AreEqualFlags(ReadWriteValue) holds only when reads and writes
            /// are both enabled, not when just one of them is.
            /// </summary>
            ReadWriteValue = WriteValue | ReadValue,

            /// <summary>
            /// Makes EqualValuesWalker.TestRead report a read of the main expression as a change.
            /// </summary>
            ReadValue = 1 << 0,

            /// <summary>
            /// Makes EqualValuesWalker.TestWrite report a write to any key node as a change.
            /// </summary>
            WriteValue = 1 << 1,

            IsNullReentrantEquivalentTrue = 1 << 2,

            /// <summary>
            /// Read in EqualValuesWalker.VisitInvocationExpression: an undecided reentrancy result
            /// (null) is then handled like a non-reentrant call, so the call counts as a write to
            /// its receiver.
            /// </summary>
            IsNullReentrantEquivalentFalse = 1 << 3,
        }

        /// <summary>
        /// Options describes how the nodes will be compared. Because setting different options to compare AST two nodes
        /// can return both positive and negative results. It is necessary to consider this when working with these
        /// options.
        /// </summary>
        [Flags]
        public enum NodesComparrisonOptions
        {
            None = 0,

            /// <summary>
            /// Composite mask. AreEqual with it requires all five bits, so AreConstantNodesEqual
            /// takes its shortcut only when every one of them is set, not when some are.
            /// </summary>
            CompareByValueAlways = CompareByExpressionValue | CompareEnumsByValue | CompareConstByValue |
                CompareLiteralByValue | CompareByValueRest,

            /// <summary>
            /// Compare expressions if it is possible.
            /// </summary>
            CompareByExpressionValue = 1 << 0,                  // by default							    include

            /// <summary>
            /// Allows value comparison for constants whose type is an enum, e.g. Color.Red against
            /// a constant of the same underlying value.
            /// </summary>
            CompareEnumsByValue = 1 << 1,                       // by default								include

            /// <summary>
            /// Allows value comparison for named constants reached through a bare identifier or a
            /// simple member access, such as a const field.
            /// </summary>
            CompareConstByValue = 1 << 2,                       // by default								include

            /// <summary>
            /// Allows value comparison when the node is a literal expression.
            /// </summary>
            CompareLiteralByValue = 1 << 3,                     // by default								include

            /// <summary>
            /// Fallback category for constant nodes that match none of the other checks in
            /// AreConstantNodesEqual.
            /// </summary>
            CompareByValueRest = 1 << 4,                        // by default								include

            /// <summary>
            /// When set, CompareExpressions tries constant comparison even for expressions that
            /// contain &lt;&lt; or &gt;&gt;; without it such expressions are never matched by their
            /// folded value.
            /// </summary>
            IgnoreCircularShift = 1 << 5,

            /// <summary>
            /// Strips a leading ! from either side before comparing, so !flag and flag are treated
            /// as the same node.
            /// </summary>
            IgnoreLogicalNot = 1 << 6,

            /// <summary>
            /// Strips a node for which IsPrefixOperation holds and compares only its operand.
            /// </summary>
            IgnorePrefix = 1 << 7,

            /// <summary>
            /// Strips a node for which IsPostfixOperation holds and compares only its operand.
            /// </summary>
            IgnorePostfix = 1 << 8,

            /// <summary>
            /// Strips a cast from either side and compares the cast operand.
            /// </summary>
            IgnoreCast = 1 << 9,

            /// <summary>
            /// In CompareExpressions, two prefix operations of the same syntax kind are compared by
            /// their operands instead of being rejected.
            /// </summary>
            CompareStructPrefixOperation = 1 << 10,

            /// <summary>
            /// In CompareExpressions, two postfix operations of the same syntax kind are compared
            /// by their operands.
            /// </summary>
            CompareStructPostfixOperation = 1 << 11,

            /// <summary>
            /// Two casts match when their target types resolve to equal type symbols and their
            /// operands match.
            /// </summary>
            CompareStructCast = 1 << 12,

            /// <summary>
            /// Two assignments match when their operator tokens, targets and sources all match
            /// under the same options.
            /// </summary>
            CompareStructAssignment = 1 << 13,

            /// <summary>
            /// Lets EqualsNode skip the ContainingSymbol check, so equal-named members from
            /// different owners can match if kind, containing type and name agree.
            /// </summary>
            IgnoreMethodOwner = 1 << 14,

            /// <summary>
            /// Without this flag EqualsNode rejects every pair in which either symbol is a volatile
            /// field.
            /// </summary>
            IgnoreVolatile = 1 << 15,
        }

        /// <summary>
        /// Swaps the values.
        /// </summary>
        /// <typeparam name="T">Type param</typeparam>
        /// <param name="lhs">Left value</param>
        /// <param name="rhs">Right value</param>
		private static void Swap<T>(ref T lhs, ref T rhs)
		{
			// Used by CompareConditionalExpressions to exchange the two branches of the first
			// conditional when its condition is found to be the opposite of the second one's.
			var temp = lhs; 
			lhs = rhs; 
			rhs = temp;
		}

        /// <summary>
        /// Provides bitwise comparison by mask.
        /// </summary>
        /// <param name="param">Masked value.</param>
        /// <returns>True, if masked value is set in the source.</returns>
        private static Boolean AreEqual(this NodesComparrisonOptions source, NodesComparrisonOptions param)
        {
            // Every bit of param must be present in source, not just one. Example: source =
            // CompareEnumsByValue | IgnoreCast gives true for param CompareEnumsByValue but false
            // for param CompareByValueAlways, because the other four CompareBy* bits are missing.
            return (source & param) == param;
        }

        /// <summary>
        /// Compares two SyntaxNode with options for the exact compare behavior.
        /// </summary>
        public static Boolean CheckNodesSimilarity(SemanticModelAdapter model, SyntaxNode val1, SyntaxNode val2,
            NodesComparrisonOptions options = DefaultNodesEqualsOptions)
        {
            // Constant equality is tried first so that different syntax with the same compile-time
            // value, such as 2 + 2 and 4, is accepted before any symbol matching is attempted.
            if (AreConstantNodesEqual(model, val1, val2, options))
            {
                return true;
            }
            // When the nodes are not equal constants, they must denote the same variable, field,
            // property or similar symbol.
            return AreNodesTheSameVariable(model, val1, val2, options);
        }

        /// <summary>
        /// Checks if two nodes values are constants and checks types of nodes currents and its values.
        /// </summary>
        /// <param name="val1">First node to compare.</param>
        /// <param name="val2">Second node to compare.</param>
        /// <returns>True, if nodes values are constant and its values are equals.</returns>
        public static Boolean AreConstantNodesEqual(SemanticModelAdapter model, SyntaxNode val1, SyntaxNode val2,
            NodesComparrisonOptions options = DefaultNodesEqualsOptions)
        {
            // The compiler's folded value is used whenever the node is a compile-time constant.
            var constantValue1 = model.GetConstantValue(val1);
            var constantValue2 = model.GetConstantValue(val2);

            // Fallback for string.Empty and String.Empty: a member access whose receiver text
            // lower-cases to "string" and whose name is Empty is treated as the constant empty
            // string. This is needed because it is a static readonly field, which the compiler
            // does not fold.
            Func<SyntaxNode, Optional<object>> constantStringExpression = currentVal =>
            {
                var memberAccess = currentVal as MemberAccessExpressionSyntax;
                if (memberAccess?.Expression?.ToString().ToLower() == "string") // than String
                {
                    if (memberAccess.Name?.ToString() == "Empty")
                    {
                        return new Optional<object>(String.Empty);
                    }
                }
                return new Optional<object>();
            };

            constantValue1 = (constantValue1.HasValue ? constantValue1 : constantStringExpression(val1));
            constantValue2 = (constantValue2.HasValue ? constantValue2 : constantStringExpression(val2));


            // Both sides must have a constant value; a constant is never equal to a non-constant
            // here, and the caller then falls back to symbol comparison.
            if (!constantValue1.HasValue || !constantValue2.HasValue)
            {
                return false;
            }

            // A null constant (for example the null literal) equals only another null constant;
            // this branch also keeps Equals from being called on a null value.
            if (constantValue1.Value == null)
            {
                return constantValue1.Value == constantValue2.Value;
            }

            // Decides, per node, whether its category of constant may be compared by value under
            // the given options. The checks run in order, so an enum-typed identifier is judged as
            // an enum, not as a named constant.
            Func<SyntaxNode, Boolean> isConstantTypesSupported = currentVal =>
            {
                var typeInfo = model.GetTypeInfo(currentVal);
                if (typeInfo.Type?.TypeKind == TypeKind.Enum)
                {
                    return options.AreEqual(NodesComparrisonOptions.CompareEnumsByValue);
                }
                if (currentVal.IsKind(SyntaxKind.IdentifierName) || currentVal.IsKind(SyntaxKind.SimpleMemberAccessExpression))
                {
                    return options.AreEqual(NodesComparrisonOptions.CompareConstByValue);
                }
                if (currentVal is BinaryExpressionSyntax)
                {
                    // A binary expression counts as an expression value only if no bitwise or
                    // boolean operator occurs anywhere inside it; otherwise it falls through to
                    // the literal and rest checks below.
                    if (!currentVal.DescendantNodesAndSelf().Any(n =>
                    {
                        var binaryOperation = n as BinaryExpressionSyntax;
                        if (binaryOperation != null && (binaryOperation.OperatorToken.IsBitwiseOperation() || binaryOperation.OperatorToken.IsBoolOperation()))
                        {
                            return true;
                        }
                        return false;
                    }))
                    {
                        return options.AreEqual(NodesComparrisonOptions.CompareByExpressionValue);

                    }
                }
                if (currentVal is LiteralExpressionSyntax)
                {
                    return options.AreEqual(NodesComparrisonOptions.CompareLiteralByValue);
                }
                return options.AreEqual(NodesComparrisonOptions.CompareByValueRest);
            };

            // With the full CompareByValueAlways mask the per-node check is skipped. Otherwise
            // both nodes must be allowed. Example with options = CompareLiteralByValue only:
            // literal 4 against literal 4 gives true, but literal 4 against a const field Four
            // gives false, because the identifier needs CompareConstByValue.
            if (options.AreEqual(NodesComparrisonOptions.CompareByValueAlways) ||
                isConstantTypesSupported(val1) && isConstantTypesSupported(val2))
            {
                // Object.Equals on the boxed values, so the runtime types must agree as well: a
                // boxed int 1 and a boxed long 1 are not equal.
                return constantValue1.Value.Equals(constantValue2.Value);
            }


            return false;
        }

        /// <summary>
        /// Compare elements with index expression.
        /// </summary>
        /// <param name="val1">First variable.</param>
        /// <param name="val2">Second variable.</param>
        /// <param name="model">The semantic model</param>
        /// <param name="options">Options for compare</param>
        /// <returns>True if node are equals</returns>
        private static Boolean AreArrayElementsEqual(SemanticModelAdapter model, ElementAccessExpressionSyntax val1,
            ElementAccessExpressionSyntax val2, NodesComparrisonOptions options = DefaultNodesEqualsOptions)
        {
            // Element accesses match when the receivers match under the caller's options and every
            // index argument matches in order.
            var arguments1 = val1.ArgumentList.Arguments;
            var expression1 = val1.Expression.SkipParenthesize();

            var arguments2 = val2.ArgumentList.Arguments;
            var expression2 = val2.Expression.SkipParenthesize();

            // Arity is checked first, so a[i] never matches a[i, j].
            if (arguments1.Count != arguments2.Count || !CompareExpressions(model, expression1, expression2, options))
            {
                return false;
            }

            for (int i = 0; i < arguments1.Count; i++)
            {
                var innerExpression1 = arguments1[i].Expression.SkipParenthesize();
                var innerExpression2 = arguments2[i].Expression.SkipParenthesize();

                // Index arguments use a fixed mask that ignores the caller's options. It allows
                // value matching for expressions, literals and the rest, but not for enums or
                // named constants, so a[2] matches a[1 + 1] while a[Two] does not match a[2].
                if (!CompareExpressions(model, innerExpression1, innerExpression2,
                    NodesComparrisonOptions.CompareByExpressionValue | NodesComparrisonOptions.CompareLiteralByValue | NodesComparrisonOptions.CompareByValueRest))
                {
                    return false;
                }
            }
            return true;
        }
        

        /// <summary>
        /// Compares elements with invocation expression.
        /// </summary>
        /// <param name="val1">First invocation expression node.</param>
        /// <param name="val2">Second invocation expression node.</param>
        /// <param name="model">The semantic model</param>
        /// <param name="options">Options for compare</param>
        /// <returns>True if node are equals</returns>
        public static Boolean AreInvocationElementsEqual(SemanticModelAdapter model, InvocationExpressionSyntax val1,
            InvocationExpressionSyntax val2, NodesComparrisonOptions options = DefaultNodesEqualsOptions)
        {
            // Invocations match when the invoked expressions match strictly and every argument
            // matches in order.
            var arguments1 = val1.ArgumentList.Arguments;
            var arguments2 = val2.ArgumentList.Arguments;

            // The invoked expression is compared with no options at all, so no value folding or
            // wrapper stripping applies to the method target itself.
            if (arguments1.Count != arguments2.Count || !CompareExpressions(model, val1.Expression.SkipParenthesize(),
                val2.Expression.SkipParenthesize(), NodesComparrisonOptions.None))
            {
                return false;
            }

            for (int i = 0; i < arguments1.Count; i++)
            {
                var expression1 = arguments1[i].Expression.SkipParenthesize();
                var expression2 = arguments2[i].Expression.SkipParenthesize();

                // Arguments use the same fixed value-oriented mask as element indexes, independent
                // of the options passed in.
                if (!CompareExpressions(model, expression1, expression2, NodesComparrisonOptions.CompareByExpressionValue
                    | NodesComparrisonOptions.CompareLiteralByValue | NodesComparrisonOptions.CompareByValueRest))
                {
                    return false;
                }
            }
            return true;
        }
        

        /// <summary>
        /// Compares elements with generic type expression.
        /// </summary>
        /// <param name="val1">First generic type node.</param>
        /// <param name="val2">Second generic type node.</param>
        /// <param name="model">The semantic model</param>
        /// <param name="options">Options for compare</param>
        /// <returns> True if node are equals</returns>
        public static Boolean AreGenericElementsEqual(SemanticModelAdapter model, GenericNameSyntax val1, GenericNameSyntax val2,
            NodesComparrisonOptions options = DefaultNodesEqualsOptions)
        {
            // The generic name must match first; the type arguments are then compared pairwise.
            if (val1.Identifier.Value != val2.Identifier.Value)
            {
                return false;
            }

            var arguments1 = val1.TypeArgumentList.Arguments;
            var arguments2 = (val2).TypeArgumentList.Arguments;

            if (arguments1.Count != arguments2.Count)
            {
                return false;
            }

            for (int i = 0; i < arguments1.Count; i++)
            {
                // IsEquivalentTo is a purely syntactic comparison, so List<int> and List<Int32> do
                // not match here even though they name the same type.
                if (!arguments1[i].IsEquivalentTo(arguments2[i]))
                {
                    return false;
                }
            }
            return true;
        }
        

        /// <summary>
        /// Compares elements with value type expression.
        /// </summary>
        /// <param name="val1">First value type node.</param>
        /// <param name="val2">Second value type node.</param>
        /// <param name="model">The semantic model</param>
        /// <param name="options">Options for compare</param>
        /// <returns> True if node are equals</returns>
        public static Boolean AreNullableTypeElementsEqual(SemanticModelAdapter model, NullableTypeSyntax val1, NullableTypeSyntax val2,
            NodesComparrisonOptions options = DefaultNodesEqualsOptions)

        {
            // Only the underlying types are compared, through the variable path; the trailing ?
            // itself is not inspected.
            return AreNodesTheSameVariable(model, val1.ElementType, val2.ElementType, options);
        }

        /// <summary>
        /// Compares two syntax nodes and their values.
        /// </summary>
        /// <param name="val1">First value syntax node.</param>
        /// <param name="val2">Second value syntax node.</param>
        /// <param name="options">Options for compare</param>
        /// <returns>True if node are equals</returns>
        public static Boolean AreNodesTheSameVariable(SemanticModelAdapter model, SyntaxNode val1, SyntaxNode val2, 
            NodesComparrisonOptions options = DefaultNodesEqualsOptions)
        {
            // Two this expressions always refer to the same object.
            if (val1 is ThisExpressionSyntax && val2 is ThisExpressionSyntax)
            {
                return true;
            }
            // The same node instance, or two nulls, is trivially equal; a single null after this
            // point is unequal.
            if (val1 == val2)
            {
                return true;
            }
            if (val1 == null || val2 == null)
            {
                return false;
            }
			// Normalization runs in a fixed order on each side: logical not, then prefix
			// operation, then postfix operation, then cast, each at most once. Example with
			// IgnoreLogicalNot | IgnorePrefix: !(++x) first becomes ++x and then x.
			if (val1.Kind() == SyntaxKind.LogicalNotExpression && options.AreEqual(NodesComparrisonOptions.IgnoreLogicalNot))
            {
                val1 = (val1 as PrefixUnaryExpressionSyntax).Operand.SkipParenthesize();
            }
			if (val2.Kind() == SyntaxKind.LogicalNotExpression && options.AreEqual(NodesComparrisonOptions.IgnoreLogicalNot))
            {
                val2 = (val2 as PrefixUnaryExpressionSyntax).Operand.SkipParenthesize();
            }
            if (val1.IsPrefixOperation() && options.AreEqual(NodesComparrisonOptions.IgnorePrefix))
            {
                val1 = (val1 as PrefixUnaryExpressionSyntax).Operand.SkipParenthesize();
            }
            if (val2.IsPrefixOperation() && options.AreEqual(NodesComparrisonOptions.IgnorePrefix))
            {
                val2 = (val2 as PrefixUnaryExpressionSyntax).Operand.SkipParenthesize();
            }
            if (val1.IsPostfixOperation() && options.AreEqual(NodesComparrisonOptions.IgnorePostfix))
            {
                val1 = (val1 as PostfixUnaryExpressionSyntax).Operand.SkipParenthesize();
            }
            if (val2.IsPostfixOperation() && options.AreEqual(NodesComparrisonOptions.IgnorePostfix))
            {
                val2 = (val2 as PostfixUnaryExpressionSyntax).Operand.SkipParenthesize();
            }

            // Only the outermost cast is removed here, so (int)(long)x leaves (long)x to be
            // compared.
            if (options.AreEqual(NodesComparrisonOptions.IgnoreCast))
            {
                var cast = val1 as CastExpressionSyntax;
                SyntaxNode castOperand = (val1 is CastExpressionSyntax) ? cast.Expression.SkipParenthesize() : null;
                val1 = castOperand ?? val1;
            }

            if (options.AreEqual(NodesComparrisonOptions.IgnoreCast))
            {
                var cast = val2 as CastExpressionSyntax;
                SyntaxNode castOperand = (val2 is CastExpressionSyntax) ? cast.Expression.SkipParenthesize() : null;
                val2 = castOperand ?? val2;
            }

            // Remaining prefix unary nodes for which IsPrefixOperation is false, such as -a or ~a,
            // match only when both sides use the same operator and their operands recursively
            // denote the same variable.
            var prefixUnaryExpression1 = val1 as PrefixUnaryExpressionSyntax;
            var prefixUnaryExpression2 = val2 as PrefixUnaryExpressionSyntax;
            if (prefixUnaryExpression1 != null && prefixUnaryExpression2 != null && !val1.IsPrefixOperation() &&
                !val2.IsPrefixOperation())
            {
                return prefixUnaryExpression1.OperatorToken.IsOperatorEqual(prefixUnaryExpression2.OperatorToken) &&
                    AreNodesTheSameVariable(model, prefixUnaryExpression1.Operand.SkipParenthesize(), prefixUnaryExpression2.Operand.SkipParenthesize(), options);
            }
            // A prefix unary node on only one side never matches. Neither does a pair of prefix
            // operations that were not stripped, because they fail the check above.
            if (prefixUnaryExpression1 != null || prefixUnaryExpression2 != null)
            {
                return false;
            }
            return AreNodesTheSameVariable_Internal(model, val1, val2, options);
         
        }
        
        
        /// <summary>
        /// Compares two syntax nodes and their values.
        /// </summary>
        /// <param name="val1">First value syntax node.</param>
        /// <param name="val2">Second value syntax node.</param>
        /// <param name="options">Options for compare</param>
        /// <returns>True if node are equals</returns>
        private static Boolean AreNodesTheSameVariable_Internal(SemanticModelAdapter model, SyntaxNode val1, SyntaxNode val2, 
            NodesComparrisonOptions options)
        {
           
            // Static members are compared by name alone after the qualifier is dropped, so Math.PI
            // and a bare PI that resolves to the same static member can match. A static symbol
            // never matches a non-static one.
            var symbol1 = model.GetSymbol(val1);
            var symbol2 = model.GetSymbol(val2);

            if (symbol1 != null && symbol1.IsStatic && symbol2 != null && symbol2.IsStatic)
            {
                val1 = (val1 as MemberAccessExpressionSyntax)?.Name ?? val1;
                val2 = (val2 as MemberAccessExpressionSyntax)?.Name ?? val2;
            }
            else if (symbol1 != null && symbol1.IsStatic || symbol2 != null && symbol2.IsStatic)
            {
                return false;
            }
            
            // From here each node shape is dispatched to its own comparer when both sides have
            // that shape; when only one side has it, the result is false at once.
            var elementAccess1 = val1 as ElementAccessExpressionSyntax;
            var elementAccess2 = val2 as ElementAccessExpressionSyntax;
            if (elementAccess1 != null && elementAccess2 != null)
            {
                return AreArrayElementsEqual(model, elementAccess1, elementAccess2, options);
            }
            if (elementAccess1 != null || elementAccess2 != null)
            {
                return false;
            }

            var invocationExpression1 = val1 as InvocationExpressionSyntax;
            var invocationExpression2 = val2 as InvocationExpressionSyntax;
            if (invocationExpression1 != null && invocationExpression2 != null)
            {
                return AreInvocationElementsEqual(model, invocationExpression1, invocationExpression2, options);
            }
            if (invocationExpression1 != null || invocationExpression2 != null)
            {
                return false;
            }

            var sizeOfExpression1 = val1 as SizeOfExpressionSyntax;
            var sizeOfExpression2 = val2 as SizeOfExpressionSyntax;
            if (sizeOfExpression1 != null && sizeOfExpression2 != null)
            {
                // sizeof expressions are compared only syntactically.
                return sizeOfExpression1.IsEquivalentTo(sizeOfExpression2);
            }
            if (sizeOfExpression1 != null || sizeOfExpression2 != null)
            {
                return false;
            }

            var genericName1 = val1 as GenericNameSyntax;
            var genericName2 = val2 as GenericNameSyntax;
            if (genericName1 != null && genericName2 != null)
            {
                return AreGenericElementsEqual(model, genericName1, genericName2, options);
            }
            if (genericName1 != null || genericName2 != null)
            {
                return false;
            }

            var nullableType1 = val1 as NullableTypeSyntax;
            var nullableType2 = val2 as NullableTypeSyntax;
            if (nullableType1 != null && nullableType2 != null)
            {
                return AreNullableTypeElementsEqual(model, nullableType1, nullableType2, options);
            }
            if (nullableType1 != null || nullableType2 != null)
            {
                return false;
            }

            // Member accesses keep their receivers for the checks below; a null receiver means
            // that side is not a member access.
            var memberAccessExpression1 = val1 as MemberAccessExpressionSyntax;
            var memberAccessExpression2 = val2 as MemberAccessExpressionSyntax;
     
            var expr1Expr = memberAccessExpression1?.Expression.SkipParenthesize();
            var expr2Expr = memberAccessExpression2?.Expression.SkipParenthesize();

            // Both sides are member accesses. The receivers must denote the same variable with no
            // options, and for simple a.b accesses the names are then compared too. Example: p.X
            // against q.X fails at the receiver step.
            if (memberAccessExpression1 != null && memberAccessExpression2 != null ||
                memberAccessExpression1 != null && expr1Expr.Kind() != SyntaxKind.ThisExpression &&
                memberAccessExpression2 != null && expr2Expr.Kind() != SyntaxKind.ThisExpression)
            {
                if (!AreNodesTheSameVariable(model, expr1Expr, expr2Expr, NodesComparrisonOptions.None))
                {
                    return false;
                }
                if (val1.IsKind(SyntaxKind.SimpleMemberAccessExpression) &&
                    val2.IsKind(SyntaxKind.SimpleMemberAccessExpression))
                {
                    return AreNodesTheSameVariable(model, memberAccessExpression1.Name.SkipParenthesize(), memberAccessExpression2.Name.SkipParenthesize(),
                        NodesComparrisonOptions.None);
                }
            }


            // Reached when both sides are bare nodes, both are member accesses that are not simple
            // (for example pointer access), or one side is this.x and the other a bare x. In the
            // last case this.x and x can match. Any other mix of a qualified and a bare node
            // returns false.
            if (memberAccessExpression1 == null == (memberAccessExpression2 == null) ||
                memberAccessExpression1 == null && expr2Expr != null && expr2Expr.Kind() == SyntaxKind.ThisExpression ||
                memberAccessExpression2 == null && expr1Expr != null && expr1Expr.Kind() == SyntaxKind.ThisExpression)
            {
                // Symbols are re-resolved on the whole member access, when present, so EqualsNode
                // sees the accessed member rather than the receiver.
                symbol1 = model.GetSymbol(memberAccessExpression1 ?? val1);
		        symbol2 = model.GetSymbol(memberAccessExpression2 ?? val2);
                return EqualsNode(val1, val2, symbol1, symbol2, options);
            }

            return false;
        }

        private static Boolean EqualsNode(SyntaxNode val1, SyntaxNode val2, ISymbol leftSymbol, ISymbol rightSymbol, NodesComparrisonOptions options)
        {
            // Both symbols must resolve. Each later step is chained with result &&, so a null
            // symbol is never dereferenced.
            bool result = (leftSymbol != null && rightSymbol != null);
            if (!options.AreEqual(NodesComparrisonOptions.IgnoreVolatile))
            {
                var fs1 = leftSymbol as IFieldSymbol;
                var fs2 = rightSymbol as IFieldSymbol;
                // Rejects the pair if either symbol is a volatile field, or if the two symbols
                // disagree on being a volatile field. Reads of a volatile field are therefore
                // never treated as the same value.
                result = result && fs1?.IsVolatile == fs2?.IsVolatile && (fs1 == null || !fs1.IsVolatile);
            }
            // Only variable-like symbols qualify: fields, locals, parameters, properties, named
            // types and range variables. A method symbol qualifies only when both nodes are bare
            // identifiers, as with method groups.
            result = result &&
                     (leftSymbol.Kind == SymbolKind.Field ||
                      leftSymbol.Kind == SymbolKind.Local ||
                      leftSymbol.Kind == SymbolKind.Parameter ||
                      leftSymbol.Kind == SymbolKind.Property ||
                      leftSymbol.Kind == SymbolKind.NamedType ||
                      leftSymbol.Kind == SymbolKind.RangeVariable ||
                      leftSymbol.Kind == SymbolKind.Method && val1.IsKind(SyntaxKind.IdentifierName) && val2.IsKind(SyntaxKind.IdentifierName));

            // Same symbol kind, same containing type and same name are all required.
            result = result &&
                     leftSymbol.Kind == rightSymbol.Kind &&
                     leftSymbol.ContainingType == rightSymbol.ContainingType &&
                     leftSymbol.Name == rightSymbol.Name;

            // The owner check separates, for example, two locals named i in different methods. Two
            // locals named i in the same method share an owner and so match. IgnoreMethodOwner
            // drops this check.
            result = result &&
                (options.AreEqual(NodesComparrisonOptions.IgnoreMethodOwner) || (leftSymbol.ContainingSymbol.Equals(rightSymbol.ContainingSymbol)));
            return result;
        }

        /// <summary>
        /// Compare two SyntaxNodes by ToString results.
        /// </summary>
        /// <param name="val1">First node.</param>
        /// <param name="val2">Second node.</param>
        /// <returns>True, if SyntaxNodes are equals.</returns>
        public static Boolean AreNodesTextEquals(SyntaxNode val1, SyntaxNode val2)
        {
            // A null on either side gives false, even when both are null.
            if (val1 == null || val2 == null)
            {
                return false;
            }
            // Only leading and trailing whitespace is trimmed; inner spacing still counts, so a+b
            // and a + b are not equal.
            return String.Equals(val1.ToString().Trim(), val2.ToString().Trim());
        }

        /// <summary>
        /// Recognizes a Nullable HasValue access paired with an x != null test on the same
        /// receiver, and treats the two as the same condition.
        /// </summary>
        public static Boolean IsBinaryNotEqualsNull(SemanticModelAdapter model, 
            MemberAccessExpressionSyntax expression1, BinaryExpressionSyntax expression2, NodesComparrisonOptions options)
        {
            if (expression1 == null || expression2 == null)
            {
                return false;
            }

            var declLeft = model.GetSymbol(expression1);
            // The accessed symbol must be Nullable<T>.HasValue, identified by the display string
            // of its original definition.
            if (declLeft?.OriginalDefinition.ToString() != "System.Nullable<T>.HasValue")
            {
                return false;
            }

            if (!expression2.IsKind(SyntaxKind.NotEqualsExpression))
            {
                return false;
            }

            // Both operand orders are accepted: x != null and null != x. The non-null side is
            // compared with the HasValue receiver under the caller's options.
            if (expression2.Right.IsKind(SyntaxKind.NullLiteralExpression) &&
                CompareExpressions(model, expression1.Expression, expression2.Left, options))
            {
                return true;
            }

            if (expression2.Left.IsKind(SyntaxKind.NullLiteralExpression) &&
                CompareExpressions(model, expression1.Expression, expression2.Right, options))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compare two Expressions. Ignore some features such as parentheses.
        /// </summary>
        /// <param name="expression1">First expression.</param>
        /// <param name="expression2">Second expression.</param>
        /// <param name="model">The semantic model.</param>
        /// <param name="options">Options for compare</param>
        /// <returns>True, if Expressions are equals.</returns>
        public static Boolean CompareExpressions(SemanticModelAdapter model, ExpressionSyntax expression1, 
            ExpressionSyntax expression2, NodesComparrisonOptions options = DefaultNodesEqualsOptions)
        {
            // The loop stands in for tail recursion. Each unwrapping step rewrites expression1 and
            // expression2 and starts again with continue. The loop ends through a return, or
            // through break, which leads to the checks after the loop.
            while (true)
            {
                if (expression1 == expression2)
                {
                    return true;
                }
                if (expression1 == null || expression2 == null)
                {
                    return false;
                }

                // Identity is tested again after parentheses are skipped, because (x) and x can
                // reduce to the same node instance.
                expression1 = expression1.SkipParenthesize();
                expression2 = expression2.SkipParenthesize();

                if (expression1 is ThisExpressionSyntax && expression2 is ThisExpressionSyntax)
                {
                    return true;
                }

                if (expression1 == expression2)
                {
                    return true;
                }

                // Either order is accepted: HasValue on the first side with != null on the second,
                // or the reverse.
                if (IsBinaryNotEqualsNull(model, expression1 as MemberAccessExpressionSyntax, expression2 as BinaryExpressionSyntax, options) ||
                    IsBinaryNotEqualsNull(model, expression2 as MemberAccessExpressionSyntax, expression1 as BinaryExpressionSyntax, options))
                {
                    return true;
                }

                // With CompareStructAssignment, two assignments are compared part by part, and an
                // assignment on only one side ends the comparison with false.
                if (options.AreEqual(NodesComparrisonOptions.CompareStructAssignment))
                {
                    var left = expression1 as AssignmentExpressionSyntax;
                    var right = expression2 as AssignmentExpressionSyntax;

                    if (left != null && right != null)
                    {
                        return left.OperatorToken.IsOperatorEqual(right.OperatorToken) &&
                            CompareExpressions(model, left.Left, right.Left, options) &&
                            CompareExpressions(model, left.Right, right.Right, options);
                    }

                    if (left != null || right != null)
                    {
                        return false;
                    }
                }
                
                
                // Removes ! from whichever side carries it and restarts, so !a and a compare as a
                // and a. Because of the restart, !!a reduces fully to a.
                if (options.AreEqual(NodesComparrisonOptions.IgnoreLogicalNot))
                {
                    var left = expression1 as PrefixUnaryExpressionSyntax;
                    var right = expression2 as PrefixUnaryExpressionSyntax;

                    left = left != null && left.IsKind(SyntaxKind.LogicalNotExpression) ? left : null;
                    right = right != null && right.IsKind(SyntaxKind.LogicalNotExpression) ? right : null;

                    if (left != null || right != null)
                    {
                        expression1 = left?.Operand ?? expression1;
                        expression2 = right?.Operand ?? expression2;
                        continue;
                    }
                }
                

                // Prefix operations are removed from either side and the loop restarts, repeating
                // for nested ones.
                if (options.AreEqual(NodesComparrisonOptions.IgnorePrefix))
                {
                    var left = expression1 != null && expression1.IsPrefixOperation() ? (expression1 as PrefixUnaryExpressionSyntax)?.Operand : null;
                    var right = expression2 != null && expression2.IsPrefixOperation() ? (expression2 as PrefixUnaryExpressionSyntax)?.Operand : null;

                    if (left != null || right != null)
                    {
                        expression1 = left ?? expression1;
                        expression2 = right ?? expression2;
                        continue;
                    }
                }
                
                
                
                
                // Postfix operations are removed from either side and the loop restarts, repeating
                // for nested ones.
                if (options.AreEqual(NodesComparrisonOptions.IgnorePostfix))
                {
                    var left = expression1 != null && expression1.IsPostfixOperation() ? (expression1 as PostfixUnaryExpressionSyntax)?.Operand : null;
                    var right = expression2 != null && expression2.IsPostfixOperation() ? (expression2 as PostfixUnaryExpressionSyntax)?.Operand : null;

                    if (left != null || right != null)
                    {
                        expression1 = left ?? expression1;
                        expression2 = right ?? expression2;
                        continue;
                    }
                }

                // Casts are removed and the loop restarts. Unlike AreNodesTheSameVariable, this
                // repeats, so (int)(long)x reduces to x.
                if (options.AreEqual(NodesComparrisonOptions.IgnoreCast))
                {
                    var left = expression1 as CastExpressionSyntax;
                    var right = expression2 as CastExpressionSyntax;
                    
     
					if (left != null || right != null)
                    {
						expression1 = left?.Expression ?? expression1;
						expression2 = right?.Expression ?? expression2;
                        continue;
                    }
                }

           
                // Constant comparison is tried only when neither side contains << or >>, unless
                // IgnoreCircularShift is set. By default 1 << 2 is not matched to 4 by value; it
                // then fails below, because only one side is binary.
                if ((options.AreEqual(NodesComparrisonOptions.IgnoreCircularShift) ||
                     !expression1.DescendantNodesAndSelf().Any(n =>
                        {
                            var ben = n as BinaryExpressionSyntax;
                            return n is BinaryExpressionSyntax && ben.IsKindEqual(SyntaxKind.LeftShiftExpression, SyntaxKind.RightShiftExpression);
                        }) &&
                     !expression2.DescendantNodesAndSelf().Any(n =>
                        {
                            var ben = n as BinaryExpressionSyntax;
                            return n is BinaryExpressionSyntax && ben.IsKindEqual(SyntaxKind.LeftShiftExpression, SyntaxKind.RightShiftExpression);
                        })) &&
                    AreConstantNodesEqual(model, expression1, expression2, options))

                {
                    return true;
                }

                // Two binary expressions go to the comparison that allows reordered operands; a
                // binary expression on only one side never matches.
                var firstBinaryExpression = expression1 as BinaryExpressionSyntax;
                var secondBinaryExpression = expression2 as BinaryExpressionSyntax;

                if (firstBinaryExpression != null && secondBinaryExpression != null)
                {
                    return TranspositionBinaryExpression(model, firstBinaryExpression, secondBinaryExpression, options);
                }
                if (firstBinaryExpression != null || secondBinaryExpression != null)
                {
                    return false;
                }

                // Two conditional expressions are compared with awareness of negated conditions. A
                // conditional on only one side falls through and is later handled by symbol
                // matching.
                var conditional1 = expression1 as ConditionalExpressionSyntax;
                var conditional2 = expression2 as ConditionalExpressionSyntax;
                if (conditional1 != null && conditional2 != null)
                {
                    return CompareConditionalExpressions(model, conditional1, conditional2, options);
                }

                // With CompareStructPrefixOperation, same-kind prefix operations are replaced by
                // their operands and the loop continues. When the kinds differ, control falls
                // through to the postfix check, which then breaks.
                if (options.AreEqual(NodesComparrisonOptions.CompareStructPrefixOperation) &&
                    (expression1.IsPrefixOperation() || expression2.IsPrefixOperation()))
                {
                    if (expression1.Kind() == expression2.Kind())
                    {
                        expression1 = (expression1 as PrefixUnaryExpressionSyntax).Operand;
                        expression2 = (expression2 as PrefixUnaryExpressionSyntax).Operand;
                        continue;
                    }
                }

                // The loop continues only for two postfix operations of the same kind under
                // CompareStructPostfixOperation. Every other case leaves the loop.
                if (!options.AreEqual(NodesComparrisonOptions.CompareStructPostfixOperation) ||
                    (!expression1.IsPostfixOperation() && !expression2.IsPostfixOperation()) ||
                    expression1.Kind() != expression2.Kind())
                {
                    break;
                }
                expression1 = (expression1 as PostfixUnaryExpressionSyntax).Operand;
                expression2 = (expression2 as PostfixUnaryExpressionSyntax).Operand;
            }

            // After the loop, prefix unary nodes that are not prefix operations, such as -a and
            // -b, match when their operators match and their operands match recursively.
            var prefixUnaryExpression1 = expression1 as PrefixUnaryExpressionSyntax;
            var prefixUnaryExpression2 = expression2 as PrefixUnaryExpressionSyntax;
            if (prefixUnaryExpression1 != null && prefixUnaryExpression2 != null && 
                !prefixUnaryExpression1.IsPrefixOperation() && !prefixUnaryExpression2.IsPrefixOperation())
            {
                return prefixUnaryExpression1.OperatorToken.IsOperatorEqual(prefixUnaryExpression2.OperatorToken) &&
                    CompareExpressions(model, prefixUnaryExpression1.Operand, prefixUnaryExpression2.Operand, options);
            }
            // Two prefix unary nodes where at least one is a prefix operation never match at this
            // point.
            if (prefixUnaryExpression1 != null && prefixUnaryExpression2 != null)
            {
                return false;
            }

            if (options.AreEqual(NodesComparrisonOptions.CompareStructCast))
            {
                var castExpression1 = expression1 as CastExpressionSyntax;
                var castExpression2 = expression2 as CastExpressionSyntax;
                if (castExpression1 != null && castExpression2 != null)
                {
                    // The cast target types are resolved to symbols and compared with static
                    // object.Equals, which also accepts two nulls; the operands are then compared
                    // recursively.
                    return Equals(model.GetTypeSymbol(castExpression1.Type), model.GetTypeSymbol(castExpression2.Type)) &&
                        CompareExpressions(model, castExpression1.Expression, castExpression2.Expression, options);
                }
            }
            // All remaining shapes go to the symbol-based comparison.
            return AreNodesTheSameVariable_Internal(model, expression1, expression2, options);
        }

        /// <summary>
        /// Method compares conditional expression. Compares NOT if conditional expressions are different, but have changed order by applying operation "and" etc.
        /// </summary>
        /// <param name="conditionalExpression1">First conditional expression.</param>
        /// <param name="conditionalExpression2">Second conditional expression.</param>
        /// <param name="model">The semantic model</param>
        /// <param name="options">Options for compare</param>
        /// <returns>True if equals.</returns> 
        private static Boolean CompareConditionalExpressions(SemanticModelAdapter model, ConditionalExpressionSyntax conditionalExpression1,
            ConditionalExpressionSyntax conditionalExpression2, NodesComparrisonOptions options = DefaultNodesEqualsOptions)
        {
            // The branches are kept in locals so that they can be swapped when the conditions turn
            // out to be opposites.
            var whenTrue1 = conditionalExpression1.WhenTrue;
            var whenTrue2 = conditionalExpression2.WhenTrue;
            var whenFalse1 = conditionalExpression1.WhenFalse;
            var whenFalse2 = conditionalExpression2.WhenFalse;

            var condition1 = conditionalExpression1.Condition.SkipParenthesize();
            var condition2 = conditionalExpression2.Condition.SkipParenthesize();

            var binaryExpression1 = condition1 as BinaryExpressionSyntax;
            var binaryExpression2 = condition2 as BinaryExpressionSyntax;
            if (binaryExpression1 != null && binaryExpression2 != null)
            {
                bool result = false;
                // If the operator pair is accepted by IsAntiOperations and the operands match in
                // order, the first conditional's branches are swapped. As a result, x == y ? a : b
                // matches x != y ? b : a.
                if (IsAntiOperations(binaryExpression1.OperatorToken, binaryExpression2.OperatorToken))
                {
                    result = CompareExpressions(model, binaryExpression1.Left, binaryExpression2.Left, options) &&
                        CompareExpressions(model, binaryExpression1.Right, binaryExpression2.Right, options);
                    if (!result)
                    {
                        // For == against != the operands may also be crossed, so x == y ? a : b
                        // also matches y != x ? b : a.
                        if (binaryExpression1.IsKind(SyntaxKind.EqualsExpression) && binaryExpression2.IsKind(SyntaxKind.NotEqualsExpression) ||
                            binaryExpression1.IsKind(SyntaxKind.NotEqualsExpression) && binaryExpression2.IsKind(SyntaxKind.EqualsExpression))
                        {
                            result = CompareExpressions(model, binaryExpression1.Left, binaryExpression2.Right, options) &&
                                CompareExpressions(model, binaryExpression1.Right, binaryExpression2.Left, options);
                        }
                    }

                    if (result)
                    {
                        Swap(ref whenTrue1, ref whenFalse1);
                    }
                }
                // Without the opposite-operator match, the two conditions must be equal as binary
                // expressions, allowing reordering, and the branches keep their order.
                if (!result && !TranspositionBinaryExpression(model, binaryExpression1, binaryExpression2, options))
                {
                    return false;
                }
            }
            else if (binaryExpression1 != null || binaryExpression2 != null)
            {
                return false;
            }
            else if (!CompareExpressions(model, condition1, condition2, options))
            {
                return false;
            }

            // The branches are compared in order, after any swap made above.
            if (!CompareExpressions(model, whenTrue1, whenTrue2, options))
            {
                return false;
            }
            if (!CompareExpressions(model, whenFalse1, whenFalse2, options))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check the anti-operation is true.
        /// </summary>
        /// <param name="first">First operand.</param>
        /// <param name="second">Second operand.</param>
        /// <returns>True if one operation it's anti-operation to another</returns>
        public static Boolean IsAntiOperations(SyntaxToken first, SyntaxToken second)
        {
            // Only these ordered token pairs are accepted: == and != either way, == followed by >
            // or <, > or < followed by ==, >= with <, < with >=, > with <=, <= with >, and < and >
            // either way. Every other pair returns false, including two identical operators.
            if (!(first.IsKind(SyntaxKind.EqualsEqualsToken) && second.IsKind(SyntaxKind.ExclamationEqualsToken)) && 
                !(first.IsKind(SyntaxKind.ExclamationEqualsToken) && second.IsKind(SyntaxKind.EqualsEqualsToken)) && 
                !(first.IsKind(SyntaxKind.EqualsEqualsToken) && second.IsKind(SyntaxKind.GreaterThanToken)) && 
                !(first.IsKind(SyntaxKind.EqualsEqualsToken) && second.IsKind(SyntaxKind.LessThanToken)) &&
                !(first.IsKind(SyntaxKind.GreaterThanToken) && second.IsKind(SyntaxKind.EqualsEqualsToken)) &&
                !(first.IsKind(SyntaxKind.LessThanToken) && second.IsKind(SyntaxKind.EqualsEqualsToken)) &&
                !(first.IsKind(SyntaxKind.GreaterThanEqualsToken) && second.IsKind(SyntaxKind.LessThanToken)) &&
                !(first.IsKind(SyntaxKind.LessThanToken) && second.IsKind(SyntaxKind.GreaterThanEqualsToken)) &&
                !(first.IsKind(SyntaxKind.GreaterThanToken) && second.IsKind(SyntaxKind.LessThanEqualsToken)) &&
                !(first.IsKind(SyntaxKind.LessThanEqualsToken) && second.IsKind(SyntaxKind.GreaterThanToken)) &&
                !(first.IsKind(SyntaxKind.LessThanToken) && second.IsKind(SyntaxKind.GreaterThanToken)) &&
                !(first.IsKind(SyntaxKind.GreaterThanToken) && second.IsKind(SyntaxKind.LessThanToken)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Method compares binary expressions and checks for transposition.
        /// </summary>
        /// <param name="left">Left binary expression node.</param>
        /// <param name="right">Right binary expression node.</param>
        /// <param name="model">The semantic model</param>
        /// <param name="options">Options for compare</param>
        /// <returns>True if equals.</returns>
        private static Boolean TranspositionBinaryExpression(SemanticModelAdapter model, BinaryExpressionSyntax left, BinaryExpressionSyntax right,
            NodesComparrisonOptions options)
        {
            // Operands count as standard when one of the listed operator kinds appears (bitwise or
            // boolean on either side, addition on the left node, multiplication on the right node)
            // and both whole expressions have types for which IsStandartType holds. A missing type
            // counts as not standard.
            var isStandardOperand = ((left != null && left.Kind().IsBitwiseOperations()) ||
                                     (right != null && right.Kind().IsBitwiseOperations()) ||
                                     (left != null && left.Kind().IsBoolOperations()) ||
                                     (right != null && right.Kind().IsBoolOperations()) ||
                                     (left != null && left.Kind() == SyntaxKind.AddExpression) ||
                                     (left != null && left.Kind() == SyntaxKind.AddExpression) ||
                                     (right != null && right.Kind() == SyntaxKind.MultiplyExpression) ||
                                     (right != null && right.Kind() == SyntaxKind.MultiplyExpression)) &&
                                    (model.GetTypeInfo(left).Type?.IsStandartType() ?? false) &&
                                    (model.GetTypeInfo(right).Type?.IsStandartType() ?? false);


            // Standard operands are flattened and matched as an unordered multiset, so a + b + c
            // matches c + a + b.
            if (isStandardOperand)
            {
                if (CompareMultiTranspositionElementExpression(model, left, right, options))
                {
                    return true;
                }
            }
            else if (left.OperatorToken.IsOperatorEqual(right.OperatorToken) &&
                CompareExpressions(model, left.Left, right.Left, options) && CompareExpressions(model, left.Right, right.Right, options))
            {
                return true;
            }

            // As a last resort, standard operands may be swapped once with the mirrored operator:
            // a < b matches b > a, and a == b matches b == a.
            return isStandardOperand && EqualsOperationsTransposition(left, right) &&
                CompareExpressions(model, left.Left, right.Right, options) && CompareExpressions(model, left.Right, right.Left, options);

        }

        /// <summary>
        /// Method compares binary expressions using multi-transpose semantic.
        /// </summary>
        /// <param name="left">Left binary expression node.</param>
        /// <param name="right">Right binary expression node.</param>
        /// <param name="model">The semantic model</param>
        /// <param name="options">Options for compare</param>
        /// <returns>True if equals.</returns>
        private static Boolean CompareMultiTranspositionElementExpression(SemanticModelAdapter model, BinaryExpressionSyntax left, BinaryExpressionSyntax right,
            NodesComparrisonOptions options)
        {
            // Multiset matching applies only when both sides use the same operator.
            if (left.OperatorToken.IsOperatorEqual(right.OperatorToken))
            {
                List<ExpressionSyntax> changedVars = new List<ExpressionSyntax>();
                List<ExpressionSyntax> nodeLeftChildList = new List<ExpressionSyntax>();
                List<ExpressionSyntax> nodeRightChildList = new List<ExpressionSyntax>();
                // Both sides feed one shared changedVars list, so a variable modified on either
                // side blocks reordering on both.
                ParseBinaryExpression(model, nodeLeftChildList, changedVars, left, left.OperatorToken);
                ParseBinaryExpression(model, nodeRightChildList, changedVars, right, right.OperatorToken);

                // A single-element list means ParseBinaryExpression added the whole node because
                // its operator is not flattenable. The operands are then compared in their written
                // order.
                if (nodeLeftChildList.Count == 1 && nodeRightChildList.Count == 1)
                {
                    return CompareExpressions(model, left.Left, right.Left, options) && CompareExpressions(model, left.Right, right.Right, options);
                }
                if (nodeLeftChildList.Count != nodeRightChildList.Count)
                {
                    return false;
                }
                // Greedy pairing: each left operand is paired with the first equal right operand,
                // and both are removed. The i-- makes up for RemoveAt. Example: [a, b] against [b,
                // a]: a pairs with index 1, leaving [b] and [b], which then pair, so both lists
                // end empty and the result is true.
                for (int i = 0; i < nodeLeftChildList.Count; i++)
                {
                    for (int j = 0; j < nodeRightChildList.Count; j++)
                    {
                        if (CompareExpressions(model, nodeLeftChildList[i], nodeRightChildList[j], options))
                        {
                            // An operand that mentions a variable modified anywhere in either
                            // expression rejects the whole match, since reordering operands with
                            // side effects can change the result.
                            if (ExpressionContainsIdentifiers(model, nodeLeftChildList[i], changedVars) || ExpressionContainsIdentifiers(model, nodeRightChildList[j], changedVars))
                            {
                                return false;
                            }
							
                            nodeLeftChildList.RemoveAt(i);
                            i--;
                            nodeRightChildList.RemoveAt(j);
                            break;
                        }
                    }
                }
                // True only if every operand on both sides was paired.
                if (nodeLeftChildList.Count == 0 && nodeRightChildList.Count == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether the expression contains any of the given variables.
        /// </summary>
        /// <param name="expr">Analyzed expression.</param>
        /// <param name="vars">Variable list.</param>
        /// <returns>True, if a subexpression is similar to one of the variables.</returns>
        public static Boolean ExpressionContainsIdentifiers(SemanticModelAdapter model, ExpressionSyntax expr, IEnumerable<ExpressionSyntax> vars) 
        {
            // Only descendants of expr are examined, not expr itself. Each sub-expression is
            // checked against every listed variable with compareOptionsChangedVars.
            return expr.DescendantNodes().Where(subNode => subNode is ExpressionSyntax).Any(identifier =>
            {
                return vars.Any(changedVar => CheckNodesSimilarity(model, changedVar, identifier, compareOptionsChangedVars));
            });
        }
        

        /// <summary>
        /// Mask for ExpressionContainsIdentifiers. It strips !, prefix and postfix operations so
        /// that x, ++x and x++ all count as x. Of the value bits it carries only the enum one.
        /// </summary>
        private static NodesComparrisonOptions compareOptionsChangedVars = NodesComparrisonOptions.CompareEnumsByValue |
            NodesComparrisonOptions.IgnoreLogicalNot | NodesComparrisonOptions.IgnorePrefix | NodesComparrisonOptions.IgnorePostfix;

        /// <summary>
        /// Parallel to revertOperationsTransposition: entry i here maps to entry i there. Both
        /// arrays must change together and keep the same order.
        /// </summary>
        private static SyntaxKind[] operationsTransposition = new SyntaxKind[]
        {
            SyntaxKind.EqualsExpression,
            SyntaxKind.NotEqualsExpression,
            SyntaxKind.LogicalAndExpression,
            SyntaxKind.LogicalOrExpression,
            SyntaxKind.BitwiseAndExpression,
            SyntaxKind.BitwiseOrExpression,
            SyntaxKind.ExclusiveOrExpression,
            SyntaxKind.LessThanExpression,
            SyntaxKind.GreaterThanExpression,
            SyntaxKind.GreaterThanOrEqualExpression,
            SyntaxKind.LessThanOrEqualExpression,
            SyntaxKind.AddExpression,
            SyntaxKind.MultiplyExpression
        };

        /// <summary>
        /// Mirror table: symmetric operators map to themselves, and each ordering comparison maps
        /// to its reversed form (&lt; to &gt;, &lt;= to &gt;=).
        /// </summary>
        private static SyntaxKind[] revertOperationsTransposition = new SyntaxKind[]
        {
            SyntaxKind.EqualsExpression,
            SyntaxKind.NotEqualsExpression,
            SyntaxKind.LogicalAndExpression,
            SyntaxKind.LogicalOrExpression,
            SyntaxKind.BitwiseAndExpression,
            SyntaxKind.BitwiseOrExpression,
            SyntaxKind.ExclusiveOrExpression,
            SyntaxKind.GreaterThanExpression,
            SyntaxKind.LessThanExpression,
            SyntaxKind.LessThanOrEqualExpression,
            SyntaxKind.GreaterThanOrEqualExpression,
            SyntaxKind.AddExpression,
            SyntaxKind.MultiplyExpression
        };
        
        /// <summary>
        /// Determines if source operation can be treated equals to parameter operation by transposition.
        /// </summary>
        /// <param name="left">The source operation.</param>
        /// <param name="right">The treated as equal operation.</param>
        /// <returns>True, if both operation is equivalent by transposition.</returns>
        private static Boolean EqualsOperationsTransposition(BinaryExpressionSyntax left, BinaryExpressionSyntax right)
        {
            // Example: LessThanExpression is at index 7 in the first table; entry 7 in the mirror
            // table is GreaterThanExpression, so a < b pairs with b > a. Kinds missing from the
            // table return false.
            var index = Array.IndexOf(operationsTransposition, left.Kind());
            if (index == -1)
            {
                return false;
            }

            return right.IsKind(revertOperationsTransposition[index]);
        }

        /// <summary>
        /// Method parses left and right nodes of BinaryExpressionSyntax and includes nodes
        /// in list if all operations are same.
        /// </summary>
        /// <param name="subExprsList">List of subexpressions, that was pass to method and will be included in result list.</param>
        /// <param name="changedVars">List of changed in subexpressions variables, that was pass to method and will be included in result list.</param>
        /// <param name="node">Node to parse.</param>
        /// <param name="operatorToken">Operator token that describe node operation.</param>
        private static void ParseBinaryExpression(SemanticModelAdapter model, List<ExpressionSyntax> subExprsList, List<ExpressionSyntax> changedVars, BinaryExpressionSyntax node, SyntaxToken operatorToken)
         {
            // Flattening stops, and the node is added whole, when the chain operator is not
            // bitwise, &&, ||, ==, !=, + or *, or when this node's own operator differs from the
            // chain's. Example for a + b * c with +: a is added, and b * c is added whole, giving
            // [a, b * c].
            if (!operatorToken.IsBitwiseOperation() && operatorToken.Kind() != SyntaxKind.AmpersandAmpersandToken && 
                operatorToken.Kind() != SyntaxKind.BarBarToken && operatorToken.Kind() != SyntaxKind.EqualsEqualsToken && 
                operatorToken.Kind() != SyntaxKind.ExclamationEqualsToken && operatorToken.Kind() != SyntaxKind.PlusToken && 
                operatorToken.Kind() != SyntaxKind.AsteriskToken || !node.OperatorToken.IsOperatorEqual(operatorToken))
            {
                subExprsList.Add(node);
                // Variables written inside a node added whole are gathered: assignment targets,
                // and the operands of prefix and postfix operations.
                List<SyntaxNode> nodeChilds = node.DescendantNodes().Where(childNode => childNode is AssignmentExpressionSyntax || childNode is PrefixUnaryExpressionSyntax || 
                                                                                        childNode is PostfixUnaryExpressionSyntax).ToList();

                foreach (AssignmentExpressionSyntax childAssignmentExpression in nodeChilds.Where(childNode => childNode is AssignmentExpressionSyntax).Select(childNode => childNode as AssignmentExpressionSyntax))
                {
                    changedVars.Add(childAssignmentExpression.Left);
                }
                foreach (PrefixUnaryExpressionSyntax prefixExpression in nodeChilds.Where(childNode => childNode.IsPrefixOperation()).OfType<PrefixUnaryExpressionSyntax>())
                {
                    changedVars.Add(prefixExpression.Operand);
                }
                foreach (PostfixUnaryExpressionSyntax postfixExpression in nodeChilds.Where(childNode => childNode.IsPostfixOperation()).OfType<PostfixUnaryExpressionSyntax>())
                {
                    changedVars.Add(postfixExpression.Operand);
                }
                return;
            }
            // Parentheses are skipped so that (a + b) + c flattens to [a, b, c].
            var left = node.Left.SkipParenthesize();

            var leftT = model.GetTypeInfo(left);
            
            if (left is BinaryExpressionSyntax)
            {
                ParseBinaryExpression(model, subExprsList, changedVars, left as BinaryExpressionSyntax, operatorToken);
            }
            else
            {
                subExprsList.Add(left);
            }
            var right = node.Right.SkipParenthesize();

            var rightT = model.GetTypeInfo(right);

            if (right is BinaryExpressionSyntax)
            {
                ParseBinaryExpression(model, subExprsList, changedVars, right as BinaryExpressionSyntax, operatorToken);
            }
            else
            {
                subExprsList.Add(right);
            }
        }
        
        /// <summary>
        /// Method parses node and get all variables that was changed inside statements.
        /// </summary>
        /// <param name="node">Binary expression to parse.</param>
        /// <returns>List of changed variable nodes.</returns>
        public static List<ExpressionSyntax> GetChangedVars(BinaryExpressionSyntax node)
        {
            // Gathers the assignment targets and the operands of prefix and postfix operations
            // anywhere below node, with parentheses removed. Duplicates are kept.
            List<ExpressionSyntax> changedVars = new List<ExpressionSyntax>();
            List<SyntaxNode> nodeChilds = node.DescendantNodes().Where(childNode => childNode is AssignmentExpressionSyntax || childNode is PrefixUnaryExpressionSyntax || 
                                                                                    childNode is PostfixUnaryExpressionSyntax).ToList();

            foreach (AssignmentExpressionSyntax childAssignmentExpression in nodeChilds.Where(childNode => childNode is AssignmentExpressionSyntax).Select(childNode => childNode as AssignmentExpressionSyntax))
            {
                changedVars.Add(childAssignmentExpression.Left.SkipParenthesize());
            }
            foreach (PrefixUnaryExpressionSyntax prefixExpression in nodeChilds.Where(childNode => childNode.IsPrefixOperation()).Select(childNode => childNode as PrefixUnaryExpressionSyntax))
            {
                changedVars.Add(prefixExpression.Operand.SkipParenthesize());
            }
            foreach (PostfixUnaryExpressionSyntax postfixExpression in nodeChilds.Where(childNode => childNode.IsPostfixOperation()).Select(childNode => childNode as PostfixUnaryExpressionSyntax))
            {
                changedVars.Add(postfixExpression.Operand.SkipParenthesize());
            }

            return changedVars;
        }

        /// <summary>
        /// Method parses left and right nodes of BinaryExpressionSyntax and includes nodes
        /// in list if all operations are same or if left or right sides are boolean expression.
        /// </summary>
        /// <param name="subExprsList">List of subexpressions, that was pass to method and will be included in result list.</param>
        /// <param name="changedVars">List of changed in subexpressions variables, that was pass to method and will be included in result list.</param>
        /// <param name="node">Node to parse.</param>
        /// <param name="operatorToken">Operator token that describe node operation.</param>
        public static void ParseBooleanBinaryExpression(SemanticModelAdapter model, List<ExpressionSyntax> subExprsList, List<ExpressionSyntax> changedVars, BinaryExpressionSyntax node, SyntaxToken operatorToken)
        {
            // A node that does not continue the same boolean or bitwise chain is added whole,
            // together with the variables it changes.
            if (!operatorToken.IsBoolOperation() && !operatorToken.IsBitwiseOperation() || !node.OperatorToken.IsOperatorEqual(operatorToken))
            {
                subExprsList.Add(node);
                changedVars.AddRange(GetChangedVars(node));
                return;
            }

            // Set when the left side had to be replaced by the whole node, so that a non-Boolean
            // right side does not add that node a second time.
            bool unusedVariableFound = false;

            var left = node.Left.SkipParenthesize();

            var leftT = model.GetTypeInfo(left);

            if (left is BinaryExpressionSyntax)
            {
                ParseBooleanBinaryExpression(model, subExprsList, changedVars, left as BinaryExpressionSyntax, operatorToken);
            }
            else if (leftT.Type?.Name == typeof(Boolean).Name || operatorToken.IsBitwiseOperation())
            {
                subExprsList.Add(left);
            }
            else
            {
                unusedVariableFound = true;
                subExprsList.Add(node);
            }


            var right = node.Right.SkipParenthesize();

            var rightT = model.GetTypeInfo(right);

            if (right is BinaryExpressionSyntax)
            {
                ParseBooleanBinaryExpression(model, subExprsList, changedVars, right as BinaryExpressionSyntax, operatorToken);
            }
            else if (rightT.Type?.Name == typeof(Boolean).Name || operatorToken.IsBitwiseOperation())
            {
                subExprsList.Add(right);
            } 
            else if(!unusedVariableFound) 
            {
                subExprsList.Add(node);
            }
        }

        /// <summary>
        /// Collects the variables a for statement controls: variables written by its initializer
        /// expressions (such as i = 0, j = 1) and the variables it declares (such as int i = 0),
        /// each paired with its symbol.
        /// </summary>
        public static List<Tuple<SyntaxNode, ISymbol>> CollectControlVariables(SemanticModelAdapter model, ForStatementSyntax node)
        {
            List<Tuple<SyntaxNode, ISymbol>> loopControlVariables = new List<Tuple<SyntaxNode, ISymbol>>();
            
            var inits = node.Initializers;
            foreach (var init in inits)
            {
                // Each initializer gets a fresh collector, so the same variable written in two
                // initializers is listed twice.
                ChangedVariablesCollector finder = new ChangedVariablesCollector(model);
                finder.Visit(init);
                loopControlVariables.AddRange(finder.Variables);
            }

            if (node.Declaration != null)
            {
                var declarations = node.Declaration.Variables;
                foreach (var declaration in declarations)
                {
                    loopControlVariables.Add(Tuple.Create((SyntaxNode)declaration, model.GetSymbol(declaration)));
                }
            }

            return loopControlVariables;
        }

        /// <summary>
        /// Warning levels run from 1 to 3, and decreasing moves toward 3 and stays there: 1 becomes
        /// 2, 2 becomes 3, 3 stays 3. Any other value, including 0, throws NotSupportedException.
        /// </summary>
        public static void DecreaseWarningLevel(ref uint lvl)
        {
            switch(lvl)
            {
            case 1:
            case 2:
                lvl++;
                break;
            case 3:
                break;
            default:
                throw new NotSupportedException("Unknown warning level.");
            }
        }

        /// <summary>
        /// Increasing moves toward 1 and stays there: 3 becomes 2, 2 becomes 1, 1 stays 1. Values
        /// outside 1 to 3 throw.
        /// </summary>
        public static void IncreaseWarningLevel(ref uint lvl)
        {
            switch (lvl)
            {
                case 1:
                    break;
                case 2:
                case 3:
                    lvl--;
                    break;
                default:
                    throw new NotSupportedException("Unknown warning level.");
            }
        }

        /// <summary>
        /// This class is about collecting variables
        /// inside walked subtree. Can be re-used
        /// through <see cref="Variables"/>.
        /// </summary>
        public class ChangedVariablesCollector: CSharpSyntaxWalker
        {
            /// <summary>
            /// Walks a subtree and records the identifiers that appear in write positions.
            /// </summary>
            private SemanticModelAdapter model;
            /// <summary>
            /// True only while a write target is being visited: the left side of an assignment, the
            /// operand of a prefix or postfix operation, or a ref/out argument. Every identifier
            /// inside that target is collected, including an index such as i in a[i] = 0.
            /// </summary>
            private bool canCollectVariables;

            // Stores the symbols of collected identifiers
            private List<ISymbol> symbols = new List<ISymbol>();

            // Variables with syntax and semantics.
            private List<Tuple<SyntaxNode, ISymbol>> variables = new List<Tuple<SyntaxNode, ISymbol>>();

            /// <summary>
            /// Symbols of the identifiers collected in the walked tree.
            /// </summary>
            public List<ISymbol> Symbols
            {
                get { return symbols; }
            }

            /// <summary>
            /// Collected variables.
            /// </summary>
            public List<Tuple<SyntaxNode, ISymbol>> Variables
            {
                get { return variables; }
            }

            public SemanticModelAdapter Model
            {
                get { return model; }
            }

            /// <param name="model">Model for the given user source</param>
            public ChangedVariablesCollector(SemanticModelAdapter model)
                : base(SyntaxWalkerDepth.Node)
            {
                this.model = model;
            }

            /// <summary>
            /// Identifiers met outside a write position are ignored. Identifiers are deduplicated
            /// by symbol, keeping the first syntax node seen.
            /// </summary>
            public override void VisitIdentifierName(IdentifierNameSyntax node)
            {
                if (!canCollectVariables)
                {
                    return;
                }
                var symbol = Model.GetSymbol(node);
                if (!Symbols.Contains(symbol))
                {
                    Symbols.Add(symbol);
                    Variables.Add(Tuple.Create((SyntaxNode)node, symbol));
                }
            }

            /// <summary>
            /// The target is visited first with collection switched on. The base call then revisits
            /// the whole assignment with collection off, which does not record the target again.
            /// </summary>
            public override void VisitAssignmentExpression(AssignmentExpressionSyntax node)
            {
                canCollectVariables = true;
                node.Left.Accept(this);
                canCollectVariables = false;
                base.VisitAssignmentExpression(node);
            }

            public override void VisitPrefixUnaryExpression(PrefixUnaryExpressionSyntax node)
            {
                // Collection is switched on only for nodes that IsPrefixOperation accepts, so -x
                // or !x do not count as writes.
                canCollectVariables = node.IsPrefixOperation();
                node.Operand.Accept(this);
                canCollectVariables = false;
                base.VisitPrefixUnaryExpression(node);
            }

            public override void VisitPostfixUnaryExpression(PostfixUnaryExpressionSyntax node)
            {
                // Every postfix unary node counts as a write position for its operand.
                canCollectVariables = true;
                node.Operand.Accept(this);
                canCollectVariables = false;
                base.VisitPostfixUnaryExpression(node);
            }

            public override void VisitArgument(ArgumentSyntax node)
            {
                // An argument is a write position only when it carries a ref or out style keyword
                // token.
                canCollectVariables = node.RefOrOutKeyword != default(SyntaxToken);
                node.Expression.Accept(this);
                canCollectVariables = false;
                base.VisitArgument(node);
            }
        }

        /// <summary>
        /// Returns true for an auto-property, or for a get/set pair that reads and writes the same
        /// non-volatile field. Returns false for other shapes, and null when no source property
        /// declaration with an accessor list is found.
        /// </summary>
        public static Boolean? IsTrivialProperty(SemanticModelAdapter model, SyntaxNode property)
        {
            SyntaxNode propertyDecl = model.GetSymbol(property)?.DeclaringSyntaxReferences.FirstOrDefault()?.GetSyntax();
            var accessors = (propertyDecl as PropertyDeclarationSyntax)?.AccessorList?.Accessors;
            if (accessors == null)
                return null;

            var getAccessor = accessors.Value.FirstOrDefault(accessor => accessor.IsKind(SyntaxKind.GetAccessorDeclaration));
            var setAccessor = accessors.Value.FirstOrDefault(accessor => accessor.IsKind(SyntaxKind.SetAccessorDeclaration));

            // No accessor has a block body or an expression body: an auto-property, including a
            // get-only one, is trivial.
            if (getAccessor?.Body == null && setAccessor?.Body == null &&
                getAccessor?.ExpressionBody == null && setAccessor?.ExpressionBody == null)
                return true;
            // Otherwise both accessors need block bodies; an expression-bodied or missing accessor
            // gives false.
            if (getAccessor?.Body == null || setAccessor?.Body == null)
                return false;
            // Each body must consist of exactly one statement.
            if (getAccessor.Body.ChildNodes().Count() != 1 || setAccessor.Body.ChildNodes().Count() != 1)
                return false;


            var returnStatement = getAccessor?.Body.ChildNodes().First()?.DescendantNodesAndSelf().OfType<ReturnStatementSyntax>()
                                                                .FirstOrDefault();
            if (returnStatement == null)
                return false;
            
            var assignmentExpression = setAccessor?.Body.ChildNodes().First()?.DescendantNodesAndSelf().OfType<AssignmentExpressionSyntax>()
                                                                                                                .FirstOrDefault();
            // The setter must assign from an expression whose text is exactly value.
            if (assignmentExpression == null || assignmentExpression.Right.ToString() != "value")
            {
                return false;
            }

            var returnExr = returnStatement.Expression.SkipParenthesize();
            var assignExr = assignmentExpression.Left.SkipParenthesize();
			
            try
            {
                // Both sides must resolve to fields that are not volatile; a property or local on
                // either side gives false.
                if ((model.GetSymbol(returnExr) as IFieldSymbol)?.IsVolatile == false &&
                    (model.GetSymbol(assignExr) as IFieldSymbol)?.IsVolatile == false)
                {
                    // The getter's field and the setter's field must be the same variable under
                    // strict comparison.
                    return AreNodesTheSameVariable(model, returnExr, assignExr, NodesComparrisonOptions.None);
                }
                return false;
            }
            catch (ArgumentException)
            {
                // An ArgumentException raised while the symbols are resolved or compared is
                // reported as undecided.
                return null;
            }
        }

        /// <summary>
        /// Returns true for reentrant, false for not reentrant, and null when no decision is
        /// possible.
        /// </summary>
        public static Boolean? IsReentrantMethod(SemanticModelAdapter model, InvocationExpressionSyntax invocationExpression)
        {
            var symbol = model.GetSymbol(invocationExpression);
            var methodDecl = symbol?.DeclaringSyntaxReferences.FirstOrDefault()?.GetSyntax() as MethodDeclarationSyntax;
            var block = methodDecl?.Body;

            // Without a block body in source, only a method annotation can decide. An annotation
            // that sets neither flag, or no annotation, gives null.
            if (block == null)
            {
                CSharpMethodAnnotation annotation;
                if (model.CheckMethodAnnotation(invocationExpression,
                    candidate => candidate.IsReentrant || candidate.IsNotReentrant, out annotation))
                {
                    if (annotation.IsReentrant)
                    {
                        return true;
                    }
                    if (annotation.IsNotReentrant)
                    {
                        return false;
                    }
                }

                return null;
            }

            // 2) only value arguments in the invocation and parameteres in using method
            foreach (var param in methodDecl.ParameterList.Parameters)
            {
                var ps = model.GetSymbol(param) as IParameterSymbol;
                if (ps == null) return null;

                if (ps.RefKind == RefKind.Ref || ps.RefKind == RefKind.Out ||
                     (ps.Type?.IsReferenceType == true && ps.Type?.FullName() != typeof(String).FullName))
                {
                    return false;
                }
            }

            // 3) Method body do no contains access to fields, static fields and properties, static calls nonreentrant calls
            bool hasInvocation = true;

            var nodes = block.DescendantNodesAndSelf().ToList();

            foreach (var sn in nodes.OfType<InvocationExpressionSyntax>())
            {
                // Calling any member of the same class makes the method non-reentrant.
                if (sn.IsMemberThisClass(model))
                {
                    return false;
                }

                // An unresolved call, or a static call without a reentrancy annotation, makes the
                // final result undecided rather than true. A static call annotated as not
                // reentrant gives false.
                var kind = model.GetSymbol(sn);
                if (kind == null) hasInvocation = false;
                else if (kind.IsStatic)
                {
                    CSharpMethodAnnotation annotation;
                    if (model.CheckMethodAnnotation(sn, candidate => candidate.IsReentrant || candidate.IsNotReentrant, out annotation))
                    {
                        if (annotation.IsNotReentrant)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        hasInvocation = false;
                    }
                }
            }

            // Any simple member access that reaches a member of the same class, such as
            // this.count, makes the method non-reentrant.
            if (nodes.OfType<MemberAccessExpressionSyntax>().Any(sn => sn.IsKind(SyntaxKind.SimpleMemberAccessExpression) && 
                                                                       sn.IsMemberThisClass(model)))
            {
                return false;
            }
            // The same applies to a bare identifier that is not part of a member access and
            // resolves to a member of the same class.
            if (nodes.OfType<IdentifierNameSyntax>()
                    .Where(sn => !(sn.ParentSkippingParenthesized() is MemberAccessExpressionSyntax))
                    .Any(sn => sn.IsMemberThisClass(model)))
            {
                return false;
            }
            // 4) We cannot determine neither method is reentrant, return null. 
            if (hasInvocation) return true;
            return null;
        }

        /// <summary>
        /// Reports whether the called method leaves state unchanged: true when it does, false when
        /// it writes state, and null when no decision is possible.
        /// </summary>
        public static Boolean? IsImmutableStateMethod(SemanticModelAdapter model, InvocationExpressionSyntax invocationExpression)
        {
            var method = model.GetSymbol(invocationExpression)?.DeclaringSyntaxReferences.FirstOrDefault()?.GetSyntax() as MethodDeclarationSyntax;

            var block = method?.Body;

            // Without a block body in source, only an annotation can decide, as in
            // IsReentrantMethod.
            if (block == null)
            {
                CSharpMethodAnnotation annotation;
                if (model.CheckMethodAnnotation(invocationExpression, candidate => candidate.IsImmutableState || candidate.IsNotImmutableState, out annotation))
                {
                    if (annotation.IsImmutableState)
                    {
                        return true;
                    }
                    if (annotation.IsNotImmutableState)
                    {
                        return false;
                    }
                }

                return null;
            }

            // Only assignments, invocations, member accesses and identifiers are needed for the
            // checks below.
            var nodes = block.DescendantNodesAndSelf().Where(dn => dn is AssignmentExpressionSyntax || dn is InvocationExpressionSyntax || dn is MemberAccessExpressionSyntax || dn is IdentifierNameSyntax).ToList();

            // 3) Method body do no contains access to fields, static fields and properties, any invocations (has same method call).
            if (nodes.Where(sn => sn is MemberAccessExpressionSyntax || sn is IdentifierNameSyntax).Any(sn => (model.GetSymbol(sn) as IFieldSymbol)?.IsVolatile ?? false))
            {
                return false;
            }

            // 4) Till we have no control flow algorithm - dismiss all these methods above. 
            foreach (var p in nodes.OfType<AssignmentExpressionSyntax>())
            {
                // Assignments directly inside an object or collection initializer set members of
                // the new object and are skipped.
                if (p.ParentSkippingParenthesized() is InitializerExpressionSyntax) continue;

                var symbol = model.GetSymbol(p.Left);
                // An assignment whose target does not resolve makes the whole result null at once.
                if (symbol == null) return null;

                // Writing a property, a field, or a ref/out parameter changes visible state and
                // gives false; writing locals or value parameters does not.
                if (symbol.Kind == SymbolKind.Property || symbol.Kind == SymbolKind.Field ||
                    (symbol is IParameterSymbol && ((IParameterSymbol)symbol).RefKind == RefKind.Out) ||
                    (symbol is IParameterSymbol && ((IParameterSymbol)symbol).RefKind == RefKind.Ref))
                {
                    return false;
                }
            }

            var invocations = nodes.OfType<InvocationExpressionSyntax>();

            bool hasInvocation = true;
            foreach (var sn in invocations)
            {
                // Calls to members of the same class make the result undecided instead of false.
                if (sn.IsMemberThisClass(model))
                {
                    hasInvocation = false;
                    continue;
                }

                CSharpMethodAnnotation annotation;
                // Every other call needs an annotation. One marked as not immutable gives false; a
                // missing annotation makes the result undecided.
                if (model.CheckMethodAnnotation(sn, 
                    candidate => candidate.IsImmutableState || candidate.IsNotImmutableState, out annotation))
                {
                    if (annotation.IsNotImmutableState)
                    {
                        return false;
                    }
                }
                else
                {
                    hasInvocation = false;
                    continue;
                }

                bool isReturnNull = false;
                // An annotated call still gives false when it passes a field, a property or a
                // ref/out parameter as a ref or out argument. An argument whose symbol does not
                // resolve makes the result undecided.
                var hasAssignmentExpressions = sn.ArgumentList.Arguments.Any(arg =>
                {
                    bool refvar = arg.RefOrOutKeyword.IsKind(SyntaxKind.RefKeyword) ||
                        arg.RefOrOutKeyword.IsKind(SyntaxKind.OutKeyword);

                    var symbol = model.GetSymbol(arg.Expression);

                    if (symbol == null)
                    {
                        isReturnNull = true;
                        return true;
                    }
                    
                    refvar = refvar && (symbol.Kind == SymbolKind.Property || symbol.Kind == SymbolKind.Field ||
                         (symbol is IParameterSymbol && ((IParameterSymbol)symbol).RefKind == RefKind.Out) ||
                         (symbol is IParameterSymbol && ((IParameterSymbol)symbol).RefKind == RefKind.Ref));

                    return refvar;
                });
                if (isReturnNull)
                {
                    hasInvocation = false;
                }
                else if (hasAssignmentExpressions)
                {
                    return false;
                }
            }
            if (hasInvocation)
            {
                return true;
            }
            return null;
        }

        /// <summary>
        /// Decides whether the value at first is still the same when second is reached. Returns
        /// false when the two nodes are not similar or a change is found, true when second is
        /// reached with no change, and null when the walk leaves the method.
        /// </summary>
        public static Boolean? EqualValues(SemanticModelAdapter model, SyntaxNode first, SyntaxNode second, 
            EqualValuesOptions equalValuesOptions = EqualValuesOptions.ReadWriteValue, 
            NodesComparrisonOptions comparrisonOptions = NodesComparrisonOptions.CompareByValueAlways)
        {
            if (!CheckNodesSimilarity(model, first, second, comparrisonOptions))
            {
                return false;
            }
            // Key nodes come from the expression side. When first is a variable declarator, such
            // as int x = a.b, they are taken from second.
            var node = first is VariableDeclaratorSyntax ? second : first;
            ExpressionWalkerForEqualValues find = new ExpressionWalkerForEqualValues();
            find.Visit(node);
            var keyNodes = find.KeyNodes.Distinct(new EqualityNodeComparer(model)).ToList();

            // Outward scan: starting from first, the siblings that follow the current node are
            // walked, then the scan moves up one parent level and repeats. It stops at the root or
            // at a method declaration.
            var lastNode = first;
            SyntaxNode sideNode = null;


            var condition = true;
            IEnumerable<SyntaxNode> nodes = new List<SyntaxNode> { first };
            while (true)
            {
                foreach (var item in nodes)
                {
                    // After moving up, siblings are skipped up to and including the child that
                    // holds the previous level. Only nodes written after it are walked.
                    if (!condition)
                    {
                        if (sideNode == item)
                        {
                            condition = true;
                        }
                        continue;
                    }
                    // Else clauses are skipped, because code in the else branch does not run after
                    // the if branch that holds the current node.
                    if (item is ElseClauseSyntax)
                    {
                        continue;
                    }

                    // The walker skips the current ancestor and stops when it reaches second.
                    // Example: for x = a; y = 1; z = a; with first and second being the two uses
                    // of a, the walk passes y = 1 without a change and then reaches second. The
                    // result is true unless a read or write was flagged first.
                    var walker = new EqualValuesWalker(model, node, lastNode, second, keyNodes, equalValuesOptions);
                    walker.Visit(item);
                    if (walker.IsFindLastNode || walker.IsChangedValue)
                    {
                        return !walker.IsChangedValue;
                    }
                }

                sideNode = lastNode;
                lastNode = lastNode.Parent;
                if (lastNode == null ||
                    lastNode is MethodDeclarationSyntax)
                {
                    return null;
                }
                nodes = lastNode.ChildNodes();
                condition = false;
            }
        }

        /// <summary>
        /// Gives English ordinal words for 1 to 10; 0 throws, and any other value, such as 11 or
        /// -1, is returned as its digits.
        /// </summary>
        public static String GetIndexNumbesAsString(int index)
        {
            switch (index)
            {
                case 0:
                    throw new Exception("Index should be greater than 0.");
                case 1:
                    return "first";
                case 2:
                    return "second";
                case 3:
                    return "third";
                case 4:
                    return "fourth";
                case 5:
                    return "fifth";
                case 6:
                    return "sixth";
                case 7:
                    return "seventh";
                case 8:
                    return "eighth";
                case 9:
                    return "ninth";
                case 10:
                    return "tenth";
                default:
                    return index.ToString();
            }			
        }

        /// <summary>
        /// Walks the code that follows the start point and stops at the first change of the watched
        /// value or on reaching the target node; the two result properties say which came first.
        /// </summary>
        private class EqualValuesWalker : CSharpSyntaxWalker
        {
            private SemanticModelAdapter Model { get; }
            private SyntaxNode FirstNode { get; }
            private SyntaxNode LastNode { get; }
            private SyntaxNode MainNode { get; }
            private List<SyntaxNode> KeyNodes { get; }

            /// <summary>
            /// Set when a read of the main expression or a write to a key node is found.
            /// </summary>
            public Boolean IsChangedValue { get; private set; }

            /// <summary>
            /// Set when the walk reaches the target node before any change.
            /// </summary>
            public Boolean IsFindLastNode { get; private set; }

            /// <summary>
            /// Once set, Visit ignores every further node, which ends the walk early.
            /// </summary>
            private Boolean IsExit { get; set; }
            private EqualValuesOptions Options	{ get; }

			/// <summary>
			/// The node arguments are stored in their own order: main is the watched expression,
			/// firstNode the subtree to skip, lastNode the target to reach.
			/// </summary>
			public EqualValuesWalker(SemanticModelAdapter model, SyntaxNode main, SyntaxNode firstNode, SyntaxNode lastNode, List<SyntaxNode> keyNodes, EqualValuesOptions options)
				:base(SyntaxWalkerDepth.Node)
            {
                Model = model;
                MainNode = main;
                FirstNode = firstNode;
                LastNode = lastNode;
                KeyNodes = keyNodes;
                Options = options;
			}

			/// <summary>
			/// The start node is skipped so that its own contents are not counted as a change;
			/// reaching the target ends the walk with success.
			/// </summary>
			public override void Visit(SyntaxNode node)
            {
                if (IsExit)
                {
                    return;
                }
                if (FirstNode == node)
                {
                    return;
                }

                if (LastNode == node)
                {
                    IsExit = true;
                    IsFindLastNode = true;
                    return;
                }
                base.Visit(node);
            }

            public override void VisitArgument(ArgumentSyntax node)
            {
                // Ref and out arguments, and arguments of any reference type other than String,
                // are treated as possible writes. Other arguments are treated as reads of the
                // value.
                var type = Model.GetTypeInfo(node.Expression).Type;
                if (node.RefOrOutKeyword.IsKind(SyntaxKind.RefKeyword) ||
                    node.RefOrOutKeyword.IsKind(SyntaxKind.OutKeyword) ||
                    (type != null && type.IsReferenceType && type?.FullName() != typeof(String).FullName))
                {
                    if (TestWrite(node.Expression))
						return;
                }
                else if (TestRead(node.Expression))
					return;
				
				// Children are still visited when no match was found, so nested reads and writes
				// are also checked.
				base.VisitArgument(node);
            }

            public override void VisitAssignmentExpression(AssignmentExpressionSyntax node)
            {
                // An assignment whose target is the target node itself counts as reaching it,
                // before any write test.
                if (LastNode == node.Left)
                {
                    IsExit = true;
                    IsFindLastNode = true;
                    return;
                }
                // A write to any key node, such as x when a.x or x.y is watched, counts as a
                // change.
                if (TestWrite(node.Left)) 
					return;

                base.VisitAssignmentExpression(node);
            }

            public override void VisitMemberAccessExpression(MemberAccessExpressionSyntax node)
            {
                if (VisitIdentifierNameOrtMemberAccessExpression(node))
                    return;

                base.VisitMemberAccessExpression(node);
            }

            public override void VisitIdentifierName(IdentifierNameSyntax node)
            {
                if (VisitIdentifierNameOrtMemberAccessExpression(node))
					return;
                base.VisitIdentifierName(node);
            }

            public override void VisitPostfixUnaryExpression(PostfixUnaryExpressionSyntax node)
            {
                if (node.IsPostfixOperation() && TestWrite(node.Operand))
					return;
                base.VisitPostfixUnaryExpression(node);
            }

            public override void VisitPrefixUnaryExpression(PrefixUnaryExpressionSyntax node)
            {
                if (node.IsPrefixOperation() && TestWrite(node.Operand))
					return;
                base.VisitPrefixUnaryExpression(node);
            }

            public override void VisitInvocationExpression(InvocationExpressionSyntax node)
            {
                // A method that is not reentrant, or an undecided one when
                // IsNullReentrantEquivalentFalse is set, is treated as writing its receiver. For
                // example, list.Clear() counts as a write to list.
                var res = SyntaxNodeUtils.IsReentrantMethod(Model, node);
                if (res == false ||
                    (!res.HasValue && AreEqualFlags(EqualValuesOptions.IsNullReentrantEquivalentFalse)))
                {
                    var memberAccess = (node.Expression as MemberAccessExpressionSyntax)?.Expression;
                    if (memberAccess != null && TestWrite(memberAccess))
                    {
                        return;
                    }
                }

                base.VisitInvocationExpression(node);
            }

            private Boolean VisitIdentifierNameOrtMemberAccessExpression(ExpressionSyntax node)
            {
                // A node that is an assignment target is not treated as a read here;
                // VisitAssignmentExpression handles it.
                if ((node.ParentSkippingParenthesized() as AssignmentExpressionSyntax)?.Left == node)
                    return false;
                return TestRead(node);
            }

            private Boolean TestRead(SyntaxNode node)
            {
                // A read is flagged only when ReadValue is set and the node is similar to the main
                // expression under the default options.
                if (AreEqualFlags(EqualValuesOptions.ReadValue) &&
                    CheckNodesSimilarity(Model, MainNode, node))
                {
                    IsExit = true;
                    IsChangedValue = true;
                    return true;
                }
                return false;
            }

            private Boolean TestWrite(SyntaxNode node)
            {
                // A write is flagged only when WriteValue is set and the written node is similar
                // to at least one key node.
                if (AreEqualFlags(EqualValuesOptions.WriteValue) &&
                    KeyNodes.Any(kNode => CheckNodesSimilarity(Model, node, kNode)))
                {
                    IsExit = true;
                    IsChangedValue = true;
                    return true;
                }
                return false;
            }

            /// <summary>
            /// True only if every bit of param is set in the walker's options.
            /// </summary>
            public Boolean AreEqualFlags(EqualValuesOptions param)
            {
                return (Options & param) == param;
            }
        }

        /// <summary>
        /// Collects the parts of the watched expression whose modification counts as changing it.
        /// For a.b.c the keys are a.b.c, a.b and a; the name identifiers b and c are not included.
        /// </summary>
        private class ExpressionWalkerForEqualValues : CSharpSyntaxWalker
        {
            public List<SyntaxNode> KeyNodes { get; }

            public ExpressionWalkerForEqualValues()
                : base(SyntaxWalkerDepth.Node)
            {
                KeyNodes = new List<SyntaxNode>();
            }

            public override void VisitElementAccessExpression(ElementAccessExpressionSyntax node)
            {
                // The whole element access is a key, and its receiver and index expressions are
                // visited for more keys.
                KeyNodes.Add(node);
                base.VisitElementAccessExpression(node);
            }

            public override void VisitMemberAccessExpression(MemberAccessExpressionSyntax node)
            {
                KeyNodes.Add(node);

                var identifierNameSyntax = node.Expression as IdentifierNameSyntax;
                if (identifierNameSyntax != null)
                {
                    KeyNodes.Add(identifierNameSyntax);
                    // When the receiver is a bare identifier, it is added and the walk stops here,
                    // so the member name is not visited.
                    return;
                }
                base.VisitMemberAccessExpression(node);
            }

            public override void VisitIdentifierName(IdentifierNameSyntax node)
            {
                // Identifiers that are part of a member access are left to
                // VisitMemberAccessExpression, which adds only the receiver.
                if (!(node.Parent is MemberAccessExpressionSyntax))
                {
                    KeyNodes.Add(node);
                }
                base.VisitIdentifierName(node);
            }
        }
    }
}
