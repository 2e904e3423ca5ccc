// Stand-in for Windows.Foundation.TypedEventHandler (Windows Runtime): the handler type of a toast's Activated event.
namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}
