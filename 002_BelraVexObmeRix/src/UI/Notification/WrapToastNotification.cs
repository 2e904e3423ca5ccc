/*
 * Shows a Windows toast for Notify, filling a stock image-and-text template with a caption, a
 * message and a logo from the module directory. Activating the toast calls back into the owning
 * Notify, which raises its Click event, so toasts and tray clicks reach the same subscribers.
 */
using System;
using BelraVex.ObmeRix.CommonTypes;

using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace BelraVex.ObmeRix.UI.Notification
{
    /// <summary>
    /// Shows toast messages.
    /// Available for Windows 8 (version 6.2) or higher.
    /// </summary>
    public class WrapToastNotification
    {
        private Notify ParentNotify { get; set; }

        public WrapToastNotification(Notify parentNotify)
        {
            this.ParentNotify = parentNotify;
        }

        public void ShowToastNotification(string caption, string message, int timeout)
        {
            // The ToastImageAndText02 template has two text elements and one image element, which
            // the fixed indexes below rely on.
            XmlDocument toastXml = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastImageAndText02);

            // Index 0 receives the caption and index 1 the message body.
            XmlNodeList toastTextElements = toastXml.GetElementsByTagName("text");
            (toastTextElements[0]).InnerText = caption;
            (toastTextElements[1]).InnerText = message;

            string ModuleDir = EnvironmentUtils.GetModuleDirectory();
            // The logo is expected as logo.png beside the module; only the path is set here, and
            // the file's existence is not checked.
            string imagePath = ModuleDir + @"\logo.png";

            XmlNodeList toastImageAttributes = toastXml.GetElementsByTagName("image");
            ((XmlElement)toastImageAttributes[0]).SetAttribute("src", imagePath);

            ToastNotification toast = new ToastNotification(toastXml);
            toast.Activated += Toast_Activated;
            // Expiry is set one hour after the current UTC time.
            toast.ExpirationTime = DateTime.UtcNow.AddHours(1);
            ToastNotificationManager.CreateToastNotifier("EVBENOR-Studio").Show(toast);
        }

        void Toast_Activated(ToastNotification sender, object args)
        {
            ParentNotify.OnBalloonClick();
        }
    }
}
