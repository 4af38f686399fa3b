/*
 * Wizard page that loads the profile path's "hostName" parameter into a prefix box and a start
 * number, previews the names for the base page's quantity, and on validation either removes the
 * parameter (default chosen on an optional path) or stores the trimmed prefix and number. A
 * mandatory path keeps the default box cleared and disabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VpxClientCommon.WizardFramework;
using VpxClientCommon.Util;
using EvteTo.net.RBDAutomation.Types;

namespace autodeploy.Wizard.AddProfileTemplate
{
   /// <summary>
   /// Page for the host names ("hostName"): a prefix and a number counting up per host.
   /// </summary>
   public class TocHostNameParameter : TocParameter, Parameters
   {
      private Label label1;
      private Label label2;
      private Label label3;
      private Label _lblRange;
      private TextBox _txtPrefix;
      private NumericUpDown _numStart;
      private Label _lblMandatory;
      private GroupBox _grpName;
      private CheckBox _chkDefault;

      public TocHostNameParameter(TocWizard myBoss, ProfilePath _profilePath)
         : base(myBoss, _profilePath)
      {
         InitializeComponent();
         mSubtitle = "Set the host name of each host";
         mTocEntry = "Host Name";
         mTitle = mTocEntry;
      }

      public override void OnActivate()
      {
         try
         {
            ProfileParameter parameter;
            // A path without "hostName" is shown from a new default value.
            ProfileParameterValueHostName value = profilePath.parameters.TryGetValue("hostName", out parameter) ?
               parameter.value as ProfileParameterValueHostName : new ProfileParameterValueHostName();
            _txtPrefix.Text = value.prefix;
            _numStart.Value = value.startingNumber;
            // Called directly because setting the same text or number again raises no change
            // event.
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
               // An optional path whose stored prefix is empty is shown as using the default.
               _chkDefault.Checked = (value.prefix == String.Empty);
            }
            _grpName.Enabled = !_chkDefault.Checked;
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
            // Removing rather than storing an empty value leaves the parameter out of the path.
            profilePath.parameters.Remove("hostName");
            return PageValidationResult.Success;
         }
         if (_txtPrefix.Text.Trim() == String.Empty)
         {
            Dialogs.ShowWarning("Host name is missing", "Invalid Input", MessageBoxButtons.OK,
             MessageBoxDefaultButton.Button1);
            return PageValidationResult.Error;
         }
         // The indexer replaces any earlier "hostName" entry.
         profilePath.parameters["hostName"] = new ProfileParameter("hostName", getValue());
         return PageValidationResult.Success;
      }

      private ProfileParameterValueHostName getValue()
      {
         ProfileParameterValueHostName value = new ProfileParameterValueHostName();
         value.prefix = _txtPrefix.Text.Trim();
         // The up-down's maximum of 99999 keeps the cast within int.
         value.startingNumber = (int)_numStart.Value;
         return value;
      }

      private void showRange()
      {
         // The preview is whatever getRange gives for the typed prefix, start and quantity,
         // recomputed on every edit.
         _lblRange.Text = getValue().getRange(quantity);
      }

      /// <summary>
      /// Also wired to the start number's ValueChanged, so either edit refreshes the preview.
      /// </summary>
      private void _txtPrefix_TextChanged(object sender, EventArgs e)
      {
         showRange();
      }

      private void _chkDefault_CheckedChanged(object sender, EventArgs e)
      {
         _grpName.Enabled = !_chkDefault.Checked;
      }

      private void InitializeComponent()
      {
         this.label1 = new Label();
         this.label2 = new Label();
         this.label3 = new Label();
         this._lblRange = new Label();
         this._txtPrefix = new TextBox();
         this._numStart = new NumericUpDown();
         this._lblMandatory = new Label();
         this._grpName = new GroupBox();
         this._chkDefault = new CheckBox();
         ((System.ComponentModel.ISupportInitialize)(this._numStart)).BeginInit();
         this._grpName.SuspendLayout();
         this.SuspendLayout();
         this.label1.AutoSize = true;
         this.label1.Location = new Point(6, 28);
         this.label1.Text = "Prefix:";
         this._txtPrefix.Location = new Point(127, 25);
         this._txtPrefix.Size = new Size(149, 21);
         this._txtPrefix.TabIndex = 1;
         this._txtPrefix.TextChanged += new EventHandler(this._txtPrefix_TextChanged);
         this.label2.AutoSize = true;
         this.label2.Location = new Point(6, 60);
         this.label2.Text = "Starting number:";
         this._numStart.Location = new Point(127, 57);
         this._numStart.Maximum = 99999;
         this._numStart.Size = new Size(100, 21);
         this._numStart.TabIndex = 2;
         this._numStart.ValueChanged += new EventHandler(this._txtPrefix_TextChanged);
         this.label3.AutoSize = true;
         this.label3.Location = new Point(6, 92);
         this.label3.Text = "Host names:";
         this._lblRange.AutoSize = true;
         this._lblRange.Location = new Point(127, 92);
         this._lblRange.Text = ".....";
         this._lblMandatory.AutoSize = true;
         this._lblMandatory.Dock = DockStyle.Right;
         this._lblMandatory.Text = "(*Mandatory)";
         this._grpName.Controls.Add(this.label1);
         this._grpName.Controls.Add(this._txtPrefix);
         this._grpName.Controls.Add(this.label2);
         this._grpName.Controls.Add(this._numStart);
         this._grpName.Controls.Add(this.label3);
         this._grpName.Controls.Add(this._lblRange);
         this._grpName.Location = new Point(26, 130);
         this._grpName.Size = new Size(499, 123);
         this._grpName.TabIndex = 1;
         this._grpName.TabStop = false;
         this._chkDefault.AutoSize = true;
         this._chkDefault.Location = new Point(26, 107);
         this._chkDefault.TabIndex = 0;
         this._chkDefault.Text = "Use default value";
         this._chkDefault.UseVisualStyleBackColor = true;
         this._chkDefault.CheckedChanged += new EventHandler(this._chkDefault_CheckedChanged);
         this.Controls.Add(this._chkDefault);
         this.Controls.Add(this._grpName);
         this.Controls.Add(this._lblMandatory);
         this.Name = "TocHostNameParameter";
         ((System.ComponentModel.ISupportInitialize)(this._numStart)).EndInit();
         this._grpName.ResumeLayout(false);
         this._grpName.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();
      }
   }
}
