/*
 * Paints the error list's toolbars in theme colors. Text color depends on which button of the
 * DynamicErrorListControl instance is being drawn. Checked buttons, and drop-down buttons while
 * the quick filter is on, get a filled, bordered background. A strip's background is chosen by its
 * Name. Theme colors are looked up on every paint.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace BelraVex.ObmeRix.UI.DynamicErrorList {    
  [ComVisible(false)]
  public class EVBENORToolStripRenderer : ToolStripProfessionalRenderer {
    /// <summary>
    /// The OP, Gen, 64 and CS buttons use the link color, TrialClickCounter keeps the color it
    /// already has, and every other item gets the pressed-button text color.
    /// </summary>
    protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e) {
      if (e.Item == DynamicErrorListControl.Instance.toolStripButton_OP ||
          e.Item == DynamicErrorListControl.Instance.toolStripButton_Gen ||
          e.Item == DynamicErrorListControl.Instance.toolStripButton_64 ||
          e.Item == DynamicErrorListControl.Instance.toolStripButton_CS) {
        e.TextColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridLink).Value;
      } else if (e.Item != DynamicErrorListControl.Instance.TrialClickCounter)
        e.TextColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripPressedButtonText).Value;
      base.OnRenderItemText(e);
    }

    protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
    {
      // Colors are set on the separator before the base draws it.
      e.Item.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripSeparatorBackground).Value;
      e.Item.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripSeparatorHighlight).Value;
      base.OnRenderSeparator(e);
    }

    /// <summary>
    /// Checked buttons get a themed fill and border instead of the base background, so the base
    /// look is never drawn for them; unchecked buttons use the base.
    /// </summary>
    protected override void OnRenderButtonBackground (ToolStripItemRenderEventArgs e)
    {
      ToolStripButton item = e.Item as ToolStripButton;
      if (item != null && item.Checked) {
        Point rectOrigin = new Point(0, 0);
        // One pixel less in each direction keeps the right and bottom border lines inside the
        // item, since DrawRectangle draws one pixel past the given width and height.
        Size rectSize = new Size(e.Item.Size.Width -1, e.Item.Size.Height -1);
        Rectangle drawingRect = new Rectangle(rectOrigin, rectSize);

        SolidBrush brush = new SolidBrush(ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripPressedButtonBackground).Value);
        Pen pen = new Pen(ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripPressedButtonBorder).Value);

        e.Graphics.FillRectangle(brush, drawingRect);
        e.Graphics.DrawRectangle(pen, drawingRect);
        brush.Dispose();
        pen.Dispose();
      } else
        base.OnRenderButtonBackground(e);
    }

    protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e) {
      // Only while the quick filter is on, drop-down buttons get fixed colors that don't follow
      // the theme.
      if (e.Item is ToolStripDropDownButton && DynamicErrorListControl.Instance.QuickFilterEnabled) {
        Point rectOrigin = new Point(0, 0);
        Size rectSize = new Size(e.Item.Size.Width-1, e.Item.Size.Height-1);
        Rectangle drawingRect = new Rectangle(rectOrigin, rectSize);

        SolidBrush brush = new SolidBrush(Color.FromArgb(255, 239, 187));
        Pen pen = new Pen(Color.FromArgb(229, 195, 101));

        e.Graphics.FillRectangle(brush, drawingRect);
        e.Graphics.DrawRectangle(pen, drawingRect);
        brush.Dispose();
        pen.Dispose();
      } else
        base.OnRenderDropDownButtonBackground(e);
    }
    

    /// <summary>
    /// The background is chosen by strip Name: "EVBENORToolStrip" gets a three-stop vertical
    /// gradient and "FiltersToolStrip" a two-stop one. A strip with any other name gets no
    /// background here, and only a null strip reaches the base call.
    /// </summary>
    protected override void OnRenderToolStripBackground (ToolStripRenderEventArgs e)
    {
      ToolStrip ts = e.ToolStrip;
      if (ts != null) {
        if (ts.Name == "EVBENORToolStrip") {
          Point rectOrigin = new Point(0, 0);
          Size rectSize = new Size(ts.Size.Width - 1, ts.Size.Height - 1);
          Rectangle drawingRect = new Rectangle(rectOrigin, rectSize);

          LinearGradientBrush brush = new LinearGradientBrush(drawingRect,
            ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientBegin).Value,
            ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientEnd).Value,
            LinearGradientMode.Vertical);

          Color[] colors = new Color[3];
          colors[0] = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientBegin).Value;
          colors[1] = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientMiddle).Value;
          colors[2] = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientEnd).Value;
          ColorBlend cb = new ColorBlend(3);
          float[] fl = { 0.0f, 0.5f, 1.0f };
          // Stops sit at the top, middle and bottom; InterpolationColors replaces the two
          // constructor colors with these three.
          cb.Positions = fl;

          cb.Colors = colors;
          brush.InterpolationColors = cb;

          e.Graphics.FillRectangle(brush, drawingRect);
          brush.Dispose();
        } else if (ts.Name == "FiltersToolStrip")
        {
          Point rectOrigin = new Point(0, 0);
          Size rectSize = new Size(ts.Size.Width - 1, ts.Size.Height - 1);
          Rectangle drawingRect = new Rectangle(rectOrigin, rectSize);
          LinearGradientBrush brush = new LinearGradientBrush(drawingRect,
            ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientBegin).Value,
            ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientEnd).Value,
            LinearGradientMode.Vertical);
          
          // Two-color gradient from the begin theme color at the top to the end theme color at the
          // bottom.
          e.Graphics.FillRectangle(brush, drawingRect);
          brush.Dispose();
        }
      } else {
        base.OnRenderToolStripBackground(e);
      }
    }
  }
}
