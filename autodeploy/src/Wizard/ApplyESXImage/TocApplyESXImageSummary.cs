/*
 * Summary page of the apply-image wizard that shows the previous and the newly chosen image
 * profile names as RTF text. The owning wizard sets remoteImageProfile before the page is entered,
 * and OnActivate rebuilds the summary from it each time.
 */
using System.Text;
using VpxClientCommon.WizardFramework;
using EvteTo.net.RBDAutomation.Types;

namespace autodeploy.Wizard.ApplyESXImage
{
   public class TocApplyESXImageSummary : TocSummary
   {
      #region private members

      /// <summary>
      /// Profile passed in at construction; shown as None when null.
      /// </summary>
      private RemoteImageProfile previousRemoteImageProfile;
      private System.ComponentModel.IContainer components;

      #endregion

      #region public members

      public RemoteImageProfile remoteImageProfile;

      #endregion

      #region constructor
      public TocApplyESXImageSummary()
      {
      }

      public TocApplyESXImageSummary(TocWizard myBoss, RemoteImageProfile _previousRemoteImageProfile)
         : base(myBoss)
      {
         mTocEntry = "Ready to Complete";
         mSubtitle = "Review the selected options and click Finish";
         mTitle = "Ready to Complete";
         Header = "Changed Image Profile :";

         this.previousRemoteImageProfile = _previousRemoteImageProfile;
      }      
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

      public override void OnActivate()
      {
         StringBuilder sb = new StringBuilder();
         sb.Append(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fnil\fcharset0 Tahoma;}}\viewkind4\uc1\pard\lang1033\f0\fs17");
         sb.Append("{\\colortbl ;\\red255\\green0\\blue0;\\red75\\green172\\blue198;}");
         // Sets line spacing for the body before the first paragraph break.
         sb.Append("\\viewkind4\\uc1\\pard\\sl280\\slmult1\\f0\\fs17\\par");

         // With no new profile selected, only the formatting header and closing brace are emitted,
         // giving an empty summary body.
         if (remoteImageProfile != null)
         {
            // Each line is a bold label, the name in plain text, then two paragraph breaks.
            sb.AppendFormat(
               "\\b" + " Previous Image profile:" + "\\b0" + "  {0}" + "\\par" + "\\par ",
               previousRemoteImageProfile == null ? "None" : previousRemoteImageProfile.Name);
            sb.AppendFormat(
               "\\b" + " New Image profile:" + "\\b0" + "  {0}" + "\\par" + "\\par ",
               remoteImageProfile.Name);
         }

         // Closes the group opened by the rtf1 header.
         sb.Append("}");
         base.summary = sb.ToString();
      }

   }

}
