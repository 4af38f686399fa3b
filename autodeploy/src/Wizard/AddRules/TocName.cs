/*
 * Wizard page with one text box for the rule name. The second constructor prefills the box from an
 * existing DeployRule. ValidateData holds the wizard on this step, with a warning, while the
 * trimmed name is empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VpxClientCommon.WizardFramework;
using VpxClientCommon.Util;
using EvteTo.net.RBDAutomation.Types;

namespace autodeploy.Wizard.AddRules
{
   /// <summary>
   /// Wizard page for the name of a new rule; an edited rule shows its current name.
   /// </summary>
   public class TocName : TocWzPage
   {
      private Label label1;
      private TextBox _txtName;

      public TocName(TocWizard myBoss)
      {
         InitializeComponent();
         mTitle = "Rule Name";
         mSubtitle = "Name the rule";
         mTocEntry = "Name";
         mWizard = myBoss;
      }

      public TocName(TocWizard myBoss, DeployRule _deployRule)
         : this(myBoss)
      {
         // Runs after the chained constructor has called InitializeComponent, so _txtName already
         // exists when the setter writes to it.
         RuleName = _deployRule.Name;
      }

      public string RuleName
      {
         // Trimmed, so a name of only spaces reads as empty and fails ValidateData; "  rule 1 "
         // comes back as "rule 1".
         get { return _txtName.Text.Trim(); }
         set { _txtName.Text = value; }
      }

      public override PageValidationResult ValidateData()
      {
         if (RuleName == String.Empty)
         {
            Dialogs.ShowWarning("Rule name is missing", "Invalid Input", MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
            return PageValidationResult.Error;
         }
         return PageValidationResult.Success;
      }

      private void InitializeComponent()
      {
         this.label1 = new Label();
         this._txtName = new TextBox();
         this.SuspendLayout();
         this.label1.AutoSize = true;
         this.label1.Location = new Point(23, 33);
         this.label1.Text = "Name:";
         this._txtName.Location = new Point(121, 30);
         this._txtName.Size = new Size(296, 21);
         this._txtName.TabIndex = 0;
         this.AutoScaleDimensions = new SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.Font;
         this.Controls.Add(this.label1);
         this.Controls.Add(this._txtName);
         this.Font = new Font("Tahoma", 8.25F);
         this.Name = "TocName";
         this.Size = new Size(573, 323);
         this.ResumeLayout(false);
         this.PerformLayout();
      }
   }
}
