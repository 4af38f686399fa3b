/*
 * Data grid that selects whole rows, raises new rows to a height at which Mono draws their text,
 * picks cell and selection colours at formatting time from enabled state, sort column and focus,
 * and frames each selected row; entering or leaving the grid repaints it so the focus-dependent
 * colours follow.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace autodeploy.Controls.GridView
{
   /// <summary>
   /// Grid that selects whole rows and paints them with its own colours: the "Active" ones while
   /// it has the focus, the "Inactive" ones otherwise.
   /// </summary>
   public class GridViewEx : DataGridView
   {
      public Color RowBackgroundColorActive { get; set; } = SystemColors.Window;
      public Color RowBackgroundColorDisabled { get; set; } = SystemColors.Control;
      public Color RowBackgroundColorInactive { get; set; } = SystemColors.Window;
      public Color RowSelectedBorderColorActive { get; set; } = SystemColors.Highlight;
      public Color RowSelectedBorderColorInactive { get; set; } = SystemColors.ControlDark;
      public Color SelectedCellBorderColor { get; set; } = SystemColors.Highlight;
      public Color SelectedRowBackgroundColorActive { get; set; } = SystemColors.Highlight;
      public Color SelectedRowBackgroundColorInactive { get; set; } = SystemColors.Control;
      public Color SortColumnBackgroundColor { get; set; } = SystemColors.Window;

      public bool AllowColumnReorder
      {
         get { return this.AllowUserToOrderColumns; }
         set { this.AllowUserToOrderColumns = value; }
      }

      public GridViewEx()
      {
         this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      }

      /// <summary>
      /// Mono draws no cell text in a row lower than the font's height plus 5, so such rows are raised.
      /// </summary>
      protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
      {
         // With a font 13 pixels high, any added row lower than 18 pixels is raised to 18; a null
         // cell style font falls back to the grid's font.
         int min = (this.DefaultCellStyle.Font ?? this.Font).Height + 5;
         for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
         {
            if (this.Rows[i].Height < min)
               this.Rows[i].Height = min;
         }
         base.OnRowsAdded(e);
      }

      protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
      {
         // ContainsFocus also holds while a child control such as a cell editor has the focus.
         bool active = this.ContainsFocus;
         // Disabled wins over the sort column, which wins over the focus colours.
         if (!this.Enabled)
            e.CellStyle.BackColor = this.RowBackgroundColorDisabled;
         else if (this.SortedColumn != null && this.SortedColumn.Index == e.ColumnIndex)
            e.CellStyle.BackColor = this.SortColumnBackgroundColor;
         else
            e.CellStyle.BackColor = active ? this.RowBackgroundColorActive : this.RowBackgroundColorInactive;
         e.CellStyle.SelectionBackColor = active ? this.SelectedRowBackgroundColorActive : this.SelectedRowBackgroundColorInactive;
         base.OnCellFormatting(e);
      }

      // Frames the selected row.
      protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
      {
         // The base painting runs first, so the frame lies over the row's cells.
         base.OnRowPostPaint(e);
         if ((e.State & DataGridViewElementStates.Selected) == 0)
            return;
         Rectangle r = e.RowBounds;
         // DrawRectangle covers width plus one pixels, hence the minus one to stay inside the row
         // bounds.
         using (Pen pen = new Pen(this.ContainsFocus ? this.RowSelectedBorderColorActive : this.RowSelectedBorderColorInactive))
            e.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
      }

      protected override void OnEnter(EventArgs e)
      {
         base.OnEnter(e);
         // Colours are only chosen while painting, so the whole grid is repainted when the focus
         // comes or goes.
         this.Invalidate();
      }

      protected override void OnLeave(EventArgs e)
      {
         base.OnLeave(e);
         this.Invalidate();
      }
   }
}
