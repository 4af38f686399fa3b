/*
 * Draws a read-only grid cell that shows an image next to the cell's value text, with the image
 * placed left or right of the text. The Image property falls back to the owning image column's
 * image when the cell has none of its own. Setting an image reserves left padding equal to the
 * image width in the cell style. Paint lets the base class draw first, then draws image and text
 * inside a graphics container clipped to the cell.
 */
using System.Drawing;
using System.Windows.Forms;
using EvteTo.CustomControls.GridViewEx.Columns;
using EvteTo.CustomControls.GridViewEx.Painters;

namespace autodeploy.Controls.GridView
{
   public class GridViewExImageCell : GridViewExCellBase
   {
      /// <summary>
      /// Gap added after the image in the left layout only; the right layout ignores it.
      /// </summary>
      private int textDistance = 10;
      /// <summary>
      /// Size of the cell's own image, reset to an empty size when the image is cleared.
      /// </summary>
      private Size imageSize;
      private Image imageValue;
      private PaintPosition cellImagePosition;

      [System.ComponentModel.Category("Cell Appearance")]
      public PaintPosition CellImagePosition
      {
         get
         {
            return this.cellImagePosition;
         }
         set
         {
            this.cellImagePosition = value;
         }
      }

      [System.ComponentModel.Category("Cell Appearance"),
      System.ComponentModel.DefaultValue(10)]
      public int TextDistance
      {
         get
         {
            return this.textDistance;
         }
         set
         {
            this.textDistance = value;
         }
      }

      [System.ComponentModel.Category("Cell Appearance")]
      public Image Image
      {
         get
         {
            // Outside a GridViewExImageColumn, only the cell's own image can be returned, which
            // may be null.
            if(this.OwningColumn == null || this.OwningTextAndImageColumn == null)
            {
               return this.imageValue;
            }

            // An image set on the cell takes precedence over the column's image.
            if(this.imageValue != null)
            {
               return this.imageValue;
            }

            return this.OwningTextAndImageColumn.Image;
         }
         set
         {
            // Assigning the same reference again does nothing, so padding is not recalculated.
            if(this.imageValue != value)
            {

               // Clearing resets all four padding sides to zero, not just the left side.
               if(value == null)
               {
                  this.imageValue = null;
                  this.imageSize = new Size();
                  this.Style.Padding = new Padding();
               }
               else
               {
                  this.imageValue = value;
                  this.imageSize = value.Size;

                  // Keeps the inherited top, right and bottom padding and replaces only the left
                  // side; for example, a 24px-wide image gives a left padding of 24.
                  Padding padding = this.InheritedStyle.Padding;
                  this.Style.Padding = new Padding(this.imageSize.Width, padding.Top, padding.Right, padding.Bottom);
               }
            }
         }
      }

      public override bool ReadOnly 
      {
         // There is no setter, so editing cannot be turned on for this cell.
         get { return true; }
      }

      private GridViewExImageColumn OwningTextAndImageColumn
      {
         get
         {
            return this.OwningColumn as GridViewExImageColumn;
         }
      }

      public GridViewExImageCell()
      {
      }

      /// <summary>
      /// Copies the private image fields onto the clone, because the base clone cannot reach them;
      /// without this, a cloned cell would lose its image, size and gap.
      /// </summary>
      public override object Clone()
      {
         GridViewExImageCell cell = base.Clone() as GridViewExImageCell;
         cell.imageValue = this.imageValue;
         cell.imageSize = this.imageSize;
         cell.textDistance = this.textDistance;
         cell.CellImagePosition = this.CellImagePosition;
         return cell;
      }

      protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
      {
         base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
         // The container saves the graphics state, so the clip set next is undone by EndContainer
         // and does not affect later drawing.
         System.Drawing.Drawing2D.GraphicsContainer container = graphics.BeginContainer();
         graphics.SetClip(cellBounds);

         // There are four cases: with an image and a value, the layout follows the position; with
         // an image only, the image is drawn at the top-left; with a value only, wrapped text is
         // drawn; with neither, only the base painting remains.
         if(this.Image != null)
         {
            if(value != null)
            {
               // Any position other than Left or Right draws nothing beyond the base painting.
               switch(CellImagePosition)
               {
                  case PaintPosition.Left:
                  {
                     // The image is always scaled to 16x16, whatever its real size. The text
                     // starts at the drawn image width plus textDistance: 16 + 10 = 26px from the
                     // cell's left edge.
                     graphics.DrawImage(this.Image, cellBounds.Location.X + 3, cellBounds.Location.Y, 16, 16);
                     graphics.DrawString(value.ToString(), this.InheritedStyle.Font, new SolidBrush(this.InheritedStyle.ForeColor),
                        cellBounds.Location.X + 16 + this.textDistance, cellBounds.Location.Y);
                     break;
                  }
                  case PaintPosition.Right:
                  {
                     // The 16px image ends at the cell's right edge.
                     graphics.DrawImage(this.Image, cellBounds.Right - 16, cellBounds.Location.Y, 16, 16);
                     // The text starts at the cell's left edge, and textDistance is not applied.
                     graphics.DrawString(value.ToString(), this.InheritedStyle.Font, new SolidBrush(this.InheritedStyle.ForeColor),
                        cellBounds.Location.X, cellBounds.Location.Y);
                     break;
                  }
               }
            }
            else
            {
               // With no value, the image sits flush at the top-left corner, without the 3px
               // offset used in the left layout.
               graphics.DrawImage(this.Image, cellBounds.Location.X, cellBounds.Location.Y, 16, 16);
            }
         }
         else
         {
            if(value != null)
            {
               // The text is drawn into the cell rectangle, so it wraps within the cell bounds.
               graphics.DrawString(value.ToString(), this.InheritedStyle.Font, new SolidBrush(this.InheritedStyle.ForeColor), cellBounds);
            }
         }

         graphics.EndContainer(container);
      }
   }
}
