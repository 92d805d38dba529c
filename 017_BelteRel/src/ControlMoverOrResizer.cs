using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Lets the mouse move or resize controls of the page designer: a drag from a control's
    /// bottom or right edge resizes it, a drag from elsewhere moves it together with the other
    /// controls of its group.
    /// </summary>
    public static class ControlMoverOrResizer
    {
        private const int EdgeWidth = 5;

        private class DragState
        {
            public List<Control> Group;
            public bool Dragging;
            public bool ResizeWidth;
            public bool ResizeHeight;
            public Point Start;
        }

        private static Dictionary<Control, DragState> States = new Dictionary<Control, DragState>();

        public static void Init(Control control, List<Control> group)
        {
            if (States.ContainsKey(control))
            {
                States[control].Group = group;
                return;
            }

            States[control] = new DragState { Group = group };
            control.MouseDown += (s, e) => StartDrag(control, e);
            control.MouseMove += (s, e) => Drag(control, e);
            control.MouseUp += (s, e) => States[control].Dragging = false;
            control.Disposed += (s, e) => States.Remove(control);
        }

        private static void StartDrag(Control control, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            DragState State = States[control];
            State.Dragging = true;
            State.ResizeWidth = e.X >= control.Width - EdgeWidth;
            State.ResizeHeight = e.Y >= control.Height - EdgeWidth;
            State.Start = e.Location;
        }

        private static void Drag(Control control, MouseEventArgs e)
        {
            DragState State = States[control];
            if (!State.Dragging)
            {
                bool Right = e.X >= control.Width - EdgeWidth, Bottom = e.Y >= control.Height - EdgeWidth;
                control.Cursor = (Right && Bottom) ? Cursors.SizeNWSE : Right ? Cursors.SizeWE : Bottom ? Cursors.SizeNS : Cursors.SizeAll;
                return;
            }

            if (State.ResizeWidth || State.ResizeHeight)
            {
                if (State.ResizeWidth) control.Width = System.Math.Max(e.X, 1);
                if (State.ResizeHeight) control.Height = System.Math.Max(e.Y, 1);
            }
            else
            {
                int DX = e.X - State.Start.X, DY = e.Y - State.Start.Y;
                foreach (Control C in State.Group.Contains(control) ? State.Group : new List<Control> { control })
                {
                    C.Left += DX;
                    C.Top += DY;
                }
            }
        }
    }
}
