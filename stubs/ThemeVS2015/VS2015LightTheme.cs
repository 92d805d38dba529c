// Stand-in for DockPanelSuite.ThemeVS2015's VS2015LightTheme (not served on NuGet): DockPanelSuite
// 3.1.1's own DefaultTheme factories (taken from the library, where DefaultTheme is internal), with
// a plain tab strip (text tabs with a close mark), a plain caption (title and close mark) and a
// plain auto-hide strip in place of DefaultTheme's zero-size ones, so that windows can be told
// apart, switched, closed and shown from auto-hide.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class VS2015LightTheme : ThemeBase
    {
        public VS2015LightTheme()
        {
            // DockPanel refuses a theme of DefaultTheme's own type, so its factories are taken over here
            ThemeBase Default = (ThemeBase)Activator.CreateInstance(typeof(DockPanel).Assembly.GetType("WeifenLuo.WinFormsUI.Docking.DefaultTheme"), true);
            DockPanelExtender From = Default.Extender;
            Extender.AutoHideStripFactory = new PlainAutoHideStripFactory();
            Extender.AutoHideWindowFactory = From.AutoHideWindowFactory;
            Extender.WindowSplitterControlFactory = From.WindowSplitterControlFactory;
            Extender.DockWindowFactory = From.DockWindowFactory;
            Extender.DockPaneSplitterControlFactory = From.DockPaneSplitterControlFactory;
            Extender.DockIndicatorFactory = From.DockIndicatorFactory;
            Extender.DockOutlineFactory = From.DockOutlineFactory;
            Extender.PaneIndicatorFactory = From.PaneIndicatorFactory;
            Extender.PanelIndicatorFactory = From.PanelIndicatorFactory;
            Extender.DockPaneCaptionFactory = new PlainCaptionFactory();
            Extender.DockPaneStripFactory = new PlainStripFactory();
        }

        private class PlainStripFactory : DockPanelExtender.IDockPaneStripFactory
        {
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new PlainStrip(pane); }
        }

        private class PlainAutoHideStripFactory : DockPanelExtender.IAutoHideStripFactory
        {
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new PlainAutoHideStrip(panel); }
        }

        private class PlainCaptionFactory : DockPanelExtender.IDockPaneCaptionFactory
        {
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new PlainCaption(pane); }
        }

        /// <summary>Tabs as text boxes side by side; the active one is white, and its "x" closes it.</summary>
        private class PlainStrip : DockPaneStripBase
        {
            private const int TabHeight = 22;
            private const int CloseWidth = 16;

            public PlainStrip(DockPane pane) : base(pane)
            {
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
                Font = SystemFonts.MenuFont ?? Control.DefaultFont;
            }

            protected override int MeasureHeight()
            {
                // A lone tool window needs no tab
                return (Appearance == DockPane.AppearanceStyle.ToolWindow && Tabs.Count <= 1) ? 0 : TabHeight;
            }

            private Rectangle TabRectangle(int Index)
            {
                int X = 0;
                for (int i = 0; i < Index; i++) X += TabWidth(Tabs[i]);
                return new Rectangle(X, 0, TabWidth(Tabs[Index]), TabHeight);
            }

            private int TabWidth(Tab Tab)
            {
                return TextRenderer.MeasureText(Tab.Content.DockHandler.TabText ?? "", Font).Width + 12 + (Appearance == DockPane.AppearanceStyle.Document ? CloseWidth : 0);
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                int Index = Tabs.IndexOf(tab);
                return Index < 0 ? Rectangle.Empty : TabRectangle(Index);
            }

            public override GraphicsPath GetOutline(int index)
            {
                GraphicsPath Path = new GraphicsPath();
                Rectangle R = index >= 0 && index < Tabs.Count ? TabRectangle(index) : ClientRectangle;
                Path.AddRectangle(RectangleToScreen(R));
                return Path;
            }

            protected override void EnsureTabVisible(IDockContent content) { }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                    if (TabRectangle(i).Contains(point)) return i;
                return -1;
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                int Index = HitTest(e.Location);
                if (e.Button == MouseButtons.Left && Index >= 0 && Appearance == DockPane.AppearanceStyle.Document)
                {
                    Rectangle R = TabRectangle(Index);
                    if (e.X >= R.Right - CloseWidth && Tabs[Index].Content.DockHandler.CloseButton)
                        Tabs[Index].Content.DockHandler.Close();
                }
            }

            protected override void OnRefreshChanges()
            {
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.Control);
                for (int i = 0; i < Tabs.Count; i++)
                {
                    Rectangle R = TabRectangle(i);
                    IDockContent Content = Tabs[i].Content;
                    bool Active = DockPane.ActiveContent == Content;
                    using (Brush Back = new SolidBrush(Active ? Color.White : SystemColors.ControlLight))
                        e.Graphics.FillRectangle(Back, R);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, R.X, R.Y, R.Width - 1, R.Height - 1);
                    Rectangle TextArea = new Rectangle(R.X + 6, R.Y, R.Width - 12 - (Appearance == DockPane.AppearanceStyle.Document ? CloseWidth : 0), R.Height);
                    TextRenderer.DrawText(e.Graphics, Content.DockHandler.TabText, Font, TextArea, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
                    if (Appearance == DockPane.AppearanceStyle.Document && Content.DockHandler.CloseButton)
                        TextRenderer.DrawText(e.Graphics, "x", Font, new Rectangle(R.Right - CloseWidth - 2, R.Y, CloseWidth, R.Height), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                }
            }
        }

        /// <summary>The pane's title; the "x" at the right closes the active window.</summary>
        private class PlainCaption : DockPaneCaptionBase
        {
            private const int CaptionHeight = 20;

            public PlainCaption(DockPane pane) : base(pane)
            {
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
                Font = SystemFonts.MenuFont ?? Control.DefaultFont;
            }

            protected override int MeasureHeight()
            {
                return CaptionHeight;
            }

            private Rectangle CloseArea { get { return new Rectangle(ClientSize.Width - CaptionHeight, 0, CaptionHeight, CaptionHeight); } }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (e.Button == MouseButtons.Left && CloseArea.Contains(e.Location) && DockPane.ActiveContent != null && DockPane.ActiveContent.DockHandler.CloseButton)
                    DockPane.ActiveContent.DockHandler.Close();
            }

            protected override void OnRefreshChanges()
            {
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Color Back = DockPane.IsActivated ? SystemColors.ActiveCaption : SystemColors.InactiveCaption;
                e.Graphics.Clear(Back);
                string Title = DockPane.CaptionText ?? "";
                TextRenderer.DrawText(e.Graphics, Title, Font, new Rectangle(4, 0, ClientSize.Width - CaptionHeight - 4, CaptionHeight), SystemColors.ActiveCaptionText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
                if (DockPane.ActiveContent != null && DockPane.ActiveContent.DockHandler.CloseButton)
                    TextRenderer.DrawText(e.Graphics, "x", Font, CloseArea, SystemColors.ActiveCaptionText, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            }
        }

        /// <summary>The tabs of auto-hidden windows along the panel's edges; a click shows the window.</summary>
        private class PlainAutoHideStrip : AutoHideStripBase
        {
            private const int StripHeight = 22;
            private static readonly DockState[] States = { DockState.DockLeftAutoHide, DockState.DockRightAutoHide, DockState.DockTopAutoHide, DockState.DockBottomAutoHide };

            public PlainAutoHideStrip(DockPanel panel) : base(panel)
            {
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
                Font = SystemFonts.MenuFont ?? Control.DefaultFont;
            }

            protected override int MeasureHeight()
            {
                return StripHeight;
            }

            // The strip covers the whole panel and DockPanel clips it to the edges with a Region,
            // which Mono does not apply to child windows: kept behind the dock windows instead.
            protected override void OnParentChanged(EventArgs e)
            {
                base.OnParentChanged(e);
                if (Parent != null) Parent.Layout += (s, a) => SendBehindDockWindows();
            }

            private void SendBehindDockWindows()
            {
                if (Parent != null && Parent.Controls.GetChildIndex(this) != Parent.Controls.Count - 1)
                    Parent.Controls.SetChildIndex(this, Parent.Controls.Count - 1);
            }

            private static bool Vertical(DockState State)
            {
                return State == DockState.DockLeftAutoHide || State == DockState.DockRightAutoHide;
            }

            /// <summary>Calls Found with each tab and its rectangle until it returns true.</summary>
            private void ForEachTab(Func<Tab, Rectangle, DockState, bool> Found)
            {
                foreach (DockState State in States)
                {
                    Rectangle Strip = GetTabStripRectangle(State);
                    int Offset = 0;
                    foreach (Pane P in GetPanes(State))
                    {
                        foreach (Tab T in P.AutoHideTabs)
                        {
                            int Length = TextRenderer.MeasureText(T.Content.DockHandler.TabText ?? "", Font).Width + 12;
                            Rectangle R = Vertical(State) ? new Rectangle(Strip.X, Strip.Y + Offset, Strip.Width, Length) : new Rectangle(Strip.X + Offset, Strip.Y, Length, Strip.Height);
                            if (Found(T, R, State)) return;
                            Offset += Length + 2;
                        }
                    }
                }
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                Rectangle Result = Rectangle.Empty;
                ForEachTab((T, R, S) => { if (T == tab) { Result = R; return true; } return false; });
                return Result;
            }

            protected override IDockContent HitTest(Point point)
            {
                IDockContent Result = null;
                ForEachTab((T, R, S) => { if (R.Contains(point)) { Result = T.Content; return true; } return false; });
                return Result;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.Control);
                ForEachTab((T, R, S) =>
                {
                    e.Graphics.FillRectangle(SystemBrushes.ControlLight, R);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, R.X, R.Y, R.Width - 1, R.Height - 1);
                    string Text = T.Content.DockHandler.TabText ?? "";
                    if (Vertical(S))
                    {
                        System.Drawing.Drawing2D.GraphicsState State = e.Graphics.Save();
                        e.Graphics.TranslateTransform(R.Right, R.Top);
                        e.Graphics.RotateTransform(90);
                        TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(6, 0, R.Height - 12, R.Width), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                        e.Graphics.Restore(State);
                    }
                    else
                        TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(R.X + 6, R.Y, R.Width - 12, R.Height), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                    return false;
                });
            }
        }
    }
}
