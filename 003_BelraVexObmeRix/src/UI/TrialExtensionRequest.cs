/*
 * A dialog that gives trial users more clicks or sends them to the order page, depending on the
 * shared DynamicErrorListControl.Instance.TrialExtensionReceived flag. When it is shown, it may
 * post a one-time marker to the server, then sets itself up in one of two modes that
 * Button_Submit_Click reads again from the same flag. In submit mode the name and e-mail are
 * checked, URL-encoded and sent through PostWebRequest, and only a successful post leads to
 * ApplyAdditionalTrialClicks and closing. PostWebRequest handles proxy authentication itself by
 * asking for credentials and retrying, and it shows its own error messages.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using BelraVex.ObmeRix.CommonTypes;
using System.Net.Sockets;
using System.IO;
using System.Security;
using ProcessingEngine = BelraVex.ObmeRix.ProcessingEngine;
using System.Diagnostics;
using System.Windows.Forms.VisualStyles;
using System.Threading;
using System.Drawing;
using BelraVex.ObmeRix.UI.DynamicErrorList;

namespace BelraVex.ObmeRix.UI
{
    public partial class TrialExtensionRequest : Form
    {
        public TrialExtensionRequest()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The URL is passed to a hidden cmd "start", which hands it to the shell's registered
        /// handler, so the default browser opens with no console window; Button_Submit_Click runs
        /// this on its own thread.
        /// </summary>
        private void OpenOrederPage()
        {
            ProcessStartInfo processStartInfo
                = new ProcessStartInfo("cmd.exe")
                {
                    Arguments = "/c start http://www.vendor.example/en/order/",
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true
                };
            System.Diagnostics.Process.Start(processStartInfo);
        }

        private void MailToCommand()
        {
            try
            {
                string subject = "I wish to extend my trial for EVBENOR-Studio analyzer. ";
                string bodyText = string.Format("Name: {0}, corporate e-mail: {1}, company: {3}, reasons to extend the trial: {2}"
                                                , string.Empty, string.Empty, string.Empty,
                                                string.Empty);
                string command = String.Format("mailto:support@vendor.example?subject=Trial Extension&Body={0}", subject + bodyText);
                System.Diagnostics.Process.Start(command);
            }
            catch(Win32Exception)
            {
                // Process.Start throws Win32Exception when no application is registered for the
                // mailto scheme; any other failure shows the exception's own message.
                Utility.InformationMessage(Resources.NoDefaultMailClient);
            }
            catch(Exception ex)
            {
                Utility.InformationMessage(ex.Message);
            }
        }
        private void button_close_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void TrialExtensionRequest_Shown(object sender, EventArgs e)
        {
            try
            {
                // GetValue returns the default 0 when the value is absent under the key, so the
                // marker is posted on each show until the flag reads 1.
                if (((int?)Registry.GetValue(EnvironmentUtils.GetUserLevelRegistryPath(), "TrialPreShow", 0)).Value != 1)
                {
                    // The marker fields are fixed letters only, so they need no escaping before
                    // the ASCII encoding in PostWebRequest.
                    string post_data = "name=TrialPreShown" + "&e-mail=TrialPreShown" + "&company=TrialPreShown";

                    PostWebRequest(post_data);
                    // The flag is written whatever PostWebRequest returned, so a failed marker
                    // post is not repeated on later shows.
                    Registry.SetValue(EnvironmentUtils.GetUserLevelRegistryPath(), "TrialPreShow", 1);
                }
                // Disabling the group box also disables the text boxes inside it, and the submit
                // button becomes the order-page action; Button_Submit_Click checks this same flag
                // to pick the matching branch.
                if (DynamicErrorListControl.Instance.TrialExtensionReceived)
                {
                    groupBox3.Text = "Trial Extension was already recieved";
                    groupBox3.Enabled = false;
                    Button_Submit.Text = "Open order page";
                    Button_Submit.Image = Resources.evbenor_red;
                }
                else
                {
                    // Puts back the designer's values so submit mode always starts from the same
                    // control state.
                    groupBox3.Text = String.Empty;
                    groupBox3.Enabled = true;
                    Button_Submit.Text = "Get additional clicks";
                    Button_Submit.Image = Resources.renew;
                }

                // Failures here are swallowed on purpose, so a missing or unreadable icon only
                // leaves the close button without an image and does not reach the outer error
                // handler.
                try
                {
                    string iconFullPath = ProcessingEngine.PluginInstance.GetTrialExtensionReturnIconExePath();
                    if (!string.IsNullOrEmpty(iconFullPath) && System.IO.File.Exists(iconFullPath))
                    {
                        // ExtractAssociatedIcon reads the icon tied to the file, and ToBitmap
                        // converts it because Button.Image needs an Image, not an Icon.
                        button_close.Image = Icon.ExtractAssociatedIcon(iconFullPath).ToBitmap();
                    }
                }
                catch(Exception)
                {
                }
                
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// Checks only that both fields are non-empty and that the e-mail contains '@'; for example
        /// "a@" and a name of spaces both pass. The message is owned by this window's handle.
        /// </summary>
        private bool CheckFillCorrectness()
        {
            if (String.IsNullOrEmpty(textBox_name.Text) 
                 || String.IsNullOrEmpty(textBox_email.Text) 
                 || !textBox_email.Text.Contains("@"))
            {
                Utility.InformationMessage(Resources.TrialFieldsUnfilled, this.Handle);
                return false;
            }
            return true;
        }

        private string GetPostData()
        {
            // Each user value is escaped so that '&' or '=' in the input cannot split a field,
            // e.g. "A&B" becomes "A%26B"; the result is pure ASCII, so the ASCII encoding in
            // PostWebRequest loses nothing.
            return "name=" + Uri.EscapeDataString(textBox_name.Text) + "&e-mail=" + Uri.EscapeDataString(textBox_email.Text) + "&company=" + "CompanyPlaceholder";
        }
        /// <summary>
        /// Returns true only when a response arrives with status OK. A 407 from GetResponse leads
        /// to a credentials prompt and another pass of the loop. Any other failure shows a message
        /// and returns false.
        /// </summary>
        private bool PostWebRequest(string post_data)
        {
            try
            {
                const string ServerAddress = "http://www.vendor.example/trial_info/";
                // These outlive each pass of the loop, which ends only through break after a
                // response or through a return.
                bool IsProxyEnabled = false;
                NetworkCredential Credentials = new NetworkCredential();
                string responseStatus = string.Empty;
                while (true)
                {
                    // A new request is built on every pass because an HttpWebRequest cannot be
                    // sent again once it has been used.
                    HttpWebRequest webRequest =
                        (HttpWebRequest) WebRequest.Create(ServerAddress);

                    if (IsProxyEnabled)
                    {
                        IWebProxy webProxy = WebRequest.GetSystemWebProxy();
                        // Credentials is the same object that is filled in at the prompt below, so
                        // every retry goes through the proxy with the latest name and password.
                        webProxy.Credentials = Credentials;
                        webRequest.Proxy = webProxy;						
                    }
					
					// Each attempt uses its own connection, which closes after the response.
					webRequest.KeepAlive = false;
                    webRequest.ProtocolVersion = HttpVersion.Version11;
                    webRequest.Method = "POST";
                    // Create POST data and convert it to a byte array.
                    byte[] byteArray = Encoding.ASCII.GetBytes(post_data);
                    // Set the ContentType property of the WebRequest.
                    webRequest.ContentType = "application/x-www-form-urlencoded";
                    // Set the ContentLength property of the WebRequest.
                    webRequest.ContentLength = byteArray.Length;
                    // 30000 ms is 30 seconds and covers both GetRequestStream and GetResponse.
                    webRequest.Timeout = 30000;
                    // Get the request stream.
                    Stream dataStream = webRequest.GetRequestStream();
                    // Write the data to the request stream.
                    dataStream.Write(byteArray, 0, byteArray.Length);
                    // Close the Stream object.
                    dataStream.Close();
                    string responseFromServer = string.Empty;
                    // Cleared on every pass so that only the status of the response that ends the
                    // loop is checked below.
                    responseStatus = string.Empty;
                    try
                    {

                        // Get the response.
                        HttpWebResponse response = (HttpWebResponse) webRequest.GetResponse();
                        // Get the stream containing content returned by the server.
                        dataStream = response.GetResponseStream();
                        // Open the stream using a StreamReader for easy access.
                        StreamReader reader = new StreamReader(dataStream);
                        // Read the content.
                        responseFromServer = reader.ReadToEnd();

                        // GetResponse throws WebException for error codes, so this line mostly
                        // sees success codes; the enum name is stored, so 200 gives "OK" and 201
                        // gives "Created", and "Created" makes the method return false.
                        responseStatus = response.StatusCode.ToString();
                        break;
                    }
                    catch (WebException web_ex)
                    {        
                        if (web_ex.Status.ToString() != null)
                        {
                            if (web_ex.Message.Contains("(407)")) // Most efficient way because locale-independent
                            {
                                // The Yes/No question appears only on the first 407; after wrong
                                // credentials, a later 407 goes straight back to the password
                                // prompt.
                                if (IsProxyEnabled == false)
                                {
                                    if (Utility.InformationMessageYesNo(Resources.ProxyDetected, this.Handle) == DialogResult.No)
                                    {
                                        return false;
                                    }
                                }
                                IsProxyEnabled = true; // We start to use credentials
                                AuthPrompt login = null;
                                IWebProxy webProxy = WebRequest.GetSystemWebProxy();
                                // Starts as the server address and is replaced by whatever address
                                // GetProxy reports for it, and that address is then passed to
                                // AuthPrompt.
                                Uri proxyUri = new Uri(ServerAddress); // Uri object is required to initialize AuthPrompt form.
                                if (webProxy != null)
                                {
                                    Uri webProxyUri = webProxy.GetProxy(proxyUri);
                                    if (webProxyUri != null)
                                    {
                                        proxyUri = webProxyUri; // GetProxy returns Uri of proxy server.
                                    }
                                }
                                login = new AuthPrompt(proxyUri.AbsoluteUri);

                                this.Enabled = false; // When first appear, login dialog can hide behind a main window.
                                Boolean result = login.PromptForPassword();
                                this.BringToFront(); // To force focus on main window.
                                this.Enabled = true;
                                this.BringToFront();
                                if (result)
                                {
                                    // The shared Credentials object is updated, and continue
                                    // retries with a new request through the system proxy.
                                    Credentials.UserName = login.User;
                                    Credentials.Password = login.UnsecurePassword;
                                    continue;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                // Covers every other WebException from GetResponse, such as a
                                // timeout or an HTTP error other than 407; the full exception text
                                // goes into the message, and the method returns false below.
                                Utility.InformationMessage(
                                    string.Format(Resources.ConnectivityIssues, web_ex.ToString()), this.Handle);
                            }
                        }
                        else
                        {
                            Utility.InformationMessage(
                                string.Format(Resources.ConnectivityIssues, "Unknown"), this.Handle);
                        }
                        return false;
                        
                    }
                }
                bool IsResultOk = false;
                // StatusCode.ToString() gives the enum name, so the name is compared without
                // regard to case.
                if (responseStatus.Equals("OK", StringComparison.InvariantCultureIgnoreCase))
                {
                    IsResultOk = true;
                }
                return IsResultOk;
            }
            catch (SocketException)
            {
                Utility.InformationMessage(Resources.ConnectivityIssues);
                return false;
            }
            catch (WebException web_ex)
            {
                if (web_ex.Status.ToString() != null)
                {
                    Utility.InformationMessage(
                        string.Format(Resources.ConnectivityIssues, web_ex.Status.ToString()), this.Handle);
                }
                else
                {
                    Utility.InformationMessage(
                        string.Format(Resources.ConnectivityIssues, "Unknown"), this.Handle);
                }
                return false;
            }
        }

        /// <summary>
        /// In submit mode it checks the fields, posts them, adds the clicks and closes. On a failed
        /// check or post it returns without closing, so the user can edit the fields and retry. In
        /// order mode it opens the order page and closes.
        /// </summary>
        private void Button_Submit_Click(object sender, EventArgs e)
        {
            try
            {
                using (new WaitCursor())
                {
                    if (!DynamicErrorListControl.Instance.TrialExtensionReceived)
                    {
                        if (DynamicErrorListControl.Instance.TrialExtensionReceived == false)
                        {
                            if (CheckFillCorrectness() == false)
                                return;
                            string postData = GetPostData();
                            if (PostWebRequest(postData) == false)
                                return;
                        }
                        else
                        {
                            return;
                        }

                        // Reached only after CheckFillCorrectness and PostWebRequest have both
                        // returned true.
                        DynamicErrorListControl.Instance.ApplyAdditionalTrialClicks();
                    }
                    else
                    {
                        // Disabled so that a second click cannot start another launch while this
                        // one runs.
                        this.Button_Submit.Enabled = false;
                        Thread OderPagerThread
                            = new Thread(new ThreadStart(OpenOrederPage))
                            {
                                Name = "EVBENOR-Studio order page dialog"
                            };
                        OderPagerThread.Start();
                        // Join blocks the UI thread only until Process.Start returns, which
                        // happens once cmd has been started, not when the browser opens.
                        OderPagerThread.Join();
                    }
                    Close();
                }
            }
            catch (Exception ex)
            {
                Utility.ProcessInternalError(ex);
            }
        }

        /// <summary>
        /// The designer sets KeyPreview, so Escape reaches the form even while a text box has
        /// focus.
        /// </summary>
        private void TrialExtensionRequest_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                Close();
        }
    }
}
