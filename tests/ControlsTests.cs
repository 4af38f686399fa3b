/*
 * Tests the plug-in's grid controls on the UI thread. An image cell falls back to its column's
 * image, pads its left side for an image of its own, and paints a right-aligned image at the
 * cell's right edge. A filter menu is built from a grid's tagged columns. Clicking its items
 * toggles columns in the filter and changes the filter's description, and its timer fires once
 * after the clicks.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using autodeploy.Controls.GridView;
using Xunit;

namespace AutoDeploy.Tests
{
   /// <summary>
   /// The plug-in's grid controls and filter menu.
   /// </summary>
   public class ControlsTests
   {
      [Fact]
      public void ImageCellPadsForItsOwnImageAndElseShowsTheColumns()
      {
         Ui.Run(() =>
         {
            Bitmap own = new Bitmap(20, 16), columns = new Bitmap(16, 16);
            GridViewEx grid = new GridViewEx();
            grid.DefaultCellStyle.Padding = new Padding(2);
            grid.Columns.Add(new GridViewExImageColumn { Image = columns });
            grid.Rows.Add();
            GridViewExImageCell cell = (GridViewExImageCell)grid.Rows[0].Cells[0];
            Assert.Same(columns, cell.Image);

            cell.Image = own;
            Assert.Same(own, cell.Image);
            // The left padding grows to the own image's width of 20, while the other sides keep
            // the grid's default of 2.
            Assert.Equal(new Padding(20, 2, 2, 2), cell.Style.Padding);
            Assert.Same(own, ((GridViewExImageCell)cell.Clone()).Image);

            cell.Image = null;
            Assert.Same(columns, cell.Image);
            // Clearing the image brings back the column's image and sets the padding to 0 on every
            // side, not to the grid's default of 2.
            Assert.Equal(new Padding(0), cell.Style.Padding);

            // An image on the right, in a column after the first, ends at the cell's right edge.
            Bitmap red = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(red))
               g.Clear(Color.Red);
            grid.Columns.Insert(0, new DataGridViewTextBoxColumn { Width = 120 });
            ((GridViewExImageColumn)grid.Columns[1]).CellImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Right;
            grid.Size = new Size(400, 100);
            grid.Rows.Add();
            GridViewExImageCell right = (GridViewExImageCell)grid.Rows[1].Cells[1];
            right.Image = red;
            right.Value = "x";
            Rectangle bounds = grid.GetCellDisplayRectangle(1, 1, false);
            using (Bitmap shot = new Bitmap(grid.Width, grid.Height))
            {
               grid.DrawToBitmap(shot, new Rectangle(Point.Empty, grid.Size));
               // 8 pixels in from the right edge is the middle of the 16-pixel image, so that
               // pixel must be red.
               Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(bounds.Right - 8, bounds.Top + 8).ToArgb());
            }
         });
      }

      [Fact]
      public void FilterMenuTogglesFilterableColumnsAndTicksOnceAfterClicks()
      {
         filterMenuItem filter = null;
         int ticks = 0;
         Ui.Run(() =>
         {
            GridViewEx grid = new GridViewEx();
            // Only columns tagged true appear in the menu: Status is listed although it is hidden,
            // and Id is left out.
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "_colName", HeaderText = "Name", Tag = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "_colStatus", HeaderText = "Status", Tag = true, Visible = false });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "_colId", HeaderText = "Id" });
            filter = new filterMenuItem(null, grid);
            filter.Tick += delegate { ticks++; };
            Menu.MenuItemCollection items = filter.filterContextMenu.MenuItems;
            Assert.Equal(new[] { "Name", "Status" }, items.Cast<MenuItem>().Select(m => m.Text));
            Assert.Equal("Name contains :", filter.ToString());

            // Name starts on, so clicking Status puts both columns in the filter.
            items[1].PerformClick();
            Assert.Equal(new Dictionary<string, bool> { { "_colName", true }, { "_colStatus", true } }, filter.getFilterMenu());
            Assert.Equal("Name, Status contains :", filter.ToString());
            items[0].PerformClick();
            items[1].PerformClick();
            // With both columns clicked off, the filter describes itself as having no search
            // filter.
            Assert.Equal("No Search Filter", filter.ToString());
         });
         // One-shot: the timer is off once it has ticked.
         Ui.Until(() => ticks > 0, 10);
         Assert.Equal(1, ticks);
         Assert.False(Ui.Run(() => filter.TimerEnabled));
      }
   }
}
