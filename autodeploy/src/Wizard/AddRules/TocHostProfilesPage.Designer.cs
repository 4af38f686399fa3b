namespace autodeploy.Wizard.AddRules {
    using System.Windows.Forms;
    using autodeploy.Controls.GridView;
    using System;
    using System.Drawing;

    public partial class TocHostProfilesPage : VpxClientCommon.WizardFramework.TocWzPage {

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			this._gridProfiles = new GridViewEx();
			this._colInherited = new GridViewExImageColumn();
			this._colName = new GridViewExImageColumn();
            this._colDescription = new EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn();
            this._colCreated = new EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn();
			this._colModified = new EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn();
			this.gridViewExImageColumn1 = new GridViewExImageColumn();
			this.gridViewExImageColumn2 = new GridViewExImageColumn();
			((System.ComponentModel.ISupportInitialize)(this._gridProfiles)).BeginInit();
			this.SuspendLayout();
			// 
			// _gridProfiles
			// 
			this._gridProfiles.AllowColumnReorder = false;
			dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle.BackColor = System.Drawing.Color.Transparent;
			dataGridViewCellStyle.Font = new System.Drawing.Font("Tahoma", 8.25F);
			dataGridViewCellStyle.ForeColor = SystemColors.WindowText;
			dataGridViewCellStyle.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle.WrapMode = DataGridViewTriState.True;
			this._gridProfiles.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
			this._gridProfiles.Columns.AddRange(new DataGridViewColumn[] {
            this._colInherited,
            this._colName,
            this._colDescription,
            this._colCreated,
            this._colModified});
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F);
			dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = Color.Black;
			dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
			this._gridProfiles.DefaultCellStyle = dataGridViewCellStyle2;
			this._gridProfiles.Dock = DockStyle.Fill;
			this._gridProfiles.GridColor = SystemColors.Window;
			this._gridProfiles.Location = new System.Drawing.Point(0, 0);
			this._gridProfiles.Name = "_gridProfiles";
			this._gridProfiles.ReadOnly = true;
			this._gridProfiles.RowBackgroundColorActive = SystemColors.Window;
			this._gridProfiles.RowBackgroundColorDisabled = SystemColors.Window;
			this._gridProfiles.RowBackgroundColorInactive = SystemColors.Window;
			this._gridProfiles.RowSelectedBorderColorActive = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(130)))), ((int)(((byte)(180)))));
			this._gridProfiles.RowSelectedBorderColorInactive = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(134)))), ((int)(((byte)(183)))));
			this._gridProfiles.RowTemplate.Height = 16;
			this._gridProfiles.ColumnHeadersHeight = 18;
			this._gridProfiles.SelectedCellBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
			this._gridProfiles.SelectedRowBackgroundColorActive = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(196)))), ((int)(((byte)(222)))));
			this._gridProfiles.SelectedRowBackgroundColorInactive = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(240)))), ((int)(((byte)(247)))));
			this._gridProfiles.Size = new System.Drawing.Size(580, 399);
			this._gridProfiles.SortColumnBackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
			this._gridProfiles.MultiSelect = false;
			this._gridProfiles.BackgroundColor = Color.White;
			this._gridProfiles.BorderStyle = BorderStyle.None;
			this._gridProfiles.CellBorderStyle = DataGridViewCellBorderStyle.None;
			this._gridProfiles.RowHeadersVisible = false;
			this._gridProfiles.TabIndex = 27;
			this._gridProfiles.DataError += new DataGridViewDataErrorEventHandler(gridProfiles_DataError);
			this._gridProfiles.SelectionChanged += new EventHandler(GridProfiles_SelectionChanged);
			this._gridProfiles.AllowUserToAddRows = false;
			this._gridProfiles.AllowUserToDeleteRows = false;
			this._gridProfiles.AllowUserToResizeRows = false;
			// 
			// _colInherited
			// 
			this._colInherited.CellImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Center;
			this._colInherited.HeaderText = "Inherited";
			this._colInherited.Image = null;
			this._colInherited.Name = "_colInherited";
			this._colInherited.ReadOnly = true;
			this._colInherited.Width = 55;
			// 
			// _colName
			// 
			this._colName.CellImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Center;
			this._colName.HeaderText = "Name";
			this._colName.Image = null;
			this._colName.Name = "_colName";
			this._colName.ReadOnly = true;
			this._colName.Width = 130;
			// 
			// _colDescription
			// 
			this._colDescription.HeaderText = "Description";
			this._colDescription.ImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Center;
			this._colDescription.Name = "_colDescription";
			this._colDescription.ReadOnly = true;
			this._colDescription.TextPosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Center;
			this._colDescription.Width = 200;
			// 
			// _colCreated
			// 
			this._colCreated.HeaderText = "Created";
			this._colCreated.ImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Center;
			this._colCreated.Name = "_colCreated";
			this._colCreated.ReadOnly = true;
			this._colCreated.TextPosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Center;
            this._colCreated.Width = 120;
			// 
			// _colModified
			// 
			this._colModified.HeaderText = "Modified";
			this._colModified.ImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Center;
			this._colModified.Name = "_colModified";
			this._colModified.ReadOnly = true;
			this._colModified.TextPosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Center;
            this._colModified.Width = 120;
			// 
			// gridViewExImageColumn1
			// 
			this.gridViewExImageColumn1.CellImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Center;
			this.gridViewExImageColumn1.HeaderText = "Inherited";
			this.gridViewExImageColumn1.Image = null;
			this.gridViewExImageColumn1.Name = "gridViewExImageColumn1";
			this.gridViewExImageColumn1.ReadOnly = true;
			this.gridViewExImageColumn1.Width = 55;
			// 
			// gridViewExImageColumn2
			// 
			this.gridViewExImageColumn2.CellImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Center;
			this.gridViewExImageColumn2.HeaderText = "Name";
			this.gridViewExImageColumn2.Image = null;
			this.gridViewExImageColumn2.Name = "gridViewExImageColumn2";
            this.gridViewExImageColumn2.ReadOnly = true;
			this.gridViewExImageColumn2.Width = 130;
			// 
			// TocHostProfilesPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._gridProfiles);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.Name = "TocHostProfilesPage";
			this.Size = new System.Drawing.Size(580, 399);
			((System.ComponentModel.ISupportInitialize)(this._gridProfiles)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

        private GridViewEx _gridProfiles;
        private GridViewExImageColumn gridViewExImageColumn1;
        private GridViewExImageColumn gridViewExImageColumn2;
        private GridViewExImageColumn _colInherited;
        private GridViewExImageColumn _colName;
        private EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn _colDescription;
        private EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn _colCreated;
        private EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn _colModified;

    }

}
