/*
 * Asks for a message ID and returns it through IDToSearchFor when the user confirms with OK. Input
 * is filtered twice. KeyPress rejects typed letters, symbols, whitespace and punctuation.
 * TextChanged enables OK only while the whole text parses as an int, which also covers pasted text
 * that KeyPress never sees.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelraVex.ObmeRix.UI
{
	public class NavigateToIDWindow : Form
	{
		/// <summary>
		/// Valid only after OK was clicked, which is possible only when the text parses.
		/// </summary>
		public int IDToSearchFor;

		private IContainer components = null;
		private Label label_main;
		private Button button_ok;
		private Button button_cancel;
		private TextBox textBox_ID;
		private ToolTip toolTip_ID;

		public NavigateToIDWindow()
		{
			InitializeComponent();
			this.DialogResult = DialogResult.Cancel;
		}

		private void button_cancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			Close();
		}

		private void button_ok_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			int.TryParse(textBox_ID.Text, out IDToSearchFor);
			Close();
		}

		private void textBox_ID_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Digits and control keys such as Backspace get through. The minus sign counts as
			// punctuation, so negative IDs cannot be typed.
			if (char.IsLetter(e.KeyChar) || char.IsSymbol(e.KeyChar) || char.IsWhiteSpace(e.KeyChar) || char.IsPunctuation(e.KeyChar))
			{
				toolTip_ID.Show("Value must be an integer.", textBox_ID, 2000);
				e.Handled = true;
			}
			else
			{
				toolTip_ID.Hide(textBox_ID);
			}
		}

		private void textBox_ID_TextChanged(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(textBox_ID.Text))
			{
				this.button_ok.Enabled = false;
			}
			else
			{
				// Parsing also rejects values outside the int range. For example, "99999999999"
				// leaves OK disabled.
				int temp; this.button_ok.Enabled = int.TryParse(textBox_ID.Text, out temp);
			}
		}

		/// <summary>
		/// Hides the tooltip so it does not stay behind at the old position when the window moves.
		/// </summary>
		private void NavigateToIDWindow_Move(object sender, EventArgs e)
		{
			this.toolTip_ID.Hide(textBox_ID);
		}

		private void NavigateToIDWindow_Shown(object sender, EventArgs e)
		{
			this.textBox_ID.Focus();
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
			this.components = new Container();
			this.label_main = new Label();
			this.button_ok = new Button();
			this.button_cancel = new Button();
			this.textBox_ID = new TextBox();
			this.toolTip_ID = new ToolTip(this.components);
			this.SuspendLayout();

			this.label_main.AutoSize = true;
			this.label_main.Font = new Font("Microsoft Sans Serif", 7.854546F, FontStyle.Regular, GraphicsUnit.Point, 204);
			this.label_main.Location = new Point(10, 8);
			this.label_main.Margin = new Padding(2, 0, 2, 0);
			this.label_main.Name = "label_main";
			this.label_main.Size = new Size(119, 16);
			this.label_main.TabIndex = 0;
			this.label_main.Text = "ID of the Message:";

			this.button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.button_ok.Enabled = false;
			this.button_ok.Location = new Point(82, 63);
			this.button_ok.Margin = new Padding(2);
			this.button_ok.Name = "button_ok";
			this.button_ok.Size = new Size(79, 28);
			this.button_ok.TabIndex = 2;
			this.button_ok.Text = "Ok";
			this.button_ok.UseVisualStyleBackColor = true;
			this.button_ok.Click += this.button_ok_Click;

			this.button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.button_cancel.DialogResult = DialogResult.Cancel;
			this.button_cancel.Location = new Point(165, 63);
			this.button_cancel.Margin = new Padding(2);
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.Size = new Size(79, 28);
			this.button_cancel.TabIndex = 3;
			this.button_cancel.Text = "Cancel";
			this.button_cancel.UseVisualStyleBackColor = true;
			this.button_cancel.Click += this.button_cancel_Click;

			this.textBox_ID.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textBox_ID.Font = new Font("Microsoft Sans Serif", 7.854546F, FontStyle.Regular, GraphicsUnit.Point, 204);
			this.textBox_ID.Location = new Point(11, 26);
			this.textBox_ID.Margin = new Padding(2);
			this.textBox_ID.Name = "textBox_ID";
			this.textBox_ID.Size = new Size(233, 21);
			this.textBox_ID.TabIndex = 4;
			this.textBox_ID.TextChanged += this.textBox_ID_TextChanged;
			this.textBox_ID.KeyPress += this.textBox_ID_KeyPress;

			this.toolTip_ID.AutomaticDelay = 300;
			this.toolTip_ID.AutoPopDelay = 300;
			this.toolTip_ID.InitialDelay = 300;
			this.toolTip_ID.ReshowDelay = 60;
			this.toolTip_ID.ToolTipIcon = ToolTipIcon.Error;

			this.AcceptButton = this.button_ok;
			this.AutoScaleMode = AutoScaleMode.None;
			this.CancelButton = this.button_cancel;
			this.ClientSize = new Size(256, 102);
			this.ControlBox = false;
			this.Controls.Add(this.textBox_ID);
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this.button_ok);
			this.Controls.Add(this.label_main);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Margin = new Padding(2);
			this.Name = "NavigateToIDWindow";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Navigate to ID";
			this.Shown += this.NavigateToIDWindow_Shown;
			this.Move += this.NavigateToIDWindow_Move;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
