/*
 * Error box with a short message, plus a collapsible read-only details pane that can be copied to
 * the clipboard. After InitializeComponent, LayoutCalculation derives a collapsed and an expanded
 * client height from the control positions. The form starts collapsed, and the More button
 * switches between exactly those two heights.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace BelraVex.ObmeRix.UI
{
	public class MessageBoxEx : Form
	{
		private int InitialHeight;
		private int MoreHeight;

		private IContainer components = null;
		private Button CloseButton;
		private TextBox MoreMessage;
		private Button MoreButton;
		/// <summary>
		/// Public so callers using the parameterless constructor can set the message text
		/// afterwards.
		/// </summary>
		public TextBox Message;
		private PictureBox pictureBox1;
		private Button buttonCopy;

		public MessageBoxEx()
		{
            InitializeComponent();
			LayoutCalculation();

			ClientSize = new System.Drawing.Size( ClientSize.Width, InitialHeight );
		}

        public void LayoutCalculation()
        {
            // Collapsed height ends just below the More and Close buttons. With the designer
            // sizes, 52 + 27 * 2 = 106, just above the details box at 108.
            InitialHeight = MoreButton.Location.Y + MoreButton.Size.Height * 2;
            // With the designer sizes: 106 + 334 + 27 + 27 = 494, enough to reveal the details box
            // and the Copy button below it.
            MoreHeight = InitialHeight + MoreMessage.Height + MoreButton.Size.Height + buttonCopy.Height;
        }

		public MessageBoxEx( string msg, string moreMsg )
		{
            InitializeComponent();
			LayoutCalculation();

			ClientSize = new System.Drawing.Size( ClientSize.Width, InitialHeight );

			Message.Text = msg;
			MoreMessage.Text = moreMsg;
		}

		private void More_Click(object sender, EventArgs e)
		{
			// The form border is fixed, so only this handler changes the height. Any height other
			// than the two computed ones throws.
			if (this.ClientSize.Height == InitialHeight )
			{
				this.ClientSize = new System.Drawing.Size(ClientSize.Width, MoreHeight );
			}
			else if (this.ClientSize.Height == MoreHeight )
			{
				this.ClientSize = new System.Drawing.Size(ClientSize.Width, InitialHeight );
			}
			else
			{
				throw new ObmeRixException( "Incorrect window height" );
			}
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void MoreMessage_KeyDown(object sender, KeyEventArgs e)
		{
            if(e.Control && e.KeyCode == Keys.A )
                MoreMessage.SelectAll();
		}

        private void buttonCopy_Click(object sender, EventArgs e)
        {
            ParameterizedThreadStart copyToClipboard = new ParameterizedThreadStart((param) =>
            {
                Thread.Sleep( 100 );
                // Copies as a persistent data object that stays after the program exits, retrying
                // up to 10 times 100 ms apart if the clipboard is busy.
                Clipboard.SetDataObject( param, true, 10, 100 );


            });

            string text = MoreMessage.Text;
            // Clipboard access needs an STA thread. Off-STA callers get a dedicated STA thread,
            // and Join makes the click return only after the copy is done.
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                copyToClipboard( text ); // We can call directly
            }
            else
            {
                Thread t = new Thread( copyToClipboard );
                t.SetApartmentState( ApartmentState.STA );
                t.Start( text );

                while (!t.IsAlive)
                {
                    Thread.Sleep( 10 );
                }
                t.Join();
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

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MessageBoxEx));
			this.CloseButton = new Button();
			this.MoreMessage = new TextBox();
			this.MoreButton = new Button();
			this.Message = new TextBox();
			this.pictureBox1 = new PictureBox();
			this.buttonCopy = new Button();
			((ISupportInitialize)this.pictureBox1).BeginInit();
			this.SuspendLayout();

			this.CloseButton.Location = new Point(418, 52);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new Size(75, 27);
			this.CloseButton.TabIndex = 8;
			this.CloseButton.Text = "Close";
			this.CloseButton.UseVisualStyleBackColor = true;
			this.CloseButton.Click += this.CloseButton_Click;

			this.MoreMessage.Location = new Point(12, 108);
			this.MoreMessage.Multiline = true;
			this.MoreMessage.Name = "MoreMessage";
			this.MoreMessage.ReadOnly = true;
			this.MoreMessage.ScrollBars = ScrollBars.Both;
			this.MoreMessage.Size = new Size(481, 334);
			this.MoreMessage.TabIndex = 9;
			this.MoreMessage.WordWrap = false;
			this.MoreMessage.KeyDown += this.MoreMessage_KeyDown;

			this.MoreButton.Location = new Point(315, 52);
			this.MoreButton.Name = "MoreButton";
			this.MoreButton.Size = new Size(75, 27);
			this.MoreButton.TabIndex = 7;
			this.MoreButton.Text = "More >>";
			this.MoreButton.UseVisualStyleBackColor = true;
			this.MoreButton.Click += this.More_Click;

			this.Message.BorderStyle = BorderStyle.None;
			this.Message.Location = new Point(69, 6);
			this.Message.Multiline = true;
			this.Message.Name = "Message";
			this.Message.ReadOnly = true;
			this.Message.Size = new Size(424, 32);
			this.Message.TabIndex = 6;
			this.Message.TabStop = false;

			this.pictureBox1.BackgroundImage = (Image)resources.GetObject("pictureBox1.BackgroundImage");
			this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
			this.pictureBox1.InitialImage = null;
			this.pictureBox1.Location = new Point(12, 6);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(32, 32);
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;

			this.buttonCopy.Location = new Point(374, 448);
			this.buttonCopy.Name = "buttonCopy";
			this.buttonCopy.Size = new Size(119, 27);
			this.buttonCopy.TabIndex = 10;
			this.buttonCopy.Text = "Copy to Clipboard";
			this.buttonCopy.UseVisualStyleBackColor = true;
			this.buttonCopy.Click += this.buttonCopy_Click;

			this.AutoScaleDimensions = new SizeF(110F, 110F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(505, 483);
			this.Controls.Add(this.buttonCopy);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.MoreMessage);
			this.Controls.Add(this.MoreButton);
			this.Controls.Add(this.Message);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageBoxEx";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "EVBENOR-Studio";
			((ISupportInitialize)this.pictureBox1).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
    }
}
