/*
 * Shows a dialog that asks for a name and an e-mail address to extend a trial, and sends them as a
 * form POST to a web endpoint. When the dialog is shown, it first posts a one-time marker guarded
 * by a registry flag. It then sets the submit button to one of two modes, based on the shared
 * DynamicErrorListControl.Instance.TrialExtensionReceived flag. In request mode, submitting checks
 * the fields, builds the form data and posts it, retrying through an authenticated system proxy on
 * HTTP 407, and applies extra trial clicks only after an OK response. In the other mode, the
 * button opens the order page in the shell instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using BelraVex.ObmeRix.UI.DynamicErrorList;
using Utility = BelraVex.ObmeRix.UI.Utility;
using System.IO;
using System.Diagnostics;
using BelraVex.ObmeRix.CommonTypes;
using BelraVex.ObmeRix.UI;

namespace BelraVex.ObmeRix.UI
{
  public class TrialExtensionRequest : System.Windows.Forms.Form
  {
    private System.ComponentModel.IContainer components;
    private Button button_close;
    private Label label_email;
    private Label label_name;
    private TextBox textBox_email;
    private TextBox textBox_name;
    /// <summary>
    /// Holds the explanatory label and both input fields, and is disabled once an extension has
    /// already been received.
    /// </summary>
    private GroupBox groupBox3;
    private Button Button_Submit;
    private Label label_imd;
    
    public TrialExtensionRequest()
    {
      InitializeComponent();
    }

    #region Additional Events and Methods

    #region Message Boxes

    /// <summary>
    /// Runs the URL through a hidden cmd "start" so the shell opens it with the default handler and
    /// no console window appears; Button_Submit_Click calls it on a worker thread.
    /// </summary>
    private void OpenOrederPage()
    {
      System.Diagnostics.Process.Start(new ProcessStartInfo("cmd.exe") { Arguments = "/c start http://www.vendor.example/en/order/", 
      UseShellExecute = false, WindowStyle = ProcessWindowStyle.Hidden, CreateNoWindow = true });
    }

    /// <summary>
    /// Builds a mailto URI with a fixed subject and a body template and hands it to the shell; a
    /// Win32Exception is reported as having no default mail client, and any other exception shows
    /// its message.
    /// </summary>
    private void MailToCommand()
    {      
      try
      {
          string sBody = "I wish to extend my trial for EVBENOR-Studio analyzer. " +
            "Name: " + ", " +
            "corporate e-mail: " + ", " +
            "company: " + ", " +
            "reasons to extend the trial: ";
          
          System.Diagnostics.Process.Start("mailto:support@vendor.example?subject=Trial Extension&Body=" + sBody);
      }
      catch (System.ComponentModel.Win32Exception)
      {
        Utility.InformationMessage(Resources.NoDefaultMailClient);
      }
      catch (System.Exception ex)
      {
        Utility.InformationMessage(ex.Message);
      }
    }
    #endregion
    #endregion
    
    private void button_close_Click(object sender, System.EventArgs e)
    {
      this.Close();
    }

    private void TrialExtensionRequest_Shown(object sender, System.EventArgs e)
    {
      try
      {
        // Registry.GetValue gives the default 0 when the value is missing and null when the key is
        // missing, and "as int?" gives null for a non-integer value, so anything other than
        // exactly 1 triggers the marker post.
        int ? TrialPreShow = Microsoft.Win32.Registry.GetValue(EnvironmentUtils.GetUserLevelRegistryPath(), "TrialPreShow", 0) as int?;
        if (TrialPreShow != 1)
        {
          string vsPluginStat = "name=TrialPreShown&e-mail=TrialPreShown&company=TrialPreShown";
          this.PostWebRequest(vsPluginStat);
          // The flag is written whatever PostWebRequest returned, because its result is ignored
          // here.
          Microsoft.Win32.Registry.SetValue(EnvironmentUtils.GetUserLevelRegistryPath(), "TrialPreShow", 1);
        }

        if (DynamicErrorListControl.Instance.TrialExtensionReceived)
        {
          groupBox3.Text = "Trial Extension was already recieved";
          groupBox3.Enabled = false;
          Button_Submit.Text = "Open order page";
          Button_Submit.Image = (Image)Resources.evbenor_red;
        }
        else
        {
          groupBox3.Text = string.Empty;
          groupBox3.Enabled = true;
          Button_Submit.Text = "Get additional clicks";
          Button_Submit.Image = (Image)Resources.renew;     
        }

        // Icon loading has its own catch so that a failure only leaves the default look and does
        // not reach ProcessInternalError.
        try
        {
          string path = ProcessingEngine.PluginInstance.GetTrialExtensionReturnIconExePath();
          if (!string.IsNullOrEmpty(path) && File.Exists(path))
          {
            button_close.Image = Icon.ExtractAssociatedIcon(path).ToBitmap();
          }
        }
        catch (Exception)
        { }

      }
      catch (Exception ex)
      {
        Utility.ProcessInternalError(ex);
      }

    }

    /// <summary>
    /// Returns false and shows a message when the name is empty, the e-mail is empty, or the e-mail
    /// has no '@'; for example "a@b" passes and "ab" fails.
    /// </summary>
    private bool CheckFillCorrectness()
    {
      if (string.IsNullOrEmpty(textBox_name.Text) || string.IsNullOrEmpty(textBox_email.Text) || !textBox_email.Text.Contains("@"))
      {
        Utility.InformationMessage(Resources.TrialFieldsUnfilled, this.Handle);
        return false;
      }
      return true;
    }

    private string GetPostData()
    {
      string post_data = @"name=" + textBox_name.Text;
      post_data += @"&e-mail=" + textBox_email.Text;
      post_data += @"&company=" + "CompanyPlaceholder";
      return post_data;
    }

    /// <summary>
    /// Returns true only when a response arrives with status OK. Every failure path shows a message
    /// and returns false, except a cancelled proxy prompt or a No answer, which return false
    /// silently.
    /// </summary>
    private bool PostWebRequest(string post_data)
    {
      try
      {
        // False on the first attempt; after the first 407 it switches on the system proxy with
        // stored credentials and skips the yes/no question on later 407s.
        bool repeat = false;
        // A single credential object is reused across iterations and filled from each successful
        // prompt.
        NetworkCredential proxy_credential = new NetworkCredential();
        string responseStatusCode = string.Empty;
        while (true)
        {
          var path = "http://www.vendor.example/trial_info/";
          HttpWebRequest request = (HttpWebRequest)WebRequest.Create(path);

          if (repeat)
          {
            IWebProxy proxy = System.Net.WebRequest.GetSystemWebProxy();
            proxy.Credentials = proxy_credential;
            request.Proxy = proxy;
          }

          request.KeepAlive = false;
          request.ProtocolVersion = HttpVersion.Version11;
          request.Method = "POST";
          byte[] postBytes = System.Text.Encoding.ASCII.GetBytes(post_data);
          request.ContentType = "application/x-www-form-urlencoded";
          // ContentLength must match the byte count written below, which is why it is taken from
          // the ASCII-encoded array rather than from the string.
          request.ContentLength = postBytes.Length;
          request.Timeout = 30000;

          Stream requestStream = request.GetRequestStream();
          

          // Send the data.
          requestStream.Write(postBytes, 0, postBytes.Length);
          requestStream.Close();

          string responseContent = string.Empty;
          responseStatusCode = string.Empty;
          try
          {

            HttpWebResponse response;
            response = (HttpWebResponse)request.GetResponse();

            StreamReader responseStreamReader = new StreamReader(response.GetResponseStream());
            responseContent = responseStreamReader.ReadToEnd();
            responseStatusCode = response.StatusCode.ToString();
            // Leaving the loop happens only here, because HttpWebRequest throws WebException for
            // error status codes instead of returning a response.
            break;
          }
          catch (WebException w)
          {            
            switch (w.Status.ToString())
            {              
              case null:
                {
                  Utility.InformationMessage(string.Format(Resources.ConnectivityIssues, "Unknown"), this.Handle);
                  return false;
                }
              default:
                {
                  // A proxy-authentication failure is recognised by the text "(407)" in the
                  // exception message.
                  if (w.Message.Contains("(407)"))
                  {
                    if (!repeat && Utility.InformationMessageYesNo(Resources.ProxyDetected, this.Handle) == System.Windows.Forms.DialogResult.No)
                    {
                      return false;                      
                    }
                    repeat = true;
                    AuthPrompt authPrompt = null;

                    IWebProxy proxy = System.Net.WebRequest.GetSystemWebProxy();
                    // The prompt names the proxy address when the system proxy routes the endpoint
                    // through one, and otherwise names the endpoint itself.
                    Uri destination = new Uri(path);
                    if (proxy != null)
                    {
                      Uri proxyUri = proxy.GetProxy(destination);
                      if (proxyUri != null)
                      {
                        destination = proxyUri;
                      }
                    }
                    
                    authPrompt = new AuthPrompt(destination.AbsoluteUri);
                    // The form is disabled while the modal prompt is open and brought back to the
                    // front afterwards, so the user cannot click it in the meantime.
                    Enabled = false;
                    bool prompt_result = authPrompt.PromptForPassword();
                    BringToFront();
                    Enabled = true;
                    BringToFront();

                    if (prompt_result)
                    {
                      if (this == null)
                        return false;
                      proxy_credential.UserName = authPrompt.User;
                      proxy_credential.Password = authPrompt.UnsecurePassword;
                      // Retries with the new credentials; the loop continues until it succeeds,
                      // the prompt is cancelled or a non-407 error occurs.
                      continue;
                    }
                    else
                    {
                      return false;
                    }
                  }
                  else
                  {
                    Utility.InformationMessage(string.Format(Resources.ConnectivityIssues, w.ToString()), this.Handle);
                    return false;
                  }
                }
            }
          }
        }

        bool success = false;

        // HttpStatusCode.OK formats as "OK", so 200 succeeds, while any other successful code such
        // as Created gives false.
        if (responseStatusCode.Equals("OK", StringComparison.InvariantCultureIgnoreCase))
          success = true;

        return success;
      }
      catch (System.Net.Sockets.SocketException)
      {
        Utility.InformationMessage(Resources.ConnectivityIssues);
        return false;
      }
      catch (WebException w)
      {
        switch (w.Status.ToString())
        {
          case null:
            {
              Utility.InformationMessage(string.Format(Resources.ConnectivityIssues, "Unknown"), this.Handle);
              break;
            }
          default:
            {
              Utility.InformationMessage(string.Format(Resources.ConnectivityIssues, w.Status.ToString()), this.Handle);
              break;
            }
        }
        return false;
      }
    }

    private void Button_Submit_Click(object sender, EventArgs e)
    {
      try
      {
        using (new WaitCursor())
        {
          // In request mode the form stays open on a validation or post failure so the user can
          // correct the input; trial clicks are applied only after the server answers OK.
          if (!DynamicErrorListControl.Instance.TrialExtensionReceived)
          {
            if (DynamicErrorListControl.Instance.TrialExtensionReceived)
              return;

            if (!this.CheckFillCorrectness())
              return;

            string post_data = this.GetPostData();
            if (!this.PostWebRequest(post_data))
              return;

            DynamicErrorListControl.Instance.ApplyAdditionalTrialClicks();
          }
          else
          {
            Button_Submit.Enabled = false;
            // The thread is joined at once, so the UI thread waits until Process.Start returns;
            // Submit is disabled first to block repeated clicks.
            var thread = new System.Threading.Thread(OpenOrederPage);
            thread.Name = "EVBENOR-Studio order page dialog";
            thread.Start();
            thread.Join();
          }

          // Reached only when the request or order-page path completed without an early return.
          this.Close();
        }
      }
      catch (Exception ex)
      {
        Utility.ProcessInternalError(ex);
      }
    }

    /// <summary>
    /// This handler receives Escape from any focused control because InitializeComponent sets
    /// KeyPreview.
    /// </summary>
    private void TrialExtensionRequest_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
      {
        this.Close();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// The form has no control box, so the close button and Escape are its only ways to close; the
    /// Shown and KeyDown handlers are wired here.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrialExtensionRequest));
      this.button_close = new System.Windows.Forms.Button();
      this.Button_Submit = new System.Windows.Forms.Button();
      this.label_imd = new System.Windows.Forms.Label();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.textBox_name = new System.Windows.Forms.TextBox();
      this.label_name = new System.Windows.Forms.Label();
      this.label_email = new System.Windows.Forms.Label();
      this.textBox_email = new System.Windows.Forms.TextBox();
      this.groupBox3.SuspendLayout();
      this.SuspendLayout();
      // 
      // button_close
      // 
      this.button_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.button_close.AutoEllipsis = true;
      this.button_close.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.button_close.Location = new System.Drawing.Point(291, 243);
      this.button_close.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
      this.button_close.Name = "button_close";
      this.button_close.Size = new System.Drawing.Size(131, 46);
      this.button_close.TabIndex = 2;
      this.button_close.Text = "Return to IDE";
      this.button_close.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.button_close.UseVisualStyleBackColor = true;
      this.button_close.Click += new System.EventHandler(this.button_close_Click);
      // 
      // Button_Submit
      // 
      this.Button_Submit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.Button_Submit.AutoEllipsis = true;
      this.Button_Submit.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.Button_Submit.Image = (System.Drawing.Image)Resources.renew;
      this.Button_Submit.Location = new System.Drawing.Point(148, 243);
      this.Button_Submit.Name = "Button_Submit";
      this.Button_Submit.Size = new System.Drawing.Size(138, 46);
      this.Button_Submit.TabIndex = 15;
      this.Button_Submit.Text = "Get additional clicks";
      this.Button_Submit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.Button_Submit.UseVisualStyleBackColor = true;
      this.Button_Submit.Click += new System.EventHandler(this.Button_Submit_Click);
      // 
      // label_imd
      // 
      this.label_imd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.label_imd.AutoEllipsis = true;
      this.label_imd.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.163636F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.label_imd.Location = new System.Drawing.Point(6, 18);
      this.label_imd.Name = "label_imd";
      this.label_imd.Size = new System.Drawing.Size(404, 70);
      this.label_imd.TabIndex = 16;
      this.label_imd.Text = "All of the navigational clicks for Trial have been spent. By submitting this information you will IMMEDIATLY receive additional navigational clicks for Trial Mode.";
      // 
      // groupBox3
      // 
      this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox3.Controls.Add(this.textBox_name);
      this.groupBox3.Controls.Add(this.label_imd);
      this.groupBox3.Controls.Add(this.label_name);
      this.groupBox3.Controls.Add(this.label_email);
      this.groupBox3.Controls.Add(this.textBox_email);
      this.groupBox3.Location = new System.Drawing.Point(6, 6);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new System.Drawing.Size(416, 221);
      this.groupBox3.TabIndex = 13;
      this.groupBox3.TabStop = false;
      // 
      // textBox_name
      // 
      this.textBox_name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.textBox_name.Location = new System.Drawing.Point(142, 100);
      this.textBox_name.Name = "textBox_name";
      this.textBox_name.Size = new System.Drawing.Size(268, 20);
      this.textBox_name.TabIndex = 9;
      // 
      // label_name
      // 
      this.label_name.AutoEllipsis = true;
      this.label_name.Location = new System.Drawing.Point(6, 103);
      this.label_name.Name = "label_name";
      this.label_name.Size = new System.Drawing.Size(130, 28);
      this.label_name.TabIndex = 0;
      this.label_name.Text = "Name";
      // 
      // label_email
      // 
      this.label_email.AutoEllipsis = true;
      this.label_email.Location = new System.Drawing.Point(6, 140);
      this.label_email.Name = "label_email";
      this.label_email.Size = new System.Drawing.Size(130, 28);
      this.label_email.TabIndex = 1;
      this.label_email.Text = "Corporate E-mail";
      // 
      // textBox_email
      // 
      this.textBox_email.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.textBox_email.Location = new System.Drawing.Point(142, 138);
      this.textBox_email.Name = "textBox_email";
      this.textBox_email.Size = new System.Drawing.Size(268, 20);
      this.textBox_email.TabIndex = 10;
      // 
      // TrialExtensionRequest
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(110F, 110F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.ClientSize = new System.Drawing.Size(428, 304);
      this.ControlBox = false;
      this.Controls.Add(this.groupBox3);
      this.Controls.Add(this.Button_Submit);
      this.Controls.Add(this.button_close);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(446, 322);
      this.Name = "TrialExtensionRequest";
      this.Padding = new System.Windows.Forms.Padding(3);
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Need to extend Trial?";
      this.Shown += new System.EventHandler(this.TrialExtensionRequest_Shown);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TrialExtensionRequest_KeyDown);
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
