/*
 * Builds the RTF text of the wizard's last page for adding or editing a deploy rule. OnActivate
 * reads the choices held by the FormAddRules wizard. When an existing rule was passed in, it also
 * pulls that rule's previous image profile, host profile and folder from the rule's item list.
 * Each section shows a single value, or Previous and New lines when the old value differs from the
 * new one. For an edited rule the Rules section always shows both. The finished string is stored
 * in the base class's summary field.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Vmomi;
using Vmomi.Profile.Host;
using VpxClientCommon.WizardFramework;
using EvteTo.net.RBDAutomation.Types;
using EvteTo.net.ImageBuilder.Types;



namespace autodeploy.Wizard.AddRules
{
    /// <summary>
    /// Summary description for TocAddRuleSummary.
    /// </summary>
    public class TocAddRuleSummary : TocSummary
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Null means a new rule is being added. A non-null value is the rule being edited.
        /// </summary>
        private DeployRule deployRule = null;
   
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public TocAddRuleSummary()
        {
        }

        /// <summary>
        /// Summary page used when a new rule is added
        /// </summary>
        public TocAddRuleSummary(TocWizard myBoss)
            : base(myBoss)
        {
            mTocEntry = "Ready to Complete";
            mSubtitle = "Review the selected options and click Finish";
            mTitle = "Ready to Complete";
            deployRule = null;
            Header = "Details of the new rule :";
   
        }

        /// <summary>
        /// Summary page used when an existing rule is edited
        /// </summary>
        public TocAddRuleSummary(TocWizard myBoss, DeployRule _deployRule)
            : base(myBoss)
        {
            mTocEntry = "Ready to Complete";
            mSubtitle = "Review the selected options and click Finish";
            mTitle = "Ready to Complete";
            deployRule = _deployRule;
            Header = "Rule changes:";
        }

        /// <summary>
        /// Prepares the summary before TabControl.SelectedTabChanged event fired;
        /// </summary>
        public override void OnActivate()
        {
            // The owning wizard must be a FormAddRules, or this cast throws.
            FormAddRules myBoss = (FormAddRules)mWizard;

            RemoteImageProfile remoteImageProfile = null;
            HostProfile hostProfile = null;
            ManagedEntity previousFolder = null;

            StringBuilder strBuilder = new StringBuilder();
            // RTF header with Tahoma as the only font. \fs17 is in half-points, giving 8.5 pt
            // text.
            strBuilder.Append("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\\viewkind4\\uc1\\pard\\lang1033\\f0\\fs17");
            strBuilder.Append("{\\colortbl ;\\red255\\green0\\blue0;\\red75\\green172\\blue198;}");
            strBuilder.Append("\\viewkind4\\uc1\\pard\\sl280\\slmult1\\f0\\fs17\\par");
            string remoteImageProfileName = string.Empty; ;
            string hostProfileName = string.Empty; ;
            string folderName = string.Empty; ;
            string patternList = string.Empty; ;
            string deployLocation = string.Empty;

            // For a new rule the previous names stay string.Empty, which makes every section below
            // use the single-value layout.
            if (deployRule != null)
            {
                foreach (object obj in deployRule.ItemList)
                {
                    // Types are matched exactly with GetType, so other subclasses are ignored. If
                    // several items share a kind, the last one wins.
                    if (obj.GetType() == typeof(RemoteImageProfile))
                        remoteImageProfile = (RemoteImageProfile)obj;
                    if (obj.GetType() == typeof(HostProfile))
                        hostProfile = (HostProfile)obj;
                    if (obj.GetType() == typeof(ManagedEntity) ||
                        obj.GetType() == typeof(ClusterComputeResource) ||
                        obj.GetType() == typeof(Datacenter) ||
                        obj.GetType() == typeof(Folder))
                            previousFolder = (ManagedEntity)obj;
                        
                }



                remoteImageProfileName = (remoteImageProfile == null ? "None" : remoteImageProfile.Name);
                hostProfileName = (hostProfile == null ? "None" : hostProfile.GetName());
                folderName = (previousFolder == null ? "None" : previousFolder.GetName());
                // A null or empty pattern list is shown as "All Hosts".
                patternList = (deployRule.PatternList == null || deployRule.PatternList.Length == 0 ? "All Hosts" : deployRule.PatternListToRtf());
                myBoss.getPattern();
            }

            string newRemoteImageProfile = (myBoss.remoteImageProfile == null ? "None" : myBoss.remoteImageProfile.Name);
            string newHostProfile = (myBoss.hostProfile == null ? "None" : myBoss.hostProfile.GetName());
            // Choosing the vCenter root itself is shown as no folder.
            string newFolder = (myBoss.wizardFolder.folder.Type == pxevCenterFolderType.vCenter ? "None": myBoss.wizardFolder.folder.Name);


            strBuilder.Append("\\b Image        \\b0 ");
            // For example, a previous "ProfileA" and a new "ProfileB" give Previous and New lines.
            // Equal names, or a new rule, give one line with the new value.
            if (remoteImageProfileName != string.Empty && remoteImageProfileName != newRemoteImageProfile)
            {
                strBuilder.AppendFormat("\\par\\i \\tab Previous\\i0\\tab:   {0} \\par ", remoteImageProfileName);
                strBuilder.AppendFormat("\\i \\tab New \\i0    \\tab:   {0} \\par\\par ", newRemoteImageProfile);
            }
            else
            {
                strBuilder.AppendFormat("\\i \\tab \\i0: {0} \\par\\par ", newRemoteImageProfile);
            }

            strBuilder.Append("\\b HostProfile   \\b0 ");
            if (hostProfileName != string.Empty && hostProfileName != newHostProfile)
            {
                strBuilder.AppendFormat("\\par\\i \\tab Previous\\i0\\tab:   {0} \\par ", hostProfileName);
                strBuilder.AppendFormat("\\i \\tab New \\i0    \\tab:   {0} \\par\\par ", newHostProfile);
            }
            else
            {
                strBuilder.AppendFormat("\\i \\tab \\i0: {0} \\par\\par ", newHostProfile);
            }

            strBuilder.Append("\\b Host Folder   \\b0 ");
            if (folderName != string.Empty && folderName != newFolder)
            {
                strBuilder.AppendFormat("\\par\\i \\tab Previous\\i0\\tab:   {0} \\par ", folderName);
                strBuilder.AppendFormat("\\i \\tab New \\i0    \\tab:   {0} \\par\\par ", newFolder);
            }
            else
            {
                strBuilder.AppendFormat("\\i \\tab \\i0: {0} \\par\\par ", newFolder);
            }
            strBuilder.Append("\\b Rules         \\b0 ");
            // Patterns are not compared, so an edited rule lists both even when unchanged.
            if (deployRule != null)
            {
                strBuilder.AppendFormat("\\par\\i \\tab Previous\\i0\\tab:   {0} \\par ", patternList);
                strBuilder.AppendFormat("\\i \\tab New \\i0    \\tab:  {0} \\par\\par ", myBoss.PatternListToRtf());
            }
            else
            {
                strBuilder.AppendFormat("\\i \\tab \\i0: {0} \\par\\par ", myBoss.PatternListToRtf());

            }
            
            // Closes the RTF group opened by the header.
            strBuilder.Append("}");
            summary = strBuilder.ToString();
        }

    }
}
