/*
 * Base wizard page for a single profile path. It keeps the path for subclasses and gives empty
 * OnActivate and ValidateData defaults that subclasses override.
 */
using System.Windows.Forms;
using VpxClientCommon.WizardFramework;
using VirtualInfrastructure;
using EvteTo.net.RBDAutomation.Types;
using System.Drawing;
using RbdApi;

namespace autodeploy.Wizard.AddProfileTemplate
{
   public class TocParameter: TocWzPage
   {
      private System.ComponentModel.IContainer components;
      /// <summary>
      /// Stays null when the page is built with the parameterless or wizard-only constructor;
      /// isValid and getKey then throw.
      /// </summary>
      protected ProfilePath profilePath;
      /// <summary>
      /// Set from outside. TocIpParameter uses it as the size of the address range when it computes
      /// the last address.
      /// </summary>
      public int quantity
      {
        get;
        set;
      }
      public TocParameter()
      {
                 InitializeComponent();
      }

      public TocParameter(TocWizard myBoss): this()
      {
         mWizard = myBoss;
      }

      /// <summary>
      /// The constructor chain runs InitializeComponent first, then stores the wizard, and only
      /// after that the path. The TOC entry comes from the policy id and the subtitle from the path
      /// string.
      /// </summary>
      public TocParameter(TocWizard myBoss, ProfilePath _profilePath)
         : this(myBoss)
      {
         profilePath = _profilePath;
         mTocEntry = _profilePath.policyId;
         mSubtitle = _profilePath.profilePath;
      }
      
      public bool isValid()
      {
         return profilePath.isValid();
      }
      public ProfilePath getProfilePath()
      {
         return profilePath;
      }

      public string getKey()
      {
         return profilePath.getKey();
      }

      public override void OnActivate()
      {
          //nothing to do
      }

      public override PageValidationResult ValidateData()
      {
          return PageValidationResult.Success;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         this.SuspendLayout();
         // 
         // TocParameter
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Font = new System.Drawing.Font("Tahoma", 8.25F);
         this.Name = "TocParameter";
         this.Size = new System.Drawing.Size(573, 323);
         this.ResumeLayout(false);
      }
   }
}
