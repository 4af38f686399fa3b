/*
 * Lists the image builder's image profiles in a read-only, single-select grid on a wizard page,
 * and exposes the profile in the chosen row. The constructors set the page's titles. They can also
 * take a profile to leave out of the list, or a deploy rule whose current profile starts out
 * selected. The grid is filled on the first activation only. Each row keeps its ImageProfile
 * object in the hidden Guid column's Tag, and the imageProfile property reads it back from there.
 */
using System;
using System.Windows.Forms;
using autodeploy.Wizard;
using VpxClientCommon.Util;
using VpxClientCommon.WizardFramework;
using EvteTo.net;
using EvteTo.net.ImageBuilder.Types;
using EvteTo.net.RBDAutomation.Types;


namespace autodeploy.Wizard.ApplyESXImage
{
   public class TocImageProfiles : TocWzPage
   {
      /// <summary>
      /// Set after the first FillGrid call, so later activations keep the existing rows and the
      /// user's selection instead of rebuilding them.
      /// </summary>
      private bool initDone;
      private System.ComponentModel.IContainer components;
      private autodeploy.Controls.GridView.GridViewEx _gridImageProfiles;
      private autodeploy.Controls.GridView.GridViewExImageColumn _colName;
      private EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn _colVendor;
      private EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn _colDescription;
      private EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn _colLastModified;
      private autodeploy.Controls.GridView.GridViewExImageColumn _colAcceptanceLevel;
      private autodeploy.Controls.GridView.GridViewExImageColumn _colReadOnly;
      private EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn _colGuid;
      public EvteTo.net.ImageBuilder.Types.SoftwarePackage[] softwarePackage;
      /// <summary>
      /// Profile left out of the grid; null means every profile is listed.
      /// </summary>
      private RemoteImageProfile remoteImageProfile;
      /// <summary>
      /// Rule whose image profile item is preselected; null means nothing is preselected.
      /// </summary>
      private DeployRule deployRule;

