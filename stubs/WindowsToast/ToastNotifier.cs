// Stand-in for Windows.UI.Notifications.ToastNotifier (Windows Runtime). Without the Windows action
// center a shown toast is written, with its application id and texts, to the trace listeners.
using System.Diagnostics;

namespace Windows.UI.Notifications
{
    public sealed class ToastNotifier
    {
        private readonly string _applicationId;

        internal ToastNotifier(string applicationId)
        {
            _applicationId = applicationId;
        }

        public void Show(ToastNotification notification)
        {
            var texts = notification.Content.GetElementsByTagName("text");
            var lines = new string[texts.Length];
            for (int i = 0; i < lines.Length; i++)
                lines[i] = texts[i].InnerText;
            Trace.WriteLine(_applicationId + ": " + string.Join(" - ", lines));
        }
    }
}
