// Stand-in for the host client's custom controls: tab buttons, views with a header and a button strip, list, tree and grid parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvteTo.CustomControls
{
    public enum ButtonTextOptions
    {
        Center
    }

    public enum ButtonRgnStyle
    {
        Square
    }

    public enum ButtonState
    {
        Normal,
        Down
    }

    public enum ButtonStyle
    {
        StandardButton
    }

    public enum ViewType
    {
        Volatile,
        Persistent
    }

    public enum ViewID
    {
        Overview,
        Detail
    }

    /// <summary>
    /// A flat button; State Down shows it in the down colours (the selected tab).
    /// </summary>
    public class ButtonEx : Button
    {
        private ButtonState mState;
        private Color mTextColor;

        public ButtonEx()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            Padding = Padding.Empty;
        }

        public ButtonState State
        {
            get { return mState; }
            set
            {
                if (mState != ButtonState.Down)
                {
                    mTextColor = ForeColor;
                }
                mState = value;
                BackColor = value == ButtonState.Down ? DownStateColor : NormalStateColor;
                ForeColor = value == ButtonState.Down ? TextDownStateColor : mTextColor;
            }
        }

        public bool AcceptButton { get; set; }
        public bool AntiAliasedText { get; set; }
        public bool AutoArrange { get; set; }
        public Image BackgroundImageEx { get; set; }
        public Color BorderColor { get; set; }
        public ButtonTextOptions ButtonTextOptions { get; set; }
        public Image DownArrowImage { get; set; }
        public Color DownStateColor { get; set; }
        public bool DropDownHitTestAll { get; set; }
        public int DXRgn { get; set; }
        public int GapBorder { get; set; }
        public int GapEx { get; set; }
        public int GapParent { get; set; }
        public int GroupID { get; set; }
        public bool HasBorder { get; set; }
        public bool HasRaisedBorder { get; set; }
        public bool HasSeparator { get; set; }
        public bool HasText { get; set; }
        public string ID { get; set; }
        public int ImageCount { get; set; }
        public string ImageResid { get; set; }
        public Color NormalStateColor { get; set; }
        public ButtonRgnStyle RgnStyle { get; set; }
        public ButtonStyle Style { get; set; }
        public int StyleEx { get; set; }
        public bool TabStyleButton { get; set; }
        public Color TextDisableStateColor { get; set; }
        public Color TextDownStateColor { get; set; }
        public bool TextOnRight { get; set; }
        public Color TextOverStateColor { get; set; }
        public string Tooltip { get; set; }
        public Color TransparentColor { get; set; }
        public bool UseAlphaOnMouseOver { get; set; }
    }

    public class ViewEx : UserControl
    {
        public ViewType ViewType { get; set; }
        public ViewID ViewID { get; set; }
    }

    public class ButtonExCollection : List<ButtonEx>
    {
    }

    public class ViewExCollection : CollectionBase
    {
        public int Add(ViewEx view)
        {
            return List.Add(view);
        }
    }

    /// <summary>
    /// A view with a header band: the header text and, below it, the strip of tab buttons; docked views fill the rest.
    /// </summary>
    public class AutoPropViewBase : ViewEx
    {
        private string mHeaderText;

        public AutoPropViewBase()
        {
            Buttons = new ButtonExCollection();
            Views = new ViewExCollection();
            BorderColor = SystemColors.ControlDark;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public ButtonExCollection Buttons { get; private set; }
        public ViewExCollection Views { get; private set; }
        public bool Active { get; set; }
        public bool AutoUpdateHeaderText { get; set; }
        public Color BorderColor { get; set; }
        public bool BottomSeparator { get; set; }
        public Point ButtonsStartPosition { get; set; }
        public ButtonTextOptions ButtonTextOptions { get; set; }
        public bool CanHideToolbar { get; set; }
        public bool CanShowButtonsTextOptions { get; set; }
        public int GapBetweenButtons { get; set; }

        public string HeaderText
        {
            get { return mHeaderText; }
            set
            {
                mHeaderText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Lays out the buttons left to right in their order, each as wide as its text, and keeps the views below them.
        /// </summary>
        public void Init()
        {
            int x = ButtonsStartPosition.X;
            int height = 0;
            foreach (ButtonEx button in Buttons)
            {
                Size text = TextRenderer.MeasureText(button.Text, button.Font);
                button.Bounds = new Rectangle(x, ButtonsStartPosition.Y, text.Width + 2 * button.GapBorder + 4, Math.Max(button.Height, text.Height + 10));
                x = button.Right + GapBetweenButtons;
                height = Math.Max(height, button.Height);
            }
            Padding = new Padding(0, ButtonsStartPosition.Y + height + 4, 0, 0);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle header = new Rectangle(0, 0, Width, Padding.Top);
            using (Brush brush = new SolidBrush(BorderColor))
            using (Font font = new Font(Font.FontFamily, Font.Size + 3, FontStyle.Bold))
            {
                e.Graphics.FillRectangle(brush, header);
                TextRenderer.DrawText(e.Graphics, HeaderText, font, new Point(ButtonsStartPosition.X, 4), Color.White);
            }
            if (BottomSeparator)
            {
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, header.Bottom - 1, Width, header.Bottom - 1);
            }
        }
    }

    /// <summary>
    /// A list view that shows "Loading..." across its area while Loading is true.
    /// </summary>
    public class ListViewEx : ListView
    {
        private readonly Label mLoadingLabel = new Label();

        public ListViewEx()
        {
            mLoadingLabel.Text = "Loading...";
            mLoadingLabel.TextAlign = ContentAlignment.MiddleCenter;
            mLoadingLabel.Dock = DockStyle.Fill;
            mLoadingLabel.BackColor = SystemColors.Window;
            mLoadingLabel.Visible = false;
            Controls.Add(mLoadingLabel);
        }

        public bool Loading
        {
            get { return mLoadingLabel.Visible; }
            set
            {
                mLoadingLabel.Visible = value;
                if (value)
                {
                    mLoadingLabel.BringToFront();
                }
            }
        }

        public int HeaderControlHeight { get; set; }
    }

    public class TreeViewEx : TreeView
    {
        public bool AntiAliasedText { get; set; }
        public string DisplayMessage { get; set; }
        public bool EnableRedrawOptimizations { get; set; }
        public bool FireNodeAddedEvent { get; set; }
        public bool IsSelectionOnly { get; set; }
        public bool Loading { get; set; }
        public int MaxLengthInlineEditing { get; set; }
        public bool PropagateUp { get; set; }
        public bool TopLevelContextMenu { get; set; }

        private TreeNode selected;

        /// <summary>
        /// Mono drops a tree's selection with its window handle (a closed modal dialog); the client's
        /// tree keeps it, so the wizard's caller can still read the choice.
        /// </summary>
        public new TreeNode SelectedNode
        {
            get { return IsHandleCreated ? base.SelectedNode : selected; }
            set { base.SelectedNode = value; selected = value; }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            selected = e.Node;
            base.OnAfterSelect(e);
        }
    }
}

namespace EvteTo.CustomControls.GridViewEx.Painters
{
    public enum PaintPosition
    {
        Left,
        Right,
        Center
    }
}

namespace EvteTo.CustomControls.GridViewEx.Columns
{
    using EvteTo.CustomControls.GridViewEx.Painters;

    public class GridViewExTextImageColumn : DataGridViewColumn
    {
        public GridViewExTextImageColumn()
            : base(new DataGridViewTextBoxCell())
        {
        }

        public PaintPosition ImagePosition { get; set; }
        public PaintPosition TextPosition { get; set; }
    }

    /// <summary>
    /// Base of the grid's painted cells: paints background and border, the subclass paints the content.
    /// </summary>
    public class GridViewExCellBase : DataGridViewCell
    {
        public override Type FormattedValueType
        {
            get { return typeof(string); }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
            using (Brush brush = new SolidBrush(selected ? cellStyle.SelectionBackColor : cellStyle.BackColor))
            {
                graphics.FillRectangle(brush, cellBounds);
            }
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
        }
    }
}

namespace EvteTo.CustomControls.GridViewEx.Data
{
    public interface IPredefinedValuesList
    {
        Type ValueType { get; }
        object[] GetValues();
    }
}
