/*
 * Summary page for the add-VIBs wizard that lists the chosen software packages as rich text. The
 * constructor sets the page titles and the header text. OnActivate rebuilds an RTF string from the
 * two public package arrays each time it runs and stores it in the inherited summary field.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;

namespace autodeploy.Wizard.AddVibs
{
   public class TocAddVibsSummary : TocSummary
   {
      public EvteTo.net.ImageBuilder.Types.SoftwarePackage[] softwarePackage = null;
      public EvteTo.net.ImageBuilder.Types.SoftwarePackage[] requiredSoftwarePackage = null;
      private System.ComponentModel.IContainer components;
      #region TocStep overrides

      public TocAddVibsSummary()
      {

      }

      public TocAddVibsSummary(VpxClientCommon.WizardFramework.TocWizard myBoss): base(myBoss)
      {
         mTocEntry = "Ready to Complete";
         mSubtitle = "Review the selected options and click Finish";
         mTitle = "Ready to Complete";

         this.Header = "These VIBs will be included :";
      }

      public override void OnActivate()
      {
         // Opens the RTF document group with a Tahoma font table, a colour table and paragraph
         // settings. The brace appended at the end closes this group.
         StringBuilder sb = new StringBuilder();
         // create the summary string
         sb.Append("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\\viewkind4\\uc1\\pard\\lang1033\\f0\\fs17");
         sb.Append("{\\colortbl ;\\red255\\green0\\blue0;\\red75\\green172\\blue198;}");
         sb.Append("\\viewkind4\\uc1\\pard\\sl280\\slmult1\\f0\\fs17\\par");
         // Either array may be null, and then its heading and rows are left out. An empty array
         // still writes the heading.
         if(this.softwarePackage != null)
         {
            sb.Append("\\b Software Packages required:\\b0 \\par\\par ");
            foreach(EvteTo.net.ImageBuilder.Types.SoftwarePackage sp in this.softwarePackage)
            {
               // Each package becomes one paragraph: two tabs, the name padded with spaces to 30
               // characters, a tab and the description. PadRight does not shorten names longer
               // than 30 characters.
               sb.AppendFormat("\\tab\\tab {0}\\tab {1} \\par ", sp.Name.PadRight(30), sp.Description);
            }
         }
         if(this.requiredSoftwarePackage != null)
         {
            sb.Append("\\b Software Packages to Include:\\b0 \\par ");
            foreach(EvteTo.net.ImageBuilder.Types.SoftwarePackage sp in this.requiredSoftwarePackage)
            {
               // Same row layout as above, but names are padded to 20 characters.
               sb.AppendFormat("\\tab\\tab {0}\\tab {1} \\par ", sp.Name.PadRight(20), sp.Description);
            }
         }
         sb.Append("}");
         this.summary = sb.ToString();
      }// TocAddVibsSummary::OnActivate
      #endregion TocStep overrides

      #region Component Designer generated code
      
      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         if( disposing && components != null )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }
      #endregion
   }

}// namespace autodeploy.Wizard.AddVibs
