namespace BelraVex.ObmeRix.UI
{
    partial class TrialExtensionRequest
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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
            this.Button_Submit.Image = global::BelraVex.ObmeRix.Resources.renew;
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
            this.label_imd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label_imd.AutoEllipsis = true;
            this.label_imd.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.163636F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label_imd.Location = new System.Drawing.Point(6, 18);
            this.label_imd.Name = "label_imd";
            this.label_imd.Size = new System.Drawing.Size(404, 70);
            this.label_imd.TabIndex = 16;
            this.label_imd.Text = "All of the navigational clicks for Trial have been spent. By submitting this info" +
    "rmation you will IMMEDIATLY receive additional navigational clicks for Trial Mode" +
    ".";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
            this.textBox_name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
            this.textBox_email.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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

        private System.Windows.Forms.Button button_close;
        private System.Windows.Forms.Label label_email;
        private System.Windows.Forms.Label label_name;
        private System.Windows.Forms.TextBox textBox_email;
        private System.Windows.Forms.TextBox textBox_name;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button Button_Submit;
        private System.Windows.Forms.Label label_imd;
    }
}
