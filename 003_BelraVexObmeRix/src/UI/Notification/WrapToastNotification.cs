/*
 * Shows a Windows toast with a caption, a message and a logo image, and passes its activation to
 * the owning Notify, so a toast raises the same Click event as a balloon tip.
 */
using System;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using BelraVex.ObmeRix.CommonTypes;


namespace BelraVex.ObmeRix.UI.Notification
{
    public class WrapToastNotification
    {
        private Notify ParentNotify { get; set; } 

        public WrapToastNotification(Notify parentNotify)
        {
            ParentNotify = parentNotify;
        }

        public void ShowToastNotification(string caption, string message, int timeout)
        {
            // The image-and-text template has one image element and two text elements; the caption
            // fills the first text element and the message the second.
            var toastTemplate = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastImageAndText02);
            var toastTextElements = toastTemplate.GetElementsByTagName("text");
            toastTextElements[0].InnerText = caption;
            toastTextElements[1].InnerText = message;

            var imageElement = (XmlElement)toastTemplate.GetElementsByTagName("image")[0];
            // The logo is read from logo.png in the module directory.
            imageElement.SetAttribute("src", EnvironmentUtils.GetModuleDirectory() + "\\logo.png");

            var toast = new ToastNotification(toastTemplate);
            toast.ExpirationTime = DateTimeOffset.UtcNow.AddHours(1);
            toast.Activated += Toast_Activated;

            // The toast goes through a notifier created under a fixed application id.
            ToastNotificationManager.CreateToastNotifier("EVBENOR-Studio").Show(toast);
        }

        private void Toast_Activated(ToastNotification sender, object args)
        {
            ParentNotify.OnBalloonClick();
        }
    }
}
