// Stand-in for Windows.UI.Notifications.ToastNotificationManager (Windows Runtime): the template XML
// Windows documents for each template, and notifiers per application id.
using Windows.Data.Xml.Dom;

namespace Windows.UI.Notifications
{
    public static class ToastNotificationManager
    {
        public static XmlDocument GetTemplateContent(ToastTemplateType type)
        {
            var document = new XmlDocument();
            document.LoadXml("<toast><visual><binding template=\"" + type +
                "\"><image id=\"1\" src=\"\"/><text id=\"1\"></text><text id=\"2\"></text></binding></visual></toast>");
            return document;
        }

        public static ToastNotifier CreateToastNotifier(string applicationId)
        {
            return new ToastNotifier(applicationId);
        }
    }
}
