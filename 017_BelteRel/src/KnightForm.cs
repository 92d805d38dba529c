/*
 * Supplies docking building blocks for a WinForms workspace: a panel that keeps its scroll
 * position when a child takes focus, a dockable form base that shows itself in the main dock
 * through a shared WorkspaceManager, and two float-window factories. A DockPanel given the first
 * factory gets resizable floating windows that do not redock on a title-bar double-click. The
 * second factory yields borderless, topmost windows that cover the primary screen.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace BelteRel
{
    internal class PanelNoScrollOnFocus : Panel
    {
        /// <summary>
        /// Returning the current display origin instead of the focused control's position means
        /// focusing a child never scrolls the panel.
        /// </summary>
        protected override Point ScrollToControl(Control activeControl)
        {
            return DisplayRectangle.Location;
        }
    }



    public class KnightForm : DockContent
    {
        protected WorkspaceManager WorkspaceManager;

        /// <summary>
        /// WorkspaceManager stays null here, so Display needs an instance built with the other
        /// constructor.
        /// </summary>
        public KnightForm()
        {
            Debug.WriteLine("Invalid constructor. Required for build.");
        }

        public KnightForm(WorkspaceManager WorkspaceManager)
        {
            this.WorkspaceManager = WorkspaceManager;
        }

        /// <summary>
        /// Docks into the main form's dock panel using this form's current DockState, so set
        /// DockState before calling.
        /// </summary>
        public void Display()
        {
            Show(WorkspaceManager.MainForm.MainDock, DockState);
        }
    }

    // http://stackoverflow.com/questions/31387940/how-to-create-always-on-top-window-for-dockpanel-suite
    public class CustomFloatWindow : FloatWindow
    {
        public CustomFloatWindow(DockPanel dockPanel, DockPane pane)
            : base(dockPanel, pane)
        {
            FormBorderStyle = FormBorderStyle.Sizable;
            // Stops a double-click on the title bar from docking the window back into the panel.
            DoubleClickTitleBarToDock = false;
        }

        public CustomFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds)
            : base(dockPanel, pane, bounds)
        {
            FormBorderStyle = FormBorderStyle.Sizable;
            DoubleClickTitleBarToDock = false;
        }
    }

    public class CustomFloatWindowFactory : DockPanelExtender.IFloatWindowFactory
    {
        public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds)
        {
            return new CustomFloatWindow(dockPanel, pane, bounds);
        }

        public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane)
        {
            return new CustomFloatWindow(dockPanel, pane);
        }
    }

    // http://stackoverflow.com/questions/31387940/how-to-create-always-on-top-window-for-dockpanel-suite
    public class FullScreenCustomFloatWindow : FloatWindow
    {
        public FullScreenCustomFloatWindow(DockPanel dockPanel, DockPane pane)
            : base(dockPanel, pane)
        {
            TopMost = true;
            FormBorderStyle = FormBorderStyle.None;
            WindowState = FormWindowState.Maximized;
            // Bounds is assigned last, so the window covers the whole primary screen whatever
            // bounds the base constructor received.
            Bounds = Screen.PrimaryScreen.Bounds;
        }

        public FullScreenCustomFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds)
            : base(dockPanel, pane, bounds)
        {
            TopMost = true;
            FormBorderStyle = FormBorderStyle.None;
            WindowState = FormWindowState.Maximized;
            Bounds = Screen.PrimaryScreen.Bounds;
        }
    }

    public class FullScreenCustomFloatWindowFactory : DockPanelExtender.IFloatWindowFactory
    {
        public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds)
        {
            return new FullScreenCustomFloatWindow(dockPanel, pane, bounds);
        }

        public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane)
        {
            return new FullScreenCustomFloatWindow(dockPanel, pane);
        }
    }
}
