/*
 * Grid that routes row selection and dragging through its row-header column. Mouse moves reach the
 * base handler, and with it the MouseMove event, only while the pointer is over the row headers. A
 * header click switches to full-row selection and a cell click switches to cell selection. Each
 * row header is painted with its 1-based position.
 */
using System.Windows.Forms;
using System.Drawing;

namespace eWS2300
{
    class DataGridViewEx : DataGridView
    {
        /// <summary>
        /// A Ctrl or Shift header click clears this flag. The next plain header click on a
        /// selection is then swallowed and sets the flag again, so a multi-row selection survives
        /// one click, for example to start a drag.
        /// </summary>
        private bool deselectRows = true;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (HitTest(e.X, e.Y).ColumnIndex == -1)
                base.OnMouseMove(e);
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == -1)
            {
                SelectionMode = DataGridViewSelectionMode.FullRowSelect;

                if (ModifierKeys == Keys.Control || ModifierKeys == Keys.Shift ||
                    SelectedRows.Count == 0)
                {
                    deselectRows = false;
                    base.OnCellMouseDown(e);
                }
                else
                {
                    if (SelectedRows.Count > 0)
                    {
                        if (deselectRows == true)
                            base.OnCellMouseDown(e);
                        else
                            deselectRows = true;
                    }
                }
            }
            else
            {
                SelectionMode = DataGridViewSelectionMode.CellSelect;
                base.OnCellMouseDown(e);
            }
        }

        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            SolidBrush brush = new SolidBrush(Color.Black);
            // RowIndex is the grid position, so the numbers follow the displayed order. The text
            // is drawn at an offset of 15 and 4 pixels inside the row bounds, using the header
            // font.
            e.Graphics.DrawString((e.RowIndex + 1).ToString(), this.RowHeadersDefaultCellStyle.Font, brush,
                    new PointF(e.RowBounds.Location.X + 15, e.RowBounds.Location.Y + 4));
            brush.Dispose();

            base.OnRowPostPaint(e);
        }
    }
}
