/*
 * A data grid whose rows can be reordered by dragging them with the left mouse button, and which
 * blanks bad cell values instead of throwing. MouseDown records the row under the pointer and a
 * small threshold box around it, MouseMove starts the drag once the pointer leaves that box, and
 * DragDrop removes the recorded row and reinserts it where it is dropped. DataError clears the bad
 * cell, marks its row yellow and suppresses the exception.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UiElements
{
    internal class EditorDgv : DataGridView
    {

        /// <summary>
        /// When true, the next data error shows a message box once and then clears this flag.
        /// </summary>
        bool ShowInvalidDataMessage;
        /// <summary>
        /// Row index under the drop point, or Rows.Count when the drop hits no row.
        /// </summary>
        int dragIndex;
        /// <summary>
        /// Row index pressed in MouseDown; -1 when the press was not on a row.
        /// </summary>
        int fromIndex;
        /// <summary>
        /// Drag threshold box around the press point; Rectangle.Empty when no row was pressed,
        /// which stops MouseMove from starting a drag.
        /// </summary>
        Rectangle dragRect;

        public EditorDgv() : base()
        {

            this.DragDrop += DgvDragDrop;
            this.DragOver += DgvDragOver;
            this.MouseDown += DgvMouseDown;
            this.MouseMove += DgvMouseMove;
            this.DataError += DgvDataErrorDefaultHandler;


        }

        protected void DgvDragDrop(object sender, DragEventArgs e)
        {
            var dgv = (DataGridView)sender;

            Point cp = dgv.PointToClient(new Point(e.X, e.Y));

            dragIndex = dgv.HitTest(cp.X, cp.Y).RowIndex;
            // A drop below the last row hits no row, so the row is aimed at the end of the grid.
            if (dragIndex < 0) dragIndex = dgv.Rows.Count;

            if (e.Effect == DragDropEffects.Move)
            {
                try
                {
                    DataGridViewRow rowToMove = e.Data.GetData(typeof(DataGridViewRow)) as DataGridViewRow;
                    dgv.Rows.RemoveAt(fromIndex);
                    // Example: with 5 rows and a drop below them, dragIndex is 5; after the
                    // removal Count is 4, so the row goes in at index 3. Any exception from the
                    // move is caught and ignored.
                    dgv.Rows.Insert(dragIndex > (dgv.Rows.Count - 1) ? (dgv.Rows.Count - 1) : dragIndex, rowToMove);

                }
                catch (Exception)
                {

                }

            }
        }

        protected void DgvDragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        protected void DgvMouseDown(object sender, MouseEventArgs e)
        {
            var dgv = (DataGridView)sender;
            fromIndex = dgv.HitTest(e.X, e.Y).RowIndex;

            if (fromIndex > -1)
            {
                Size dragSize = SystemInformation.DragSize;

                // The box has the system drag size and is centred on the press point.
                dragRect = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);

            }
            else
                dragRect = Rectangle.Empty;


        }

        protected void DgvMouseMove(object sender, MouseEventArgs e)
        {
            var dgv = (DataGridView)sender;
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left && dragRect != Rectangle.Empty && !dragRect.Contains(e.X, e.Y))
            {
                dgv.DoDragDrop(dgv.Rows[fromIndex], DragDropEffects.Move);
            }
        }

        protected void DgvDataErrorDefaultHandler(object sender, DataGridViewDataErrorEventArgs e)
        {
            if(ShowInvalidDataMessage)
            {
                MessageBox.Show("Project contains invalid data.\n\nCheck all tabs and verify data content is correct.\n\nInvalid entries will be marked.", 
                    "Invalid data detected", 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Information);

                ShowInvalidDataMessage = false;
            }

            var dgv = (DataGridView)sender;
            // Blanking the value and error text, colouring the whole row and setting
            // ThrowException to false lets the grid carry on instead of throwing on the bad value.
            dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = String.Empty;
            dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = String.Empty;
            dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.Yellow;
            e.ThrowException = false;
    }

    }
}
