/*
 * Raises AddingNew and ListChanged through the SynchronizationContext that was current when the
 * list was built, using its blocking Send so that bound controls receive them on that context's
 * thread; with no context, the events are raised on the calling thread.
 */
using System.ComponentModel;
using System.Threading;

namespace BelraVex.ObmeRix.Standalone
{
    public class SynchronizedBindingList<T> : BindingList<T>
    {
        /// <summary>
        /// Captured when the list is constructed, so a list meant for UI binding has to be created
        /// on the UI thread.
        /// </summary>
        SynchronizationContext ctx = SynchronizationContext.Current;
        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            if (ctx != null)
            {
                ctx.Send((param) => BaseAddingNew(e), null);
            }
            else
            {
                BaseAddingNew(e);
            }
        }

        void BaseAddingNew(AddingNewEventArgs e)
        {
            base.OnAddingNew(e);
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            if (ctx != null)
            {
                ctx.Send((param) => BaseListChanged(e), null);
            }
            else
            {
                BaseListChanged(e);
            }
        }

        void BaseListChanged(ListChangedEventArgs e)
        {
            base.OnListChanged(e);
        }
    }
}
