/*
 * Delegate type for the engine's item-removed event, which receives the removed item and its
 * parent as IDispatch objects. The runtime matches it to the COM type by scope and name.
 */
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.VCProjectEngine {
    [TypeIdentifier("E809F780-D1CD-4DF0-BFEC-F37CEE4C381F", "Microsoft.VisualStudio.VCProjectEngine._dispVCProjectEngineEvents_ItemRemovedEventHandler")]
	public delegate void _dispVCProjectEngineEvents_ItemRemovedEventHandler(
		[In, MarshalAs(UnmanagedType.IDispatch)]
		object Item,
		[In, MarshalAs(UnmanagedType.IDispatch)]
		object ItemParent);
}
