/*
 * Stand-in for a DockPanelSuite theme (the VS2005/VS2015 theme packages that DockPanelSuite 3.x ships
 * separately, not served by NuGet here). DockPanelSuite 3.1.1 refuses to show any DockContent until
 * DockPanel.Theme is set to a theme that fills every factory of its Extender. This theme draws plain
 * tabs and captions in system colours: document and tool-window tabs with their titles (click selects,
 * right click opens the tab menu), a caption with the tool window's title, and empty auto-hide strips.
 * Splitters, dock indicators and float windows are DockPanelSuite's own classes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace DockPanelTheme
{
    public class ClassicTheme : ThemeBase
    {
        public ClassicTheme()
        {
            Skin = new DockPanelSkin();
            ColorPalette = new DockPanelColorPalette(new SystemPalette());
            Extender.DockPaneStripFactory = new StripFactory();
            Extender.DockPaneCaptionFactory = new CaptionFactory();
            Extender.AutoHideStripFactory = new AutoHideFactory();
            Extender.AutoHideWindowFactory = new AutoHideWindowFactory();
            Extender.DockWindowFactory = new DockWindowFactory();
            Extender.DockPaneSplitterControlFactory = new PaneSplitterFactory();
            Extender.WindowSplitterControlFactory = new WindowSplitterFactory();
            Extender.DockIndicatorFactory = new IndicatorFactory();
            Extender.DockOutlineFactory = new OutlineFactory();
            Extender.PaneIndicatorFactory = new PaneIndicatorFactory();
            Extender.PanelIndicatorFactory = new PanelIndicatorFactory();
        }

        class SystemPalette : IPaletteFactory
        {
            public void Initialize(DockPanelColorPalette palette) { }
        }

        class StripFactory : DockPanelExtender.IDockPaneStripFactory
        {
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new TabStrip(pane); }
        }

        /// <summary>Tabs side by side, each as wide as its title; the active one is drawn raised.</summary>
        class TabStrip : DockPaneStripBase
        {
            public TabStrip(DockPane pane) : base(pane)
            {
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            }

            protected override int MeasureHeight() { return Font.Height + 8; }

            protected override void EnsureTabVisible(IDockContent content) { Invalidate(); }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int x = 0;
                foreach (Tab t in Tabs)
                {
                    int w = TextRenderer.MeasureText(t.Content.DockHandler.TabText ?? "", Font).Width + 16;
                    if (t == tab)
                        return new Rectangle(x, 0, w, Height);
                    x += w;
                }
                return Rectangle.Empty;
            }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                    if (GetTabBounds(Tabs[i]).Contains(point))
                        return i;
                return -1;
            }

            public override GraphicsPath GetOutline(int index)
            {
                var path = new GraphicsPath();
                Rectangle r = index >= 0 && index < Tabs.Count ? GetTabBounds(Tabs[index]) : ClientRectangle;
                path.AddRectangle(RectangleToScreen(r));
                return path;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.Control);
                foreach (Tab tab in Tabs)
                {
                    Rectangle r = GetTabBounds(tab);
                    bool active = tab.Content == DockPane.ActiveContent;
                    using (var back = new SolidBrush(active ? SystemColors.Window : SystemColors.ControlLight))
                        e.Graphics.FillRectangle(back, r.X, r.Y + 2, r.Width - 1, r.Height - 2);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y + 2, r.Width - 1, r.Height - 3);
                    TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, active ? new Font(Font, FontStyle.Bold) : Font,
                        r, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }

            protected override void OnRefreshChanges() { Invalidate(); }
        }

        class CaptionFactory : DockPanelExtender.IDockPaneCaptionFactory
        {
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
        }

        /// <summary>The tool window's title on a bar, highlighted while the pane is active.</summary>
        class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane) : base(pane) { }

            protected override int MeasureHeight() { return Font.Height + 6; }

            protected override void OnPaint(PaintEventArgs e)
            {
                bool active = DockPane.IsActivated;
                e.Graphics.Clear(active ? SystemColors.ActiveCaption : SystemColors.InactiveCaption);
                string text = DockPane.CaptionText;
                TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle,
                    active ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }

            protected override void OnRefreshChanges() { Invalidate(); }
        }

        class AutoHideFactory : DockPanelExtender.IAutoHideStripFactory
        {
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new AutoHideStrip(panel); }
        }

        /// <summary>
        /// Nothing is auto-hidden in the Standalone; the strips draw no tabs. The strip control spans
        /// the whole panel and relies on a window region to show only its edges, which Mono does not
        /// honour, so it is hidden while no window is auto-hidden.
        /// </summary>
        class AutoHideStrip : AutoHideStripBase
        {
            public AutoHideStrip(DockPanel panel) : base(panel) { }
            protected override void OnRefreshChanges()
            {
                base.OnRefreshChanges();
                Visible = GetPanes(DockState.DockLeftAutoHide).Count + GetPanes(DockState.DockRightAutoHide).Count
                    + GetPanes(DockState.DockTopAutoHide).Count + GetPanes(DockState.DockBottomAutoHide).Count > 0;
            }
            protected override int MeasureHeight() { return Font.Height + 6; }
            protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }
            protected override IDockContent HitTest(Point point) { return null; }
        }

        class AutoHideWindowFactory : DockPanelExtender.IAutoHideWindowFactory
        {
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new AutoHideWindow(panel); }
        }

        class AutoHideWindow : DockPanel.AutoHideWindowControl
        {
            public AutoHideWindow(DockPanel panel) : base(panel) { }
        }

        class DockWindowFactory : DockPanelExtender.IDockWindowFactory
        {
            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) { return new PlainDockWindow(dockPanel, dockState); }
        }

        class PlainDockWindow : DockWindow
        {
            public PlainDockWindow(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState) { }
        }

        class PaneSplitterFactory : DockPanelExtender.IDockPaneSplitterControlFactory
        {
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new DockPane.SplitterControlBase(pane); }
        }

        class WindowSplitterFactory : DockPanelExtender.IWindowSplitterControlFactory
        {
            public SplitterBase CreateSplitterControl(ISplitterHost host) { return new SplitterBase(); }
        }

        class IndicatorFactory : DockPanelExtender.IDockIndicatorFactory
        {
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler)
            {
                return new DockPanel.DockDragHandler.DockIndicator(dockDragHandler);
            }
        }

        class OutlineFactory : DockPanelExtender.IDockOutlineFactory
        {
            public DockOutlineBase CreateDockOutline() { return new Outline(); }
        }

        /// <summary>While a window is dragged, a translucent form marks where it would dock.</summary>
        class Outline : DockOutlineBase
        {
            readonly Form form = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, Opacity = 0.5, BackColor = SystemColors.Highlight, StartPosition = FormStartPosition.Manual };

            protected override void OnShow()
            {
                form.Bounds = FloatWindowBounds.IsEmpty ? (DockTo is Control c ? c.RectangleToScreen(c.ClientRectangle) : Rectangle.Empty) : FloatWindowBounds;
                form.Show();
            }

            protected override void OnClose() { form.Hide(); }
        }

        class PaneIndicatorFactory : DockPanelExtender.IPaneIndicatorFactory
        {
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return new PaneIndicator(); }
        }

        class PanelIndicatorFactory : DockPanelExtender.IPanelIndicatorFactory
        {
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return new PanelIndicator(style); }
        }

        /// <summary>A square at a panel edge; pointing at it docks to that edge.</summary>
        class PanelIndicator : Panel, DockPanel.IPanelIndicator
        {
            readonly DockStyle style;
            public PanelIndicator(DockStyle style) { this.style = style; Size = new Size(24, 24); BackColor = SystemColors.Highlight; }
            public DockStyle Status { get; set; }
            public DockStyle HitTest(Point pt) { return Visible && ClientRectangle.Contains(PointToClient(pt)) ? style : DockStyle.None; }
        }

        /// <summary>A cross of five squares over a pane: centre fills, the arms dock to that side.</summary>
        class PaneIndicator : Panel, DockPanel.IPaneIndicator
        {
            const int S = 24;
            static readonly Rectangle Fill = new Rectangle(S, S, S, S), Left_ = new Rectangle(0, S, S, S), Right_ = new Rectangle(2 * S, S, S, S),
                Top_ = new Rectangle(S, 0, S, S), Bottom_ = new Rectangle(S, 2 * S, S, S);
            public PaneIndicator() { Size = new Size(3 * S, 3 * S); Region = new Region(DisplayingGraphicsPath); BackColor = SystemColors.Highlight; }
            public DockStyle Status { get; set; }
            public GraphicsPath DisplayingGraphicsPath
            {
                get { var p = new GraphicsPath(); foreach (var r in new[] { Fill, Left_, Right_, Top_, Bottom_ }) p.AddRectangle(r); return p; }
            }
            public DockStyle HitTest(Point pt)
            {
                if (!Visible) return DockStyle.None;
                Point c = PointToClient(pt);
                if (Fill.Contains(c)) return DockStyle.Fill;
                if (Left_.Contains(c)) return DockStyle.Left;
                if (Right_.Contains(c)) return DockStyle.Right;
                if (Top_.Contains(c)) return DockStyle.Top;
                if (Bottom_.Contains(c)) return DockStyle.Bottom;
                return DockStyle.None;
            }
        }
    }
}
