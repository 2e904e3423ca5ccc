/*
 * Hosts a web browser in a document tab that mirrors the page title and reports navigations the
 * user starts. Setting URL marks the navigation as programmatic, so the next Navigated event only
 * updates the title. Any other navigation raises UserChangedUrl with the old and new address and
 * then records the new one. A static helper fetches a site's favicon.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Net;

namespace BelraVex.ObmeRix.Standalone
{
    public class BrowserPage : DocumentBase
    {
        CustomWebBrowser browser;
        Uri url;
        /// <summary>
        /// Set by the URL setter and consumed by the next Navigated event, which then skips the
        /// UserChangedUrl notification.
        /// </summary>
        bool manualURL = false;

        public delegate void UserChangedUrlHandler(object sender, ValueChangedEventArgs<Uri> e);
        public event UserChangedUrlHandler UserChangedUrl;

        public Uri URL
        {
            get { return url; }
            set { url = value; manualURL = true; browser.Navigate(url); }
        }

        public BrowserPage() : base()
        {
            this.Text = "Loading...";
            Icon = ImageHelper.MakeIcon(ResourcesIndependent.text_html);
            browser = new CustomWebBrowser();
            browser.Dock = DockStyle.Fill;
            browser.Navigated += browser_Navigated;
            Controls.Add(browser);
        }

        void browser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            Text = browser.DocumentTitle;
            if (string.IsNullOrWhiteSpace(Text))
                Text = ResourcesIndependent.DefaultWebTitle;
            // A programmatic navigation returns before url is reassigned, keeping the value the
            // setter stored.
            if (manualURL == true)
            {
                manualURL = false;
                return;
            }
            else
            {
                if (UserChangedUrl != null)
                    UserChangedUrl(this, new ValueChangedEventArgs<Uri>(url, e.Url));
            }
            url = e.Url;
        }

        public static System.Drawing.Image favicon(Uri url)
        {
            // Always asks the host root over plain HTTP, whatever the page's scheme or port; any
            // failure, including a response that is not an image, falls back to the generic HTML
            // icon.
            string faviconUrl = "http://" + url.Host + "/favicon.ico";
            try
            {
                System.Net.WebRequest webRequest = System.Net.WebRequest.Create(faviconUrl);
                using (System.Net.WebResponse webResponse = webRequest.GetResponse())
                using (System.IO.Stream stream = webResponse.GetResponseStream())
                {
                    System.IO.MemoryStream memory = new System.IO.MemoryStream();
                    stream.CopyTo(memory);
                    return System.Drawing.Image.FromStream(memory);
                }
            }
            catch (Exception)
            {
                return ResourcesIndependent.text_html;
            }
        }
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            ToolTipText = Text;
        }

        private readonly Object _locker = new Object();
        private bool disposed = false;
        protected override void Dispose(bool disposing)
        {
            // The lock and flag make repeated Dispose calls return early, so the browser is
            // disposed only once.
            lock (_locker)
            {
                if (disposed)
                {
                    return;
                }

                if (disposing)
                {
                    browser.Dispose();
                }

                base.Dispose(disposing);
                disposed = true;
            }
        }
    }
}
