using System.Text;
using VpxClientCommon.WizardFramework;

namespace autodeploy.Wizard.cloneProfile
{
   /// <summary>
   /// Keeps the Name "TocSummary", on which FormCloneImage hands it imageName.
   /// </summary>
   public class TocCloneSummary : TocSummary
   {
      public TocCloneSummary(TocWizard myBoss)
         : base(myBoss)
      {
         mWizard = myBoss;
         Header = "The new image profile :";
      }

      private string name;

      public string imageName
      {
         set { name = value; }
      }

      /// <summary>
      /// Rebuilds the summary of the new profile from the name and the other values of the wizard.
      /// </summary>
      public override void OnActivate()
      {
         FormCloneImage myBoss = (FormCloneImage)mWizard;
         StringBuilder sb = new StringBuilder();
         sb.Append("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\\viewkind4\\uc1\\pard\\lang1033\\f0\\fs17");
         sb.Append("\\viewkind4\\uc1\\pard\\sl280\\slmult1\\f0\\fs17\\par");
         sb.AppendFormat("\\b Name:\\b0  {0}\\par ", name);
         sb.AppendFormat("\\b Vendor:\\b0  {0}\\par ", myBoss.Vendor);
         sb.AppendFormat("\\b Description:\\b0  {0}\\par ", myBoss.Description);
         sb.AppendFormat("\\b Acceptance Level:\\b0  {0}\\par ", myBoss.AcceptanceLevel);
         sb.AppendFormat("\\b Read Only:\\b0  {0}\\par ", myBoss.ReadOnly);
         sb.Append("}");
         summary = sb.ToString();
      }
   }
}
