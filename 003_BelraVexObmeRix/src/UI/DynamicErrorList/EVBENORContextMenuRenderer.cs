/*
 * Paints context menus in theme colors. A nested color table gives the base professional renderer
 * its selected-item highlight colors. The overrides set arrow, background, text and separator
 * colors from the theme manager before the base class draws. Colors are looked up on every paint,
 * so a theme change shows at the next redraw.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace BelraVex.ObmeRix.UI.DynamicErrorList {
  [ComVisible(false)]
  public class EVBENORContextMenuRenderer: ToolStripProfessionalRenderer {
    
    /// <summary>
    /// Each property reads the theme manager whenever the base renderer asks for it, not once at
    /// construction.
    /// </summary>
    private class EVBENORColorTable: System.Windows.Forms.ProfessionalColorTable
    {
      public override System.Drawing.Color MenuItemSelected
      {
        get { return ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuMouseOverColorMain).Value; }
      }
      public override System.Drawing.Color MenuItemSelectedGradientBegin
      {
        get { return ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuMouseOverColor1).Value; }
      }
      public override System.Drawing.Color MenuItemSelectedGradientEnd {
        get { return ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuMouseOverColor2).Value; }
      }
    }
    public EVBENORContextMenuRenderer() : base (new EVBENORColorTable())
    {}

    protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
    {
      e.ArrowColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuSubmenuGlyph).Value;
      base.OnRenderArrow(e);
    }
    

    protected override void OnRenderToolStripPanelBackground (ToolStripPanelRenderEventArgs e)
    {
      e.ToolStripPanel.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuBackgroundGradientBegin).Value;
      e.ToolStripPanel.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuText).Value;
      base.OnRenderToolStripPanelBackground(e);
    }
    


    /// <summary>
    /// Colors are set on the strip itself before the base paint, so the base draws with them; the
    /// panel override above works the same way.
    /// </summary>
    protected override void OnRenderToolStripBackground (ToolStripRenderEventArgs e)
    {
      e.ToolStrip.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuBackgroundGradientBegin).Value;
      e.ToolStrip.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuText).Value;
      base.OnRenderToolStripBackground(e);
    }



    /// <summary>
    /// Fills the item with the menu background first; the base call then draws the selection
    /// highlight from the color table on top.
    /// </summary>
    protected override void OnRenderMenuItemBackground (ToolStripItemRenderEventArgs e)
    {
      Brush b = new SolidBrush(ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuBackgroundGradientBegin).Value);
      e.Graphics.FillRectangle(b, new Rectangle(new Point(0, 0), e.Item.Size));
      b.Dispose();
      base.OnRenderMenuItemBackground(e);
    }
    
    

    /// <summary>
    /// Covers the separator with the menu background, both at the item's local origin and at its
    /// Bounds, before the base draws the line.
    /// </summary>
    protected override void OnRenderSeparator (ToolStripSeparatorRenderEventArgs e)
    {
      e.Item.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuSeparatorBackground).Value;
      Brush br = new SolidBrush(ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.MenuBackgroundGradientBegin).Value);
      e.Graphics.FillRectangle(br, new Rectangle(new Point(0, 0), e.Item.Size));
      e.Graphics.FillRectangle(br, e.Item.Bounds);
      br.Dispose();
      base.OnRenderSeparator(e);
    }
  }
}
