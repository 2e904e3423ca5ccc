/*
 * Builds one shared, static table of CSharpMethodAnnotation entries. Each entry names a library
 * method by namespace, class and method name strings and attaches MethodFlags plus optional return
 * and argument annotations. The static constructor creates the Methods list and then runs
 * Initialize, which appends every entry through the Add overloads in the order they are written.
 * Each Add either derives a return annotation from MethodFlags.UseReturn or takes one from the
 * caller. Both routes end in AddMethodAnnotation, which widens the flags with two implied bits
 * before appending. The AddReturn and AddArg helpers only construct descriptor objects and never
 * touch the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BelraVex.ObmeRix.Analyzer.Core.Annotations
{
    /// <summary>
    /// Being static, the class holds a single table shared by every caller; being internal, only
    /// its own assembly can reach it. Every member except Methods is a private helper used while
    /// filling the list.
    /// </summary>
    internal static class CSharpMethodAnnotationList
    {
        #region Public properties

        /// <summary>
        /// Filled once in the static constructor and never replaced, since the property has no
        /// setter. The List itself is still mutable, so anything that adds to or removes from it
        /// changes what every later reader sees. Entries keep the order in which Initialize adds
        /// them. One method name can appear several times when overloads differ in their argument
        /// lists, as with the two StringBuilder.AppendFormat entries or the three Assert.AreEqual
        /// entries.
        /// </summary>
        public static List<CSharpMethodAnnotation> Methods { get; }

        #endregion

        #region static constructor

        /// <summary>
        /// The runtime runs this once, before the first access to any static member, so readers
        /// outside the class see Methods only after Initialize has returned. If Initialize throws,
        /// the type fails to initialize and later accesses to the class throw
        /// TypeInitializationException.
        /// </summary>
        static CSharpMethodAnnotationList()
        {
            // The list must exist before Initialize runs, because every Add path ends by calling
            // Methods.Add. Swapping these two lines would throw NullReferenceException on the
            // first entry.
            Methods = new List<CSharpMethodAnnotation>();

            // Fills the table; nothing else in this class adds entries, so the contents are
            // exactly the calls written in Initialize.
            Initialize();
        }

        #endregion

        #region Add methods

        /// <summary>
        /// Shorthand overload used by most entries: the caller supplies only flags, and the return
        /// annotation is inferred from them. The params array collects the AddArg results in
        /// parameter order; with no AddArg calls it is an empty array, not null. Example: Math.Abs
        /// passes UseReturn and one Skip argument, so it gets a return annotation with
        /// ReturnFlags.None and null type names, plus a one-element argument array.
        /// </summary>
        private static void Add(MethodFlags methodAnnotationFlags,
            string namespaceName, string className, string methodName,
            params CSharpMethodArgumentAnnotation[] methodArgumentAnnotations)
        {
            // Stays null when UseReturn is absent, so entries such as Console.Clear
            // (MethodFlags.None) or Environment.Exit (ControlNotReturned) carry no return
            // annotation at all.
            CSharpMethodReturnTypeAnnotation methodReturnTypeAnnotation = null;

            // Masked test, so other bits combined with UseReturn, such as ArgIndifferent in the
            // Convert entries, do not stop the match.
            if ((methodAnnotationFlags & MethodFlags.UseReturn) == MethodFlags.UseReturn)
            {
                // Uses the parameterless AddReturn, so an inferred annotation never names a return
                // type or carries return flags; entries that need either must call the other Add
                // overload.
                methodReturnTypeAnnotation = AddReturn();
            }

            AddMethodAnnotation(methodReturnTypeAnnotation, methodAnnotationFlags,
                      namespaceName, className, methodName, methodArgumentAnnotations);
        }

        /// <summary>
        /// Overload for entries that need a specific return annotation. The compiler picks it
        /// because the first argument is a CSharpMethodReturnTypeAnnotation rather than
        /// MethodFlags. It does not look at UseReturn, so the File entries that pass
        /// AddReturn(ReturnFlags.IsVoid) with MethodFlags.None still keep that annotation.
        /// </summary>
        private static void Add(CSharpMethodReturnTypeAnnotation methodReturnTypeAnnotation, MethodFlags methodAnnotationFlags,
            string namespaceName, string className, string methodName,
            params CSharpMethodArgumentAnnotation[] methodArgumentAnnotations)
        {
            // Passes the caller's annotation through unchanged. A null here would store an entry
            // with no return annotation, just as the flags-only path does when UseReturn is clear.
            AddMethodAnnotation(methodReturnTypeAnnotation, methodAnnotationFlags,
                namespaceName, className, methodName, methodArgumentAnnotations);
        }

        /// <summary>
        /// Shared tail of both Add overloads: applies two one-way implications to the flags, then
        /// appends one new entry to Methods. It never checks for an existing entry with the same
        /// names, so repeated calls add further entries rather than replacing any. The argument
        /// array is handed to the constructor as received.
        /// </summary>
        private static void AddMethodAnnotation(CSharpMethodReturnTypeAnnotation methodReturnTypeAnnotation, MethodFlags methodAnnotationFlags,
            string namespaceName, string className, string methodName,
            CSharpMethodArgumentAnnotation[] methodArgumentAnnotations)
        {
            // A method marked reentrant is also recorded as having immutable state. Example:
            // Console.WriteLine is passed IsFormat | IsReentrant and is stored as IsFormat |
            // IsReentrant | IsImmutableState. The reverse is not applied: IsImmutableState alone
            // does not add IsReentrant.
            if ((methodAnnotationFlags & MethodFlags.IsReentrant) == MethodFlags.IsReentrant)
            {
                methodAnnotationFlags |= MethodFlags.IsImmutableState;
            }

            // Only Enumerator.MoveNext is passed IsNotImmutableState in Initialize. It is stored
            // as IsNotImmutableState | IsNotReentrant.
            if ((methodAnnotationFlags & MethodFlags.IsNotImmutableState) == MethodFlags.IsNotImmutableState)
            {
                // Like the rule above, this implication is one-way. IsNotReentrant alone, as on
                // the TextWriter and StringBuilder entries, does not add IsNotImmutableState.
                methodAnnotationFlags |= MethodFlags.IsNotReentrant;
            }

            // Appends at the end of the list, so entries sharing a name appear in the same order
            // as their calls in Initialize.
            Methods.Add(new CSharpMethodAnnotation(methodReturnTypeAnnotation, methodAnnotationFlags,
                namespaceName, className, methodName, methodArgumentAnnotations));
        }

        #endregion

        #region AddReturn methods

        /// <summary>
        /// Builds a return annotation that carries only flags and leaves namespace and class name
        /// null. The flags-only Add calls it with no argument when UseReturn is set; the File
        /// entries call it with ReturnFlags.IsVoid.
        /// </summary>
        private static CSharpMethodReturnTypeAnnotation AddReturn(ReturnFlags annotation = ReturnFlags.None)
        {
            return new CSharpMethodReturnTypeAnnotation(annotation, null, null);
        }

        /// <summary>
        /// Takes the namespace and the short name from a Type object, so the stored class name has
        /// no namespace prefix. The type must not be null, because its properties are read
        /// directly.
        /// </summary>
        private static CSharpMethodReturnTypeAnnotation AddReturn(Type type)
        {
            return new CSharpMethodReturnTypeAnnotation(ReturnFlags.None, type.Namespace, type.Name);
        }

        /// <summary>
        /// Same as the Type-based overload but also records return flags. The type is read the same
        /// way, so a null type throws NullReferenceException before any annotation is built.
        /// </summary>
        private static CSharpMethodReturnTypeAnnotation AddReturn(ReturnFlags annotation, Type type)
        {
            return new CSharpMethodReturnTypeAnnotation(annotation, type.Namespace, type.Name);
        }

        /// <summary>
        /// Lowest-level form, taking the names as plain strings for return types given by name
        /// rather than by a Type object. The other AddReturn overloads reduce to the same
        /// constructor call.
        /// </summary>
        private static CSharpMethodReturnTypeAnnotation AddReturn (ReturnFlags annotation, string namespaceName, string className)
        {
            return new CSharpMethodReturnTypeAnnotation(annotation, namespaceName, className);
        }

        #endregion

        #region AddArg methods

        /// <summary>
        /// Builds an argument annotation with flags only and no type names. The group number
        /// defaults to -1; entries that pass 1, such as both arguments of Math.Max, put those
        /// arguments into the same group number.
        /// </summary>
        private static CSharpMethodArgumentAnnotation AddArg(ArgFlags annotation, int mutualExcludeGroup = -1)
        {
            return new CSharpMethodArgumentAnnotation(annotation, null, null, mutualExcludeGroup);
        }

        /// <summary>
        /// Records the argument type by namespace and short name. Every Format argument in
        /// Initialize uses typeof(string) here, so those annotations carry "System" and "String". A
        /// null type would throw when its Namespace is read.
        /// </summary>
        private static CSharpMethodArgumentAnnotation AddArg(ArgFlags annotation, Type type, int mutualExcludeGroup = -1)
        {
            return new CSharpMethodArgumentAnnotation(annotation, type.Namespace, type.Name, mutualExcludeGroup);
        }

        /// <summary>
        /// String-named form. Its last parameter is named indexGroup but fills the same constructor
        /// position that the other AddArg overloads call mutualExcludeGroup, and it also defaults
        /// to -1.
        /// </summary>
        private static CSharpMethodArgumentAnnotation AddArg(ArgFlags annotation, string namespaceName, string className, int indexGroup = -1)
        {
            return new CSharpMethodArgumentAnnotation(annotation, namespaceName, className, indexGroup);
        }

        #endregion

        #region Initialize CSharpMethodAnnotationList

        /// <summary>
        /// Appends every entry of the table, grouped by the class they name and separated by
        /// comment rules. Each Add call adds exactly one entry, and the AddArg calls inside it give
        /// the argument annotations in parameter order. Entries listing no AddArg get an empty
        /// argument array. Some method names are registered more than once with different argument
        /// lists to cover overloads. Several classes each get their own copies of object members
        /// such as Equals, GetHashCode, GetType and ToString.
        /// </summary>
        private static void Initialize()
        {
            // Every Math entry is registered with UseReturn, so each gets a return annotation with
            // ReturnFlags.None. Most of their value arguments are marked Skip.
            Add(MethodFlags.UseReturn,
                "System", "Math", "Abs",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Acos",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Asin",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Atan",
                AddArg(ArgFlags.Skip));

            // Two-argument functions list one AddArg per parameter, so Atan2 has an argument array
            // of length two, both Skip.
            Add(MethodFlags.UseReturn,
                "System", "Math", "Atan2",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "BigMul",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Ceiling",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Cos",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Cosh",
                AddArg(ArgFlags.Skip));

            // The third parameter of DivRem is its out remainder, so it is tagged RefOrOut instead
            // of Skip; the two input values stay Skip.
            Add(MethodFlags.UseReturn,
                "System", "Math", "DivRem",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip), AddArg(ArgFlags.RefOrOut));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Equals",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Exp",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Floor",
                AddArg(ArgFlags.Skip));

            // No AddArg calls, so the argument array is empty; the same holds for GetType and
            // ToString below.
            Add(MethodFlags.UseReturn,
                "System", "Math", "GetHashCode");

            Add(MethodFlags.UseReturn,
                "System", "Math", "GetType");

            Add(MethodFlags.UseReturn,
                "System", "Math", "IEEERemainder",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Log",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Log10",
                AddArg(ArgFlags.Skip));

            // Both arguments carry group 1 instead of the default -1. Min and ReferenceEquals
            // below use the same pairing.
            Add(MethodFlags.UseReturn,
                "System", "Math", "Max",
                AddArg(ArgFlags.Skip, 1), AddArg(ArgFlags.Skip, 1));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Min",
                AddArg(ArgFlags.Skip, 1), AddArg(ArgFlags.Skip, 1));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Pow",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "ReferenceEquals",
                AddArg(ArgFlags.Skip, 1), AddArg(ArgFlags.Skip, 1));

            // Round gets ArgIndifferent and no argument annotations, unlike the other Math
            // functions, which list their parameters one by one.
            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Math", "Round");

            Add(MethodFlags.UseReturn,
                "System", "Math", "Sign",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Sin",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Sinh",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Sqrt",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Tan",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "Tanh",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Math", "ToString");

            // Truncate closes the Math block with the same shape as Abs, Ceiling and Floor:
            // UseReturn and one Skip argument.
            Add(MethodFlags.UseReturn,
                "System", "Math", "Truncate",
                AddArg(ArgFlags.Skip));

            /////////////////////////////////////////////////

            Add(MethodFlags.ArgIndifferent,
                "System", "Console", "Beep");

            // Console entries without UseReturn, such as Clear, ResetColor and the Set* methods,
            // get no return annotation. The Open* methods and the object members use UseReturn and
            // get a flags-only one.
            Add(MethodFlags.None,
                "System", "Console", "Clear");

            Add(MethodFlags.UseReturn,
                "System", "Console", "Equals",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Console", "GetHashCode");

            Add(MethodFlags.UseReturn,
                "System", "Console", "GetType");

            Add(MethodFlags.ArgIndifferent,
                "System", "Console", "MoveBufferArea");

            // The three OpenStandard* entries combine ArgIndifferent with UseReturn and list no
            // arguments.
            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Console", "OpenStandardError");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Console", "OpenStandardInput");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Console", "OpenStandardOutput");

            // Read and ReadLine are registered with MethodFlags.None, so, like Clear, they store a
            // null return annotation.
            Add(MethodFlags.None,
                "System", "Console", "Read");

            Add(MethodFlags.ArgIndifferent,
                "System", "Console", "ReadKey");

            Add(MethodFlags.None,
                "System", "Console", "ReadLine");

            // ReferenceEquals pairs both arguments in group 1, the same way the Math entry does.
            Add(MethodFlags.UseReturn,
                "System", "Console", "ReferenceEquals",
                AddArg(ArgFlags.Skip, 1), AddArg(ArgFlags.Skip, 1));

            Add(MethodFlags.None,
                "System", "Console", "ResetColor");

            // Two-argument setters list two Skip arguments and no return annotation;
            // SetCursorPosition, SetWindowPosition and SetWindowSize follow the same shape.
            Add(MethodFlags.None,
                "System", "Console", "SetBufferSize",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.None,
                "System", "Console", "SetCursorPosition",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.None,
                "System", "Console", "SetError",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.None,
                "System", "Console", "SetIn",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.None,
                "System", "Console", "SetOut",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.None,
                "System", "Console", "SetWindowPosition",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.None,
                "System", "Console", "SetWindowSize",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Console", "ToString");

            // Format-style writers are marked IsFormat, with a Format argument typed as string
            // followed by a Params argument. Because IsReentrant is set, AddMethodAnnotation also
            // stores IsImmutableState.
            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "System", "Console", "Write",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params));

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "System", "Console", "WriteLine",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params));

            // The Debug and Trace entries reuse the Console writer shape: IsFormat | IsReentrant,
            // a string Format argument, then Params.
            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "System.Diagnostics", "Debug", "WriteLine",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params));

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "System.Diagnostics", "Debug", "Print",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params));

            // Assert places two Skip arguments before the format string, so the Format annotation
            // is the third argument and Params the fourth.
            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "System.Diagnostics", "Debug", "Assert",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip),
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params));

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "System.Diagnostics", "Trace", "TraceError",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params));

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "System.Diagnostics", "Trace", "TraceInformation",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params));

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "System.Diagnostics", "Trace", "TraceWarning",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params));

            // The TextWriter methods are marked IsNotReentrant instead. AddMethodAnnotation adds
            // nothing for that flag, because it reacts only to IsReentrant and
            // IsNotImmutableState.
            Add(MethodFlags.IsFormat | MethodFlags.IsNotReentrant,
                "System.IO", "TextWriter", "WriteLine",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params));

            Add(MethodFlags.IsFormat | MethodFlags.IsNotReentrant,
                "System.IO", "TextWriter", "Write",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params));

            /////////////////////////////////////////////////

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Convert", "ChangeType");

            // In the Convert block, Equals and ChangeType are ArgIndifferent with UseReturn.
            // FromBase64*, GetTypeCode, IsDBNull and ReferenceEquals list Skip arguments instead.
            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Convert", "Equals");

            Add(MethodFlags.UseReturn,
                "System", "Convert", "FromBase64CharArray",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Convert", "FromBase64String",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Convert", "GetHashCode");

            Add(MethodFlags.UseReturn,
                "System", "Convert", "GetType");

            Add(MethodFlags.UseReturn,
                "System", "Convert", "GetTypeCode",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Convert", "IsDBNull",
                AddArg(ArgFlags.Skip));

            // Both arguments keep the default group -1.
            Add(MethodFlags.UseReturn,
                "System", "Convert", "ReferenceEquals",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            // ToBase64CharArray has ArgIndifferent | IsReentrant without UseReturn. It gets no
            // return annotation but is still stored with IsImmutableState added.
            Add(MethodFlags.ArgIndifferent | MethodFlags.IsReentrant,
                "System", "Convert", "ToBase64CharArray");

            // From here the To* conversions combine ArgIndifferent, UseReturn and IsReentrant.
            // Each gets a flags-only return annotation and is also stored with IsImmutableState.
            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToBase64String");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToBoolean");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToByte");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToChar");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToDateTime");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToDecimal");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToDouble");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToInt16");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToInt32");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToInt64");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToSByte");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToSingle");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToString");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToUInt16");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToUInt32");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "Convert", "ToUInt64");

            // In the Char block, most classification and case methods are ArgIndifferent with
            // UseReturn and list no arguments. ConvertFromUtf32, Parse and the *Invariant methods
            // list a single Skip argument.
            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "CompareTo");

            Add(MethodFlags.UseReturn,
                "System", "Char", "ConvertFromUtf32",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "ConvertToUtf32");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "Equals");

            Add(MethodFlags.UseReturn,
                "System", "Char", "GetHashCode");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "GetNumericValue");

            Add(MethodFlags.UseReturn,
                "System", "Char", "GetType");

            Add(MethodFlags.UseReturn,
                "System", "Char", "GetTypeCode");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "GetUnicodeCategory");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsControl");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsDigit");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsHighSurrogate");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsLetter");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsLetterOrDigit");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsLower");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsLowSurrogate");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsNumber");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsPunctuation");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsSeparator");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsSurrogate");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsSurrogatePair");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsSymbol");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsUpper");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "IsWhiteSpace");

            Add(MethodFlags.UseReturn,
                "System", "Char", "Parse",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "Char", "ReferenceEquals",
                AddArg(ArgFlags.Skip, 1), AddArg(ArgFlags.Skip, 1));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "ToLower");

            Add(MethodFlags.UseReturn,
                "System", "Char", "ToLowerInvariant",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "ToString");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "Char", "ToUpper");

            Add(MethodFlags.UseReturn,
                "System", "Char", "ToUpperInvariant",
                AddArg(ArgFlags.Skip));

            // TryParse tags its second parameter RefOrOut, as DivRem does for its out parameter,
            // and keeps the input as Skip.
            Add(MethodFlags.UseReturn,
                "System", "Char", "TryParse",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.RefOrOut));

            /////////////////////////////////////////////////

            Add(MethodFlags.IsFormat | MethodFlags.IsNotReentrant,
                "System.Text", "StringBuilder", "AppendFormat",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            // Second AppendFormat entry, for the overload with a leading parameter before the
            // format string. A Skip argument comes first, which moves Format to the second
            // position and Params to the third. Both AppendFormat entries are IsNotReentrant.
            Add(MethodFlags.IsFormat | MethodFlags.IsNotReentrant,
                "System.Text", "StringBuilder", "AppendFormat",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Format, typeof(string)),
                AddArg(ArgFlags.Params)
                );

            /////////////////////////////////////////////////

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Aggregate");

            // The String block mixes instance string methods with LINQ extension method names such
            // as All, Any and Select, all listed under class String. Entries without AddArg calls
            // store an empty argument array.
            Add(MethodFlags.UseReturn,
                "System", "String", "All",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Any");

            Add(MethodFlags.UseReturn,
                "System", "String", "AsEnumerable");

            Add(MethodFlags.UseReturn,
                "System", "String", "AsParallel");

            Add(MethodFlags.UseReturn,
                "System", "String", "AsQueryable");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Average");

            Add(MethodFlags.UseReturn,
                "System", "String", "Cast");

            Add(MethodFlags.UseReturn,
                "System", "String", "Clone");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Compare");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "CompareOrdinal");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "CompareTo");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Concat");

            Add(MethodFlags.UseReturn,
                "System", "String", "Contains",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "String", "Copy",
                AddArg(ArgFlags.Skip));

            // CopyTo is the only String entry passed MethodFlags.None, so it has no return
            // annotation. It lists four Skip arguments, one per parameter.
            Add(MethodFlags.None,
                "System", "String", "CopyTo",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Count");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "DefaultIfEmpty");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Distinct");

            Add(MethodFlags.UseReturn,
                "System", "String", "ElementAt",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "String", "ElementAtOrDefault",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "EndsWith");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Equals");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Except");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "First");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "FirstOrDefault");

            // The two String.Format entries mirror the two AppendFormat ones: the first starts
            // with the format string, the second has one leading Skip argument. Neither passes
            // UseReturn, so neither gets a return annotation, and IsReentrant adds
            // IsImmutableState to both.
            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "System", "String", "Format",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "System", "String", "Format",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Format, typeof(string)),
                AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.UseReturn,
                "System", "String", "GetEnumerator");

            Add(MethodFlags.UseReturn,
                "System", "String", "GetHashCode");

            Add(MethodFlags.UseReturn,
                "System", "String", "GetType");

            Add(MethodFlags.UseReturn,
                "System", "String", "GetTypeCode");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "GroupBy");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "GroupJoin");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "IndexOf");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "IndexOfAny");

            Add(MethodFlags.UseReturn,
                "System", "String", "Insert",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "String", "Intern",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Intersect");

            Add(MethodFlags.UseReturn,
                "System", "String", "IsInterned",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "IsNormalized");

            // IsNullOrEmpty and IsNullOrWhiteSpace combine UseReturn with IsReentrant. They get
            // both a flags-only return annotation and the implied IsImmutableState.
            Add(MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "String", "IsNullOrEmpty",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn | MethodFlags.IsReentrant,
                "System", "String", "IsNullOrWhiteSpace",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Join");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Last");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "LastIndexOf");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "LastIndexOfAny");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "LastOrDefault");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "LongCount");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Max");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Min");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Normalize");

            Add(MethodFlags.UseReturn,
                "System", "String", "OfType");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "OrderBy");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "OrderByDescending");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "PadLeft");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "PadRight");

            // Both arguments keep the default group -1.
            Add(MethodFlags.UseReturn,
                "System", "String", "ReferenceEquals",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Remove");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Replace");

            Add(MethodFlags.UseReturn,
                "System", "String", "Reverse");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Select");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "SelectMany");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "SequenceEqual");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Single");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "SingleOrDefault");

            // Skip here is the method name, and its one argument is tagged with ArgFlags.Skip; the
            // two uses of the word are unrelated.
            Add(MethodFlags.UseReturn,
                "System", "String", "Skip",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "SkipWhile");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Split");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "StartsWith");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Substring");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Sum");

            Add(MethodFlags.UseReturn,
                "System", "String", "Take",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "TakeWhile");

            Add(MethodFlags.UseReturn,
                "System", "String", "ToArray");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "ToCharArray");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "ToDictionary");

            Add(MethodFlags.UseReturn,
                "System", "String", "ToList");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "ToLookup");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "ToLower");

            Add(MethodFlags.UseReturn,
                "System", "String", "ToLowerInvariant");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "ToString");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "ToUpper");

            Add(MethodFlags.UseReturn,
                "System", "String", "ToUpperInvariant");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Trim");

            Add(MethodFlags.UseReturn,
                "System", "String", "TrimEnd",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System", "String", "TrimStart",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Union");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System", "String", "Where");

            // Zip closes the String block with UseReturn and two Skip arguments.
            Add(MethodFlags.UseReturn,
                "System", "String", "Zip",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));
            /////////////////////////////////////////////////
            
            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant, 
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "AreEqual",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip),
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            // The three AreEqual entries cover overloads with two, three and four leading Skip
            // arguments before the message format. The Format argument therefore sits in the
            // third, fourth and fifth position respectively.
            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "AreEqual",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip),
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "AreEqual",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip),
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            // AreNotEqual repeats the same three shapes as AreEqual.
            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "AreNotEqual",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip),
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "AreNotEqual",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip),
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "AreNotEqual",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip),
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "AreNotSame",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip),
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "AreSame",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip),
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "IsInstanceOfType",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip),
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "IsNotInstanceOfType",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip),
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            // The single-condition asserts IsFalse, IsNotNull, IsNull and IsTrue take one Skip
            // argument before the format string.
            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "IsFalse",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "IsNotNull",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "IsNull",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "IsTrue",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            // Fail and Inconclusive take the format string as their first argument, with no Skip
            // argument before it.
            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "Fail",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            Add(MethodFlags.IsFormat | MethodFlags.IsReentrant,
                "Microsoft.VisualStudio.TestTools.UnitTesting", "Assert", "Inconclusive",
                AddArg(ArgFlags.Format, typeof(string)), AddArg(ArgFlags.Params)
                );

            /////////////////////////////////////////////////

            Add(MethodFlags.None,
                "System.Collections.Generic", "List", "Add",
                AddArg(ArgFlags.Skip));

            // In the List block, mutating methods such as Add, AddRange, Clear, Insert and the
            // Remove* methods use MethodFlags.None and get no return annotation. Queries such as
            // Contains, Find and GetRange use UseReturn.
            Add(MethodFlags.None,
                "System.Collections.Generic", "List", "AddRange",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "AsReadOnly");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "BinarySearch");

            Add(MethodFlags.None,
                "System.Collections.Generic", "List", "Clear");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "Contains",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "ConvertAll",
                AddArg(ArgFlags.Skip));

            // CopyTo is ArgIndifferent without UseReturn, so it lists no arguments and stores no
            // return annotation; Sort below has the same flags.
            Add(MethodFlags.ArgIndifferent,
                "System.Collections.Generic", "List", "CopyTo");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "Exists",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "Find",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "FindAll",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "FindIndex");

            // FindLast has UseReturn but lists no arguments, while Find and FindAll above list one
            // Skip argument.
            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "FindLast");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "FindLastIndex");

            Add(MethodFlags.None,
                "System.Collections.Generic", "List", "ForEach",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "GetEnumerator");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "GetRange",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "IndexOf");

            // Insert and InsertRange list two Skip arguments each, for the index and the item or
            // items.
            Add(MethodFlags.None,
                "System.Collections.Generic", "List", "Insert",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.None,
                "System.Collections.Generic", "List", "InsertRange",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "LastIndexOf");

            Add(MethodFlags.None,
                "System.Collections.Generic", "List", "Remove",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.None,
                "System.Collections.Generic", "List", "RemoveAll",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.None,
                "System.Collections.Generic", "List", "RemoveAt",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.None,
                "System.Collections.Generic", "List", "RemoveRange",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent,
                "System.Collections.Generic", "List", "Sort");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "ToArray");

            Add(MethodFlags.None,
                "System.Collections.Generic", "List", "TrimExcess");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "List", "TrueForAll",
                AddArg(ArgFlags.Skip));

            // Enumerator.MoveNext is the only entry passed IsNotImmutableState.
            // AddMethodAnnotation adds IsNotReentrant to it, and without UseReturn it gets no
            // return annotation.
            Add(MethodFlags.IsNotImmutableState,
                "System.Collections.Generic", "Enumerator", "MoveNext");

            /////////////////////////////////////////////////

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "Add",
                AddArg(ArgFlags.Skip));

            // ImmutableArray methods that build and return a new array, such as Add, Insert,
            // Remove and SetItem, are registered with UseReturn, while the List entries of the
            // same names use MethodFlags.None.
            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "AddRange",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "As");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "CastArray");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "Clear");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "Contains",
                AddArg(ArgFlags.Skip));

            // CopyTo is the one ImmutableArray entry without UseReturn.
            Add(MethodFlags.ArgIndifferent,
                "System.Collections.Immutable", "ImmutableArray", "CopyTo");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "Equals");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "GetEnumerator");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "GetHashCode");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "GetType");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "IndexOf");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "Insert",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "InsertRange",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "LastIndexOf");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "OfType");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "Remove");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "RemoveAll",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "RemoveAt",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "RemoveRange");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "Replace");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "SetItem",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "Sort");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "ImmutableArray", "ToBuilder");

            // The Builder entries follow the List pattern. In-place changers such as Add, Clear,
            // Insert, Remove and Reverse use MethodFlags.None; ToImmutable, ToArray and
            // MoveToImmutable use UseReturn. The class name is stored as the bare string
            // "Builder".
            Add(MethodFlags.None,
                "System.Collections.Immutable", "Builder", "Add",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent,
                "System.Collections.Immutable", "Builder", "AddRange");

            Add(MethodFlags.None,
                "System.Collections.Immutable", "Builder", "Clear");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "Builder", "Contains",
                AddArg(ArgFlags.Skip));

            // This CopyTo lists two Skip arguments with MethodFlags.None, while the ImmutableArray
            // CopyTo above is ArgIndifferent with no arguments.
            Add(MethodFlags.None,
                "System.Collections.Immutable", "Builder", "CopyTo",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "Builder", "GetEnumerator");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Immutable", "Builder", "IndexOf");

            Add(MethodFlags.None,
                "System.Collections.Immutable", "Builder", "Insert",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Immutable", "Builder", "LastIndexOf");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "Builder", "MoveToImmutable");

            Add(MethodFlags.None,
                "System.Collections.Immutable", "Builder", "Remove",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.None,
                "System.Collections.Immutable", "Builder", "RemoveAt",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.None,
                "System.Collections.Immutable", "Builder", "Reverse");

            Add(MethodFlags.ArgIndifferent,
                "System.Collections.Immutable", "Builder", "Sort");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "Builder", "ToArray");

            Add(MethodFlags.UseReturn,
                "System.Collections.Immutable", "Builder", "ToImmutable");

            /////////////////////////////////////////////////

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Aggregate");

            // All carries ArgIndifferent together with one Skip argument, and both are stored as
            // given.
            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "All",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Any");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "AsEnumerable");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Average");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Cast");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Concat",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Contains");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Count");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "DefaultIfEmpty");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Distinct");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "ElementAt",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "ElementAtOrDefault",
                AddArg(ArgFlags.Skip));

            // Empty, like Range and Repeat below, is registered under IEnumerable with UseReturn.
            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Empty");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Equals");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Except");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "First");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "FirstOrDefault");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "GetHashCode");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "GetType");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "GroupBy");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "GroupJoin");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Intersect");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Join");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Last");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "LastOrDefault");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "LongCount");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Max");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Min");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "OfType");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "OrderBy");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "OrderByDescending");

            // Range and Repeat list two Skip arguments each.
            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Range",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "ReferenceEquals",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Repeat",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Reverse");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Select");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "SelectMany");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "SequenceEqual");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Single");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "SingleOrDefault");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Skip",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "SkipWhile");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Sum");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Take",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "TakeWhile");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "ThenBy");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "ThenByDescending");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "ToArray");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "ToDictionary");

            Add(MethodFlags.None,
                "System.Collections.Generic", "IEnumerable", "ToList");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "ToLookup");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "ToString");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Union");

            Add(MethodFlags.ArgIndifferent | MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Where");

            Add(MethodFlags.UseReturn,
                "System.Collections.Generic", "IEnumerable", "Zip",
                AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            // The five entries from here are marked ControlNotReturned, each with a single Skip
            // argument and no return annotation. They cover Environment and the Windows Forms and
            // WPF Application classes.
            Add(MethodFlags.ControlNotReturned,
                "System", "Environment", "Exit",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ControlNotReturned,
                "System", "Environment", "FailFast",
                AddArg(ArgFlags.Skip));

            // The Windows Forms Exit and ExitThread are registered under namespace
            // System.Windows.Forms, while the Shutdown entry below uses System.Windows.
            Add(MethodFlags.ControlNotReturned,
                "System.Windows.Forms", "Application", "Exit",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ControlNotReturned,
                "System.Windows.Forms", "Application", "ExitThread",
                AddArg(ArgFlags.Skip));

            Add(MethodFlags.ControlNotReturned,
                "System.Windows", "Application", "Shutdown",
                AddArg(ArgFlags.Skip));

            /////////////////////////////////////////////////

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "AppendAllLines",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            // In the File block, void methods pass an explicit AddReturn(ReturnFlags.IsVoid)
            // through the second Add overload, with MethodFlags.None. Methods that return a value
            // use UseReturn and get a flags-only annotation with ReturnFlags.None. In every File
            // entry the first argument is tagged FilePath.
            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "AppendAllLines",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            // Two AppendAllText entries: path plus contents, and path plus contents plus one more
            // Skip parameter.
            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "AppendAllText",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "AppendAllText",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            // AppendText returns a writer, so it takes the UseReturn path and gets a
            // ReturnFlags.None annotation rather than IsVoid.
            Add(MethodFlags.UseReturn,
                "System.IO", "File", "AppendText",
                AddArg(ArgFlags.FilePath));

            // Copy tags both source and destination as FilePath; the three-argument form adds a
            // Skip for its third parameter.
            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "Copy",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.FilePath));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "Copy",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            // The four Create entries cover one to four parameters; only the first is FilePath and
            // the rest are Skip.
            Add(MethodFlags.UseReturn,
                "System.IO", "File", "Create",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "Create",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "Create",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "Create",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            // CreateText takes one FilePath and uses UseReturn, like AppendText.
            Add(MethodFlags.UseReturn,
                "System.IO", "File", "CreateText",
                AddArg(ArgFlags.FilePath));

            // Decrypt, Delete and Encrypt take only the path and are registered as void.
            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "Decrypt",
                AddArg(ArgFlags.FilePath));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "Delete",
                AddArg(ArgFlags.FilePath));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "Encrypt",
                AddArg(ArgFlags.FilePath));

            // Exists and the Get* queries below take a FilePath and use UseReturn.
            // GetAccessControl has a second form with an extra Skip argument.
            Add(MethodFlags.UseReturn,
                "System.IO", "File", "Exists",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "GetAccessControl",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "GetAccessControl",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "GetAttributes",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "GetCreationTime",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "GetCreationTimeUtc",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "GetLastAccessTime",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "GetLastAccessTimeUtc",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "GetLastWriteTime",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "GetLastWriteTimeUtc",
                AddArg(ArgFlags.FilePath));

            // Move tags both paths as FilePath.
            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "Move",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.FilePath));

            // The three Open entries each take FilePath first, followed by one to three Skip
            // arguments.
            Add(MethodFlags.UseReturn,
                "System.IO", "File", "Open",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "Open",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "Open",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "OpenRead",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "OpenText",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "OpenWrite",
                AddArg(ArgFlags.FilePath));

            // The read methods take the path as FilePath, optionally followed by one Skip
            // argument, and all use UseReturn.
            Add(MethodFlags.UseReturn,
                "System.IO", "File", "ReadAllBytes",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "ReadAllLines",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "ReadAllLines",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "ReadAllText",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "ReadAllText",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "ReadLines",
                AddArg(ArgFlags.FilePath));

            Add(MethodFlags.UseReturn,
                "System.IO", "File", "ReadLines",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            // Replace tags all three paths as FilePath; the four-argument form adds a trailing
            // Skip.
            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "Replace",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.FilePath), AddArg(ArgFlags.FilePath));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "Replace",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.FilePath), AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            // The Set* methods from here take a FilePath and then one Skip value, and are
            // registered as void.
            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "SetAccessControl",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "SetAttributes",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "SetCreationTime",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "SetCreationTimeUtc",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "SetLastAccessTime",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "SetLastAccessTimeUtc",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "SetLastWriteTime",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "SetLastWriteTimeUtc",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            // The Write* methods are void and tag the target path as FilePath, with the content as
            // Skip; the three-argument forms add a second Skip.
            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "WriteAllBytes",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "WriteAllLines",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "WriteAllLines",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));

            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "WriteAllText",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip));

            // Last entry of the table; the list is complete once Initialize returns after this
            // call.
            Add(AddReturn(ReturnFlags.IsVoid),
                MethodFlags.None,
                "System.IO", "File", "WriteAllText",
                AddArg(ArgFlags.FilePath), AddArg(ArgFlags.Skip), AddArg(ArgFlags.Skip));
        }

        #endregion
    }
}
