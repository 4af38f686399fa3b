/*
 * Wizard dialog that lets the user pick an ESXi image profile and then review the change on a
 * summary page. The constructor hands the incoming profile to both pages, and AddPages adds the
 * profile picker before the summary. Before the summary page is entered, the form copies the
 * picker's current choice into it through the remoteImageProfile property. Finish only sets an OK
 * dialog result, so the caller reads remoteImageProfile afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VpxClientCommon.WizardFramework;
using EvteTo.net.RBDAutomation.Types;
using VpxClientCommon;

namespace autodeploy.Wizard.ApplyESXImage
{
   public class FormApplyESXImage : TocWizard
   {
      private System.ComponentModel.IContainer components;

      #region private members
      TocApplyESXImageSummary myTocApplyESXImageSummary;
      TocImageProfiles myTocImageProfiles;
      #endregion

      #region protected members
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
      #endregion

      #region public members
      /// <summary>
      /// Wraps the picker's selected profile in a new RemoteImageProfile built from its WSDL form;
      /// returns null when nothing is selected or when the conversion throws, after logging the
      /// exception.
      /// </summary>
      public RemoteImageProfile remoteImageProfile
      {
         get
         {
            try
            {
               if (myTocImageProfiles.imageProfile != null)
               {
                  return new RemoteImageProfile(myTocImageProfiles.imageProfile.ToWsdlImageProfile());
               }
               else
                  return null;
            }
            catch (Exception e)
            {
               Globals.LogException(e);
               return null;
            }
         }
      }
      #endregion
      #region component designer generated code

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormApplyESXImage));
         ((System.ComponentModel.ISupportInitialize)(this.picWatermark)).BeginInit();
         this.pnlHeading.SuspendLayout();
         this.pnlButtons.SuspendLayout();
         this.mPnlWait.SuspendLayout();
         this.SuspendLayout();
         // 
         // tocTOC
         // 
         this.tocTOC.LineColor = System.Drawing.Color.Black;
         // 
         // pnlHeading
         // 
         this.pnlHeading.Size = new System.Drawing.Size(1009, 72);
         // 
         // lblTitle
         // 
         this.lblTitle.Size = new System.Drawing.Size(809, 16);
         // 
         // lblSubtitle
         // 
         this.lblSubtitle.Size = new System.Drawing.Size(929, 27);
         // 
         // mGrayText
         // 
         this.mGrayText.Location = new System.Drawing.Point(851, 8);
         // 
         // pnlButtons
         // 
         this.pnlButtons.Size = new System.Drawing.Size(1009, 48);
         // 
         // btnBack
         // 
         this.btnBack.Location = new System.Drawing.Point(753, 8);
         // 
         // btnNext
         // 
         this.btnNext.Location = new System.Drawing.Point(834, 8);
         // 
         // BtnCancel
         // 
         this.BtnCancel.Location = new System.Drawing.Point(920, 8);
         // 
         // pnlPage
         // 
         this.pnlPage.Size = new System.Drawing.Size(849, 352);
         // 
         // mPnlWait
         // 
         this.mPnlWait.Location = new System.Drawing.Point(730, 15);
         // 
         // FormApplyESXImage
         // 
         this.ClientSize = new System.Drawing.Size(1009, 491);
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.Name = "FormApplyESXImage";
         ((System.ComponentModel.ISupportInitialize)(this.picWatermark)).EndInit();
         this.pnlHeading.ResumeLayout(false);
         this.pnlButtons.ResumeLayout(false);
         this.mPnlWait.ResumeLayout(false);
         this.ResumeLayout(false);

      }

      #endregion


      #region constructor
      /// <summary>
      /// constructor
      /// </summary>
      public FormApplyESXImage()
      {
         InitializeComponent();
      }
      
      /// <summary>
      /// constructor
      /// </summary>
      /// <param name="remoteImageProfile">RemoteImageProfile</param>
      public FormApplyESXImage(RemoteImageProfile remoteImageProfile)
         :this()
      {
         myTocApplyESXImageSummary = new TocApplyESXImageSummary(this, remoteImageProfile);
         myTocImageProfiles = new TocImageProfiles(this, remoteImageProfile);
         this.Text = "Apply ESXi Image ";
      }

      #endregion

      #region methods
      #region TocWizard methods
      public override void AddPages()
      {
         mPages.AddPage(myTocImageProfiles);
         mPages.AddPage(myTocApplyESXImageSummary);
         mPages.Initialize();
      }

      public override void DoFinish()
      {
         // Only marks the dialog as accepted; the chosen profile is read from remoteImageProfile.
         DialogResult = DialogResult.OK;
      }
      
      protected override void BeforeActivate()
      {
         //Triggers every time a new page is about to be activated
         //To determine which window is leaving, use mPageLeaving
         //To determine which window is being activated, use mPageEntering
         if (mPageLeaving == null)
         {
            // With no page leaving there is no earlier selection to pass on, so nothing is copied.
            return;
         }
        
         switch (mPageEntering.Name)
         {
            case "TocSummary":
               // Copies the picker's current choice each time the summary is entered, so going
               // Back and picking another profile shows up in the summary.
               myTocApplyESXImageSummary.remoteImageProfile = this.remoteImageProfile;
                  break;
         }
      }
      #endregion
      #endregion
   }
}
