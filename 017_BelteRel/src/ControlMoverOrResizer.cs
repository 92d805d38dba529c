using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Lets the mouse move or resize controls of the page designer: a drag from one of a control's
    /// edges resizes it from that edge (the opposite edge stays), a drag from elsewhere moves it
    /// together with the other controls of its group.
    /// </summary>
    public static class ControlMoverOrResizer
    {
        private const int EdgeWidth = 5;

        private class DragState
        {
            public List<Control> Group;
            public bool Dragging;
            public bool Left, Right, Top, Bottom;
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
            State.Left = e.X <= EdgeWidth;
            State.Right = e.X >= control.Width - EdgeWidth;
            State.Top = e.Y <= EdgeWidth;
            State.Bottom = e.Y >= control.Height - EdgeWidth;
            State.Start = e.Location;
        }

        private static void Drag(Control control, MouseEventArgs e)
        {
            DragState State = States[control];
            if (State.Dragging && e.Button != MouseButtons.Left)
            {
                // The button went up where this control could not see it.
                State.Dragging = false;
            }
            if (!State.Dragging)
            {
                bool Left = e.X <= EdgeWidth, Right = e.X >= control.Width - EdgeWidth, Top = e.Y <= EdgeWidth, Bottom = e.Y >= control.Height - EdgeWidth;
                control.Cursor = ((Left && Top) || (Right && Bottom)) ? Cursors.SizeNWSE : ((Right && Top) || (Left && Bottom)) ? Cursors.SizeNESW
                    : (Left || Right) ? Cursors.SizeWE : (Top || Bottom) ? Cursors.SizeNS : Cursors.SizeAll;
                return;
            }

            int DX = e.X - State.Start.X, DY = e.Y - State.Start.Y;
            if (State.Left || State.Right || State.Top || State.Bottom)
            {
                // A left or top edge moves with the mouse while the right or bottom edge stays.
                if (State.Right) { control.Width = System.Math.Max(control.Width + DX, 1); State.Start.X = e.X; }
                else if (State.Left && control.Width - DX >= 1) { control.Left += DX; control.Width -= DX; }
                if (State.Bottom) { control.Height = System.Math.Max(control.Height + DY, 1); State.Start.Y = e.Y; }
                else if (State.Top && control.Height - DY >= 1) { control.Top += DY; control.Height -= DY; }
            }
            else
            {
                foreach (Control C in State.Group.Contains(control) ? State.Group : new List<Control> { control })
                {
                    C.Left += DX;
                    C.Top += DY;
                }
            }
        }
    }
}