      protected override void Dispose( bool disposing )
      {
         if( disposing && components != null )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      #region Component Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this._gridImageProfiles = new autodeploy.Controls.GridView.GridViewEx();
            this._colName = new autodeploy.Controls.GridView.GridViewExImageColumn();
            this._colVendor = new EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn();
            this._colDescription = new EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn();
            this._colLastModified = new EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn();
            this._colAcceptanceLevel = new autodeploy.Controls.GridView.GridViewExImageColumn();
            this._colReadOnly = new autodeploy.Controls.GridView.GridViewExImageColumn();
            this._colGuid = new EvteTo.CustomControls.GridViewEx.Columns.GridViewExTextImageColumn();
            ((System.ComponentModel.ISupportInitialize)(this._gridImageProfiles)).BeginInit();
            this.SuspendLayout();
            // 
            // _gridImageProfiles
            // 
            this._gridImageProfiles.AllowColumnReorder = false;
            this._gridImageProfiles.AllowUserToAddRows = false;
            this._gridImageProfiles.AllowUserToDeleteRows = false;
            this._gridImageProfiles.AllowUserToResizeRows = false;
            this._gridImageProfiles.BackgroundColor = System.Drawing.Color.White;
            this._gridImageProfiles.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._gridImageProfiles.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Transparent;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._gridImageProfiles.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this._gridImageProfiles.ColumnHeadersHeight = 18;
            this._gridImageProfiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._colName,
            this._colVendor,
            this._colDescription,
            this._colLastModified,
            this._colAcceptanceLevel,
            this._colReadOnly,
            this._colGuid});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this._gridImageProfiles.DefaultCellStyle = dataGridViewCellStyle2;
            this._gridImageProfiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridImageProfiles.GridColor = System.Drawing.SystemColors.Window;
            this._gridImageProfiles.Location = new System.Drawing.Point(0, 0);
            this._gridImageProfiles.MultiSelect = false;
            this._gridImageProfiles.Name = "_gridImageProfiles";
            this._gridImageProfiles.ReadOnly = true;
            this._gridImageProfiles.RowBackgroundColorActive = System.Drawing.SystemColors.Window;
            this._gridImageProfiles.RowBackgroundColorDisabled = System.Drawing.SystemColors.Window;
            this._gridImageProfiles.RowBackgroundColorInactive = System.Drawing.SystemColors.Window;
            this._gridImageProfiles.RowHeadersVisible = false;
            this._gridImageProfiles.RowSelectedBorderColorActive = System.Drawing.Color.FromArgb(70, 130, 180);
            this._gridImageProfiles.RowSelectedBorderColorInactive = System.Drawing.Color.FromArgb(76, 134, 183);
            this._gridImageProfiles.RowTemplate.Height = 16;
            this._gridImageProfiles.SelectedCellBorderColor = System.Drawing.Color.FromArgb(0, 0, 255);
            this._gridImageProfiles.SelectedRowBackgroundColorActive = System.Drawing.Color.FromArgb(176, 196, 222);
            this._gridImageProfiles.SelectedRowBackgroundColorInactive = System.Drawing.Color.FromArgb(235, 240, 247);
            this._gridImageProfiles.Size = new System.Drawing.Size(573, 323);
            this._gridImageProfiles.SortColumnBackgroundColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this._gridImageProfiles.TabIndex = 29;
            this._gridImageProfiles.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this._gridImageProfiles_DataError);
            // 
            // _colName
            // 
            this._colName.CellImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Left;
            this._colName.HeaderText = "Name";
            this._colName.Image = null;
            this._colName.Name = "_colName";
            this._colName.ReadOnly = true;
            this._colName.Width = 180;
            // 
            // _colVendor
            // 
            this._colVendor.HeaderText = "Vendor";
            this._colVendor.ImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Left;
            this._colVendor.Name = "_colVendor";
            this._colVendor.ReadOnly = true;
            this._colVendor.TextPosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Left;
            // 
            // _colDescription
            // 
            this._colDescription.HeaderText = "Description";
            this._colDescription.ImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Left;
            this._colDescription.Name = "_colDescription";
            this._colDescription.ReadOnly = true;
            this._colDescription.TextPosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Left;
            this._colDescription.Width = 250;
            // 
            // _colLastModified
            // 
            this._colLastModified.HeaderText = "Last Modified";
            this._colLastModified.ImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Left;
            this._colLastModified.Name = "_colLastModified";
            this._colLastModified.ReadOnly = true;
            this._colLastModified.TextPosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Left;
            this._colLastModified.Width = 160;
            // 
            // _colAcceptanceLevel
            // 
            this._colAcceptanceLevel.CellImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Left;
            this._colAcceptanceLevel.HeaderText = "Acceptance Level";
            this._colAcceptanceLevel.Image = null;
            this._colAcceptanceLevel.Name = "_colAcceptanceLevel";
            this._colAcceptanceLevel.ReadOnly = true;
            this._colAcceptanceLevel.Width = 120;
            // 
            // _colReadOnly
            // 
            this._colReadOnly.CellImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Left;
            this._colReadOnly.HeaderText = "Read Only";
            this._colReadOnly.Image = null;
            this._colReadOnly.Name = "_colReadOnly";
            this._colReadOnly.ReadOnly = true;
            this._colReadOnly.Width = 70;
            // 
            // _colGuid
            // 
            this._colGuid.HeaderText = "Guid";
            this._colGuid.ImagePosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Left;
            this._colGuid.Name = "_colGuid";
            this._colGuid.ReadOnly = true;
            this._colGuid.TextPosition = EvteTo.CustomControls.GridViewEx.Painters.PaintPosition.Left;
            this._colGuid.Visible = false;
            // 
            // TocImageProfiles
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gridImageProfiles);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.Name = "TocImageProfiles";
            this.Size = new System.Drawing.Size(573, 323);
            ((System.ComponentModel.ISupportInitialize)(this._gridImageProfiles)).EndInit();
            this.ResumeLayout(false);

      }
      #endregion

      public TocImageProfiles()
      {
         // This call is required by the Windows.Forms Designer.
         InitializeComponent();
      }

      public TocImageProfiles( TocWizard myBoss, RemoteImageProfile _remoteImageProfile )
         : this()
      {
         mTocEntry = "Image Profile";
         mSubtitle = "Choose Image Profile";
         mTitle = "Image Profile";
         mWizard = myBoss;

         remoteImageProfile = _remoteImageProfile;
      }

      public TocImageProfiles( TocWizard myBoss )
         : this( myBoss, (RemoteImageProfile)null )
      {
      }

      /// <summary>
      /// Chains through the one-argument constructor, so remoteImageProfile stays null and no
      /// profile is excluded.
      /// </summary>
      public TocImageProfiles( TocWizard myBoss, DeployRule _deployRule )
         : this( myBoss )
      {
         deployRule = _deployRule;
      }

      /// <summary>
      /// FillGrid runs at most once per page instance, even if the page is activated many times.
      /// </summary>
      public override void OnActivate()
      {
         if (initDone)
            return;

         FillGrid();
         initDone = true;
      }
      /// <summary>
      /// Always succeeds, so moving on is not blocked even when no row is selected; callers must
      /// handle imageProfile returning null.
      /// </summary>
      public override PageValidationResult ValidateData()
      {
         return PageValidationResult.Success;
      }
      #region Private Methods
      
      private void FillGrid()
      {
         try
         {
            System.Collections.Generic.List<ImageProfile> allImageProfiles = Globals.imageBuilder.GetProfiles();
            // Existing rows are cleared before the profiles are added again, so a refill does not
            // duplicate rows.
            _gridImageProfiles.Rows.Clear();
            int index;
            foreach (ImageProfile profile in allImageProfiles)
            {
               // The profile already in use is left out so it can't be picked again; a rule's
               // wizard passes none, so every profile is listed.
               if (remoteImageProfile == null || profile.ProfileId != remoteImageProfile.ProfileId)
               {
                  // Rows.Add returns the new row's index, and the cells below are set through that
                  // index.
                  index = _gridImageProfiles.Rows.Add();
                  _gridImageProfiles.Rows[index].Cells["_colName"].Value = profile.Name;
                  _gridImageProfiles.Rows[index].Cells["_colVendor"].Value = profile.Vendor;
                  _gridImageProfiles.Rows[index].Cells["_colAcceptanceLevel"].Value = profile.AcceptanceLevel.ToString();
                  // Rows for profiles that are not read-only get no image in this cell.
                  if (profile.ReadOnly)
                  {
                     (_gridImageProfiles.Rows[index].Cells["_colReadOnly"] as autodeploy.Controls.GridView.GridViewExImageCell).Image = autodeploy.Properties.Resources.selected;
                  }
                  _gridImageProfiles.Rows[index].Cells["_colLastModified"].Value = profile.ModifiedTime.ToString();
                  _gridImageProfiles.Rows[index].Cells["_colDescription"].Value = profile.Description;
                  _gridImageProfiles.Rows[index].Cells["_colGuid"].Value = profile.ProfileId;
                  // The profile object itself is stored here, so the selection can be mapped back
                  // to a profile without looking it up by its id.
                  _gridImageProfiles.Rows[index].Cells["_colGuid"].Tag = profile;
                  // An edited rule starts with its current profile selected.
                  if (deployRule != null)
                  {
                     foreach (object item in deployRule.ItemList)
                     {
                        if (item is RemoteImageProfile && ((RemoteImageProfile)item).ProfileId == profile.ProfileId)
                           _gridImageProfiles.Rows[index].Selected = true;
                     }
                  }
               }
            }
         }
         catch (Exception e)
         {
            // The exception is caught inside FillGrid, so OnActivate still sets initDone and the
            // grid is not filled again on a later activation.
            Globals.LogException(e);
            Dialogs.ShowException(e);
         }
      }

      #endregion

      public ImageProfile imageProfile
      {
         get
         {
            // MultiSelect is off, so only the first selected row matters; the property returns
            // null when nothing is selected, for example when the list is empty.
            if( _gridImageProfiles.SelectedRows.Count > 0 )
               return (ImageProfile)_gridImageProfiles.SelectedRows[0].Cells["_colGuid"].Tag;
            else
               return null;
         }
      }

      /// <summary>
      /// Having a DataError handler stops DataGridView from showing its default error dialog; this
      /// handler ignores the errors.
      /// </summary>
      private void _gridImageProfiles_DataError( object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e )
      {
      }
   }

}
