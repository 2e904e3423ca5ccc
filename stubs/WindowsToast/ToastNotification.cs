// Stand-in for Windows.UI.Notifications.ToastNotification (Windows Runtime): a toast's content and expiry.
using System;
using Windows.Data.Xml.Dom;

namespace Windows.UI.Notifications
{
    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content)
        {
            Content = content;
        }

        public XmlDocument Content { get; private set; }

        public DateTimeOffset? ExpirationTime { get; set; }

        // Raised on Windows when the user clicks the toast; without the action center nothing clicks it.
        public event Windows.Foundation.TypedEventHandler<ToastNotification, object> Activated;
    }
}
