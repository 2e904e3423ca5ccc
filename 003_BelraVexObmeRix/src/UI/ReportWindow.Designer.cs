namespace BelraVex.ObmeRix.UI
{
  using System;
  using System.Windows.Forms;
  using System.ComponentModel;
  using BelraVex.ObmeRix.UI.DynamicErrorList;

  public partial class ReportWindow : UserControl
  {
    public static ReportWindow Instance;
    private System.ComponentModel.IContainer components = null;
    private Button buttonConfirm;
    private Button buttonCancel;
    public RichTextBox RichTextBoxReport;
    private CheckBox checkBoxEscape;
    private GroupBox groupBox1;

    private void RefreshValues(object sender, EventArgs arguments)
    {
      Invalidate();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
