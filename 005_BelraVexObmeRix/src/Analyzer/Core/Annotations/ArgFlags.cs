/*
 * Defines bit flags that annotate arguments, methods, properties, property types and return
 * values. Within each enum every member is a separate bit, so members combine with | and are
 * tested with &.
 */
using System;

namespace BelraVex.ObmeRix.Analyzer.Core.Annotations
{
    [Flags]
    public enum ArgFlags
    {
        /// <summary>
        /// ArgFlags has no zero member, so the default value, meaning no flags, has no name.
        /// </summary>
        Skip = 0x1,
        Format = 0x2,
        Params = 0x4,
        NotLookToSubclass = 0x8,
        RefOrOut = 0x10,
        FilePath = 0x20
    }

    [Flags]
    public enum MethodFlags
    {
        None = 0x0,
        ArgIndifferent = 0x1,
        UseReturn = 0x2,
        IsFormat = 0x4,
        NotLookToSubclass = 0x8,
        ControlNotReturned = 0x10,
        /// <summary>
        /// IsReentrant and IsNotReentrant are separate bits, so both or neither may be set; the
        /// same holds for the two immutable-state flags.
        /// </summary>
        IsReentrant = 0x20,
        IsNotReentrant = 0x40,
        IsImmutableState = 0x80,
        IsNotImmutableState = 0x100
    }

    [Flags]
    public enum PropertyFlags
    {
        None = 0x0,
        NotLookToSubclass = 0x1,
        AllowReassignment = 0x2
    }

    [Flags]
    public enum PropertyTypeFlags
    {
        None = 0x0,
        NotLookToSubclass = 0x1
    }

    [Flags]
    public enum ReturnFlags
    {
        None = 0x0,
        IsVoid = 0x1,
        NotLookToSubclass = 0x2
    }

}
