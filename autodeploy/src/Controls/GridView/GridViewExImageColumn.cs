using System.Drawing;
using System.Windows.Forms;
using EvteTo.CustomControls.GridViewEx.Painters;

namespace autodeploy.Controls.GridView
{
   /// <summary>
   /// Column of GridViewExImageCell. Its Image is drawn in every cell that has no image of its own.
   /// </summary>
   public class GridViewExImageColumn : DataGridViewColumn
   {
      private Image image;

      public GridViewExImageColumn()
         : base(new GridViewExImageCell())
      {
      }

      // Kept on the cell template, which the cells of new rows are copied from.
      public PaintPosition CellImagePosition
      {
         get { return ((GridViewExImageCell)this.CellTemplate).CellImagePosition; }
         set { ((GridViewExImageCell)this.CellTemplate).CellImagePosition = value; }
      }

      public Image Image
      {
         get { return this.image; }
         set
         {
            this.image = value;
            if (this.DataGridView != null)
               this.DataGridView.InvalidateColumn(this.Index);
         }
      }
   }
}
