/*
 * Paints context menus in the current colour theme. A nested colour table gives the professional
 * renderer the hover colours, and the overrides set the arrow, panel, strip, item and separator
 * colours from the theme manager on every render call. Colours are read at each call rather than
 * cached, so the next repaint shows a theme change without a new renderer.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
  /// <summary>
  /// Классы, отвечающие за правильное отображение визуализации контекстного меню
  /// </summary>
  [ComVisibleAttribute(false)]
  public class EVBENORContextMenuRenderer : ToolStripProfessionalRenderer
  {
    /// <summary>
    /// Only the three selected-item colours are overridden; all others come from the default
    /// professional table.
    /// </summary>
    private class EVBENORColorTable : ProfessionalColorTable
    {
      public override Color MenuItemSelected { get { return ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuMouseOverColorMain).Value; } }
      public override Color MenuItemSelectedGradientBegin { get { return ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuMouseOverColor1).Value; } }
      public override Color MenuItemSelectedGradientEnd { get { return ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuMouseOverColor2).Value; } }
    }

    public EVBENORContextMenuRenderer() : base(new EVBENORColorTable()) { }

    /// <summary>
    /// The arrow colour is replaced before the base call, so the base renderer draws the glyph in
    /// the theme colour.
    /// </summary>
    protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
    {
      e.ArrowColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuSubmenuGlyph).Value;
      base.OnRenderArrow(e);
    }

    protected override void OnRenderToolStripPanelBackground(ToolStripPanelRenderEventArgs e)
    {
      // Back and fore colours are assigned to the panel control itself, so they stay on it after
      // this render call.
      e.ToolStripPanel.BackColor =ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuBackgroundGradientBegin).Value;
      e.ToolStripPanel.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuText).Value;
      base.OnRenderToolStripPanelBackground(e);
    }

    protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
    {
      e.ToolStrip.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuBackgroundGradientBegin).Value;
      e.ToolStrip.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuText).Value;
      base.OnRenderToolStripBackground(e);
    }

    protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
    {
      // Each item's background is first filled with the theme background; the base call then draws
      // the hover highlight from the colour table on top.
      using (var sbr = new SolidBrush(ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuBackgroundGradientBegin).Value))
        e.Graphics.FillRectangle(sbr, new Rectangle(new Point(0, 0), e.Item.Size));
      base.OnRenderMenuItemBackground(e);
    }

    protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
    {
      // The separator takes its back colour from the theme. The background fill then covers the
      // item twice, once in item-local coordinates from 0,0 and once at its Bounds, before the
      // base call draws the line.
      e.Item.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuSeparatorBackground).Value;
      using (var backgroundBrush = new SolidBrush(ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuBackgroundGradientBegin).Value))
      {
        e.Graphics.FillRectangle(backgroundBrush, new Rectangle(new Point(0, 0), e.Item.Size));
        e.Graphics.FillRectangle(backgroundBrush, e.Item.Bounds);
      }
      base.OnRenderSeparator(e);
    }

  }
}
