/*
 * Wizard page that shows an image profile's name, vendor, description, acceptance level and
 * read-only flag in editable controls, prefilled from the profile passed in. The properties read
 * the controls' current values back. The combo box gets every AcceptanceLevels value before the
 * profile's level is assigned, so that the assignment can match an item. ValidateData holds the
 * wizard on this step, with a warning, while the trimmed name is empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VpxClientCommon.WizardFramework;
using VpxClientCommon.Util;
using EvteTo.net.ImageBuilder.Types;

namespace autodeploy.Wizard.cloneProfile
{
   /// <summary>
   /// The values of the clone, prefilled from the profile that is cloned.
   /// </summary>
   public class TocCloneImagePage : TocWzPage
   {
      private Label label1;
      private Label label2;
      private Label label3;
      private Label label4;
      private TextBox _txtName;
      private TextBox _txtVendor;
      private TextBox _txtDescription;
      private ComboBox _cmbAcceptanceLevel;
      private CheckBox _chkReadOnly;

      public TocCloneImagePage(TocWizard myBoss, ImageProfile profile)
      {
         InitializeComponent();
         mTitle = "Image Profile";
         mSubtitle = "Name and describe the new image profile";
         mTocEntry = "Image Profile";
         mWizard = myBoss;
         // Must come before the AcceptanceLevel assignment below, because setting SelectedItem to
         // a value that is not among the Items selects nothing.
         foreach (AcceptanceLevels level in Enum.GetValues(typeof(AcceptanceLevels)))
         {
            _cmbAcceptanceLevel.Items.Add(level);
         }
         imageName = profile.Name;
         Vendor = profile.Vendor;
         Description = profile.Description;
         AcceptanceLevel = profile.AcceptanceLevel;
         ReadOnly = profile.ReadOnly;
      }

      public string imageName
      {
         // Only the name is trimmed; the vendor and description properties return the text exactly
         // as typed.
         get { return _txtName.Text.Trim(); }
         set { _txtName.Text = value; }
      }

      public string Vendor
      {
         get { return _txtVendor.Text; }
         set { _txtVendor.Text = value; }
      }

      public string Description
      {
         get { return _txtDescription.Text; }
         set { _txtDescription.Text = value; }
      }

      public bool ReadOnly
      {
         get { return _chkReadOnly.Checked; }
         set { _chkReadOnly.Checked = value; }
      }

      public AcceptanceLevels AcceptanceLevel
      {
         // Items hold boxed enum values, so the selected item unboxes straight back to
         // AcceptanceLevels.
         get { return (AcceptanceLevels)_cmbAcceptanceLevel.SelectedItem; }
         set { _cmbAcceptanceLevel.SelectedItem = value; }
      }

      public override PageValidationResult ValidateData()
      {
         if (imageName == String.Empty)
         {
            Dialogs.ShowWarning("Image profile name is missing", "Invalid Input", MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
            return PageValidationResult.Error;
         }
         return PageValidationResult.Success;
      }

      private void InitializeComponent()
      {
         this.label1 = new Label();
         this.label2 = new Label();
         this.label3 = new Label();
         this.label4 = new Label();
         this._txtName = new TextBox();
         this._txtVendor = new TextBox();
         this._txtDescription = new TextBox();
         this._cmbAcceptanceLevel = new ComboBox();
         this._chkReadOnly = new CheckBox();
         this.SuspendLayout();
         this.label1.AutoSize = true;
         this.label1.Location = new Point(14, 23);
         this.label1.Text = "Name:";
         this._txtName.Location = new Point(121, 20);
         this._txtName.Size = new Size(270, 21);
         this._txtName.TabIndex = 0;
         this.label2.AutoSize = true;
         this.label2.Location = new Point(14, 55);
         this.label2.Text = "Vendor:";
         this._txtVendor.Location = new Point(121, 52);
         this._txtVendor.Size = new Size(270, 21);
         this._txtVendor.TabIndex = 1;
         this.label3.AutoSize = true;
         this.label3.Location = new Point(14, 87);
         this.label3.Text = "Description:";
         this._txtDescription.Location = new Point(121, 84);
         this._txtDescription.Multiline = true;
         this._txtDescription.ScrollBars = ScrollBars.Vertical;
         this._txtDescription.Size = new Size(270, 100);
         this._txtDescription.TabIndex = 2;
         this.label4.AutoSize = true;
         this.label4.Location = new Point(14, 203);
         this.label4.Text = "Acceptance Level:";
         this._cmbAcceptanceLevel.DropDownStyle = ComboBoxStyle.DropDownList;
         this._cmbAcceptanceLevel.Location = new Point(121, 200);
         this._cmbAcceptanceLevel.Size = new Size(180, 21);
         this._cmbAcceptanceLevel.TabIndex = 3;
         this._chkReadOnly.AutoSize = true;
         this._chkReadOnly.Location = new Point(121, 236);
         this._chkReadOnly.TabIndex = 4;
         this._chkReadOnly.Text = "Read only";
         this._chkReadOnly.UseVisualStyleBackColor = true;
         this.AutoScaleDimensions = new SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.Font;
         this.Controls.Add(this.label1);
         this.Controls.Add(this._txtName);
         this.Controls.Add(this.label2);
         this.Controls.Add(this._txtVendor);
         this.Controls.Add(this.label3);
         this.Controls.Add(this._txtDescription);
         this.Controls.Add(this.label4);
         this.Controls.Add(this._cmbAcceptanceLevel);
         this.Controls.Add(this._chkReadOnly);
         this.Font = new Font("Tahoma", 8.25F);
         this.Name = "TocCloneImagePage";
         this.Size = new Size(435, 307);
         this.ResumeLayout(false);
         this.PerformLayout();
      }
   }
}
