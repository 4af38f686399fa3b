/*
 * Wizard page bound to one host port group of a profile path: it loads the stored "mac" range into
 * a text box, previews the range for the base page's quantity while the text is a valid MAC, and
 * on validation removes the parameter when the default is chosen on an optional path or stores the
 * trimmed starting address. A mandatory path keeps the default box cleared and disabled.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using VpxClientCommon.WizardFramework;
using VpxClientCommon.Util;
using EvteTo.net.RBDAutomation.Types;

namespace autodeploy.Wizard.AddProfileTemplate
{
   /// <summary>
   /// Page for one host port group's starting MAC address, stored in the profile path as "mac".
   /// </summary>
   public class TocMacParameter : TocParameter, Parameters
   {
      private Label label1;
      private Label _lblName;
      private Label label2;
      private Label label3;
      private Label _lblRange;
      private TextBox _txtMac;
      private Label _lblMandatory;
      private GroupBox _grpMac;
      private CheckBox _chkDefault;

      public TocMacParameter(TocWizard myBoss, ProfilePath _profilePath)
         : base(myBoss, _profilePath)
      {
         InitializeComponent();
         mSubtitle = "Set Mac Address to HostPortGroup " + profilePath.getHostPortGroup();
         mTocEntry = profilePath.getHostPortGroup() + " (Mac)";
         mTitle = mTocEntry;
      }

      public override void OnActivate()
      {
         try
         {
            // Refilled on each activation from the path's port group.
            _lblName.Text = profilePath.getHostPortGroup();
            ProfileParameter parameter;
            // A path without "mac" is shown from a new default value.
            ProfileParameterValueMacRange value = profilePath.parameters.TryGetValue("mac", out parameter) ?
               parameter.value as ProfileParameterValueMacRange : new ProfileParameterValueMacRange();
            _txtMac.Text = value.startingMacAddress;
            // Called directly because setting the same text again raises no TextChanged.
            showRange();
            if (profilePath.mandatory)
            {
               _chkDefault.Enabled = false;
               _chkDefault.Checked = false;
               _lblMandatory.Visible = true;
            }
            else
            {
               _chkDefault.Enabled = true;
               _lblMandatory.Visible = false;
               // An optional path with an empty stored address is shown as using the default.
               _chkDefault.Checked = (value.startingMacAddress == String.Empty);
            }
            _grpMac.Enabled = !_chkDefault.Checked;
         }
         catch (Exception ex)
         {
            Globals.LogException(ex);
         }
      }

      public override PageValidationResult ValidateData()
      {
         if (!profilePath.mandatory && _chkDefault.Checked)
         {
            profilePath.parameters.Remove("mac");
            return PageValidationResult.Success;
         }
         // "00:50:56:AA:BB:01" passes; dashes or one-digit bytes such as "0:50:56:AA:BB:1" fail.
         if (!macValidate())
         {
            Dialogs.ShowWarning("Mac address is missing or wrong (six hex bytes separated by ':')", "Invalid Input",
             MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
            return PageValidationResult.Error;
         }
         // The indexer replaces any earlier "mac" entry.
         profilePath.parameters["mac"] = new ProfileParameter("mac", new ProfileParameterValueMacRange(_txtMac.Text.Trim()));
         return PageValidationResult.Success;
      }

      private bool macValidate()
      {
         // Anchored at both ends, so any extra characters around the six colon-separated hex pairs
         // make it fail.
         return Regex.IsMatch(_txtMac.Text.Trim(), "^([0-9A-Fa-f]{2}:){5}[0-9A-Fa-f]{2}$");
      }

      private void showRange()
      {
         // Text that is not a valid MAC shows the same placeholder as the designer sets.
         _lblRange.Text = macValidate() ? new ProfileParameterValueMacRange(_txtMac.Text.Trim()).getRange(quantity) : ".....";
      }

      private void _txtMac_TextChanged(object sender, EventArgs e)
      {
         showRange();
      }

      private void _chkDefault_CheckedChanged(object sender, EventArgs e)
      {
         _grpMac.Enabled = !_chkDefault.Checked;
      }

      private void InitializeComponent()
      {
         this.label1 = new Label();
         this._lblName = new Label();
         this.label2 = new Label();
         this.label3 = new Label();
         this._lblRange = new Label();
         this._txtMac = new TextBox();
         this._lblMandatory = new Label();
         this._grpMac = new GroupBox();
         this._chkDefault = new CheckBox();
         this._grpMac.SuspendLayout();
         this.SuspendLayout();
         this.label1.AutoSize = true;
         this.label1.Location = new Point(23, 53);
         this.label1.Text = "Host Port Group :";
         this._lblName.AutoSize = true;
         this._lblName.Font = new Font("Tahoma", 9F, FontStyle.Bold);
         this._lblName.Location = new Point(144, 52);
         this._lblName.Text = "....";
         this.label2.AutoSize = true;
         this.label2.Location = new Point(6, 28);
         this.label2.Text = "Starting Mac Address:";
         this._txtMac.Location = new Point(127, 25);
         this._txtMac.Size = new Size(149, 21);
         this._txtMac.TabIndex = 1;
         this._txtMac.TextChanged += new EventHandler(this._txtMac_TextChanged);
         this.label3.AutoSize = true;
         this.label3.Location = new Point(6, 60);
         this.label3.Text = "Mac Addresses:";
         this._lblRange.AutoSize = true;
         this._lblRange.Location = new Point(127, 60);
         this._lblRange.Text = ".....";
         this._lblMandatory.AutoSize = true;
         this._lblMandatory.Dock = DockStyle.Right;
         this._lblMandatory.Text = "(*Mandatory)";
         this._grpMac.Controls.Add(this.label2);
         this._grpMac.Controls.Add(this._txtMac);
         this._grpMac.Controls.Add(this.label3);
         this._grpMac.Controls.Add(this._lblRange);
         this._grpMac.Location = new Point(26, 130);
         this._grpMac.Size = new Size(499, 93);
         this._grpMac.TabIndex = 1;
         this._grpMac.TabStop = false;
         this._chkDefault.AutoSize = true;
         this._chkDefault.Location = new Point(26, 107);
         this._chkDefault.TabIndex = 0;
         this._chkDefault.Text = "Use default value";
         this._chkDefault.UseVisualStyleBackColor = true;
         this._chkDefault.CheckedChanged += new EventHandler(this._chkDefault_CheckedChanged);
         this.Controls.Add(this._chkDefault);
         this.Controls.Add(this._grpMac);
         this.Controls.Add(this._lblMandatory);
         this.Controls.Add(this._lblName);
         this.Controls.Add(this.label1);
         this.Name = "TocMacParameter";
         this._grpMac.ResumeLayout(false);
         this._grpMac.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();
      }
   }
}
