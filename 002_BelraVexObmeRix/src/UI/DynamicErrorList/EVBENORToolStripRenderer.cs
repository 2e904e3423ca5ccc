/*
 * Paints the error list's toolstrips in theme colours and draws checked buttons, and drop-downs
 * while the quick filter is on, as filled, framed boxes. Text colour depends on which item is
 * drawn, compared by reference with buttons of the list control's static Instance, so that
 * instance must exist before any text is rendered. Backgrounds are custom only for the two strip
 * names checked below; a non-null strip with any other name gets no background from this renderer.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BelraVex.ObmeRix.Settings;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
  /// <summary>
  /// Классы, отвечающие за правильное отображение визуализации ToolStrip
  /// (да, это тот самый грид, который с кнопочками, для установки фильтров и т.д. )
  /// </summary>
  [ComVisibleAttribute(false)]
  public class EVBENORToolStripRenderer : ToolStripProfessionalRenderer
  {
    protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
    {
      // Four filter buttons draw their text in the link colour. Every other item except
      // TrialClickCounter uses the pressed-button text colour, and TrialClickCounter keeps the
      // colour already in the event arguments.
      if (e.Item == DynamicErrorListControl.Instance.toolStripButton_OP || e.Item == DynamicErrorListControl.Instance.toolStripButton_Gen || e.Item == DynamicErrorListControl.Instance.toolStripButton_64 ||  e.Item == DynamicErrorListControl.Instance.toolStripButton_CS)
        e.TextColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.GridLink).Value;
      else
        if (e.Item != DynamicErrorListControl.Instance.TrialClickCounter)
          e.TextColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripPressedButtonText).Value;
      base.OnRenderItemText(e);
    }

    /// <summary>
    /// Separator colours are set on the item before the base renderer draws it.
    /// </summary>
    protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
    {
      e.Item.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripSeparatorBackground).Value;
      e.Item.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripSeparatorHighlight).Value;
      base.OnRenderSeparator(e);
    }

    /// <summary>
    /// A checked button is drawn as a filled box with a one-pixel border, and unchecked buttons and
    /// other items use the default drawing. Width and height minus one keep the border's right and
    /// bottom edges inside the item, so a 24 by 22 button gets a 23 by 21 rectangle at 0,0.
    /// </summary>
    protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
    {
      var b = e.Item as ToolStripButton;
      if (b != null && b.Checked)
      {
        var _p = new Point(0, 0);
        var _s = new Size(e.Item.Size.Width - 1, e.Item.Size.Height - 1);
        var _r = new Rectangle(_p, _s);
        var backgroundBrush = new SolidBrush(ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripPressedButtonBackground).Value);
        var borderPen = new Pen(ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripPressedButtonBorder).Value);
        e.Graphics.FillRectangle(backgroundBrush, _r);
        e.Graphics.DrawRectangle(borderPen, _r);
        backgroundBrush.Dispose();
        borderPen.Dispose();
      }
      else
        base.OnRenderButtonBackground(e);
    }

    /// <summary>
    /// While the quick filter is on, every drop-down button gets fixed, non-theme fill and border
    /// colours, whichever drop-down it is; otherwise the default drawing is used.
    /// </summary>
    protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
    {
      var b = e.Item as ToolStripDropDownButton;
      if (b != null && DynamicErrorListControl.Instance.QuickFilterEnabled)
      {
        var _p = new Point(0, 0);
        var _s = new Size(e.Item.Size.Width - 1, e.Item.Size.Height - 1);
        var _r = new Rectangle(_p, _s);
        var backgroundBrush = new SolidBrush(Color.FromArgb(255, 239, 187));
        var borderPen = new Pen(Color.FromArgb(229, 195, 101));
        e.Graphics.FillRectangle(backgroundBrush, _r);
        e.Graphics.DrawRectangle(borderPen, _r);
        backgroundBrush.Dispose();
        borderPen.Dispose();
      }
      else
        base.OnRenderDropDownButtonBackground(e);
    }

    protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
    {
      var ts = e.ToolStrip;
      if (ts != null)
      {
        // The main strip gets a vertical three-stop gradient, with the begin colour at the top,
        // the middle colour at half height and the end colour at the bottom, all from the theme.
        if(ts.Name == "EVBENORToolStrip")
        {
          var _p = new Point(0, 0);
          var _s = new Size(ts.Size.Width - 1, ts.Size.Height - 1);
          var _r = new Rectangle(_p, _s);
          var backgroundBrush = new LinearGradientBrush(_r,
                                                      ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientBegin).Value,
                                                      ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientEnd).Value,
                                                      LinearGradientMode.Vertical);

          var colors = new Color[3];
          colors[0] = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientBegin).Value;
          colors[1] = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientMiddle).Value;
          colors[2] = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientEnd).Value;

          // InterpolationColors replaces the two colours given to the brush constructor, so the
          // blend decides every colour. GDI+ requires the positions to start at 0 and end at 1.
          var colorBlender = new ColorBlend(3);
          {
            var pos = new float[3];
            pos[0] = 0;
            pos[1] = 0.5f;
            pos[2] = 1;

          colorBlender.Positions = pos;
          colorBlender.Colors = colors;
          backgroundBrush.InterpolationColors = colorBlender;
          e.Graphics.FillRectangle(backgroundBrush, _r);
          backgroundBrush.Dispose();
          return;
          }
        }
        else
        {
          // The filter strip gets a plain two-colour vertical gradient without the middle stop.
          if(ts.Name == "FiltersToolStrip")
          {
            var _p = new Point(0, 0);
            var _s = new Size(ts.Size.Width - 1, ts.Size.Height - 1);
            var _r = new Rectangle(_p, _s);
            var backgroundBrush = new LinearGradientBrush(_r,
                                                        ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientBegin).Value,
                                                        ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolStripBackgroundGradientEnd).Value,
                                                        LinearGradientMode.Vertical);

            e.Graphics.FillRectangle(backgroundBrush, _r);
            backgroundBrush.Dispose();
            return;
          }
        }

      }
      else
        base.OnRenderToolStripBackground(e);
    }
  }
}
