/*
 * Wizard that creates or edits a deploy rule. Its pages are built once in the constructor and are
 * added in AddPages, where the name page is left out when an existing rule is edited. After
 * DoFinish returns OK, the caller reads the rule through properties that forward to the pages.
 * getPattern turns each host-matching field into RulePattern entries, and PatternListToRtf renders
 * them as RTF for display. BeforeActivate passes the folder chosen on the TocAddVC page into the
 * host profiles page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VpxClientCommon.WizardFramework;
using VpxClientCommon.Util;
using VirtualInfrastructure;
using EvteTo.net.RBDAutomation.Types;
using System.Text;
using autodeploy.Wizard.ApplyESXImage;
using EvteTo.net.ImageBuilder.Types;
using RbdApi;

namespace autodeploy.Wizard.AddRules
{
   public class FormAddRules: TocWizard
    {
      private bool edit;
      private DeployRule deployRule;
      private System.ComponentModel.IContainer components;

      /// <summary>
      /// Returns null when no image profile has been selected. It also returns null, after logging,
      /// when the conversion to the WSDL form throws.
      /// </summary>
      public RemoteImageProfile remoteImageProfile { 
         get
         {
            try
            {
               if (myTocImageProfiles.imageProfile != null)
               {
                  return new RemoteImageProfile(myTocImageProfiles.imageProfile.ToWsdlImageProfile());
               }
               return null;
            }
            catch (Exception ex)
            {
               Globals.LogException(ex);
               return null;
            }
            
         } }
      
      public SoftwarePackage[] softwarePackage 
      {
         get { return myTocGenericRulesPage.softwarePackage; }
      }

      /// <summary>
      /// This and the following properties only forward to page objects, so they work only after a
      /// constructor has created the pages.
      /// </summary>
      public string RuleName
      {
         get { return myTocName.RuleName; }
         set { myTocName.RuleName = value; }
      }
     
      public string vendor
      {
         get { return myTocGenericRulesPage.vendor;}
         set { myTocGenericRulesPage.vendor = value;}
      }

      public string asset
      {
         get { return myTocGenericRulesPage.asset;}
         set { myTocGenericRulesPage.asset = value;}
      }

      public string domain
      {
         get { return myTocGenericRulesPage.domain;}
         set { myTocGenericRulesPage.domain = value;}
      }

      public string serial
      {
         get  { return myTocGenericRulesPage.serial;}
         set  { myTocGenericRulesPage.serial = value; } 
      }

      public string uuid
      {
         get { return myTocGenericRulesPage.uuid; }
         set { myTocGenericRulesPage.uuid = value; }
      }

      public string hostname
      {
         get { return myTocGenericRulesPage.hostname;}
         set { myTocGenericRulesPage.hostname = value;}
      }

      public string ipv4
      {
          get { return myTocGenericRulesPage.ipv4; }
          set { myTocGenericRulesPage.ipv4 = value; }
      }

      public string model
      {
         get { return myTocGenericRulesPage.model;}
         set { myTocGenericRulesPage.model = value;}
      }

      public string mac
      {
          get { return myTocGenericRulesPage.mac; }
          set { myTocGenericRulesPage.mac = value; }
      }

      public string oemString
      {
          get { return myTocGenericRulesPage.oemString; }
          set { myTocGenericRulesPage.oemString = value; }
      }

      public bool allHosts 
      {
          get { return myTocGenericRulesPage.allHosts; }
          set { myTocGenericRulesPage.allHosts = value; }
      }

      public wizardFolders wizardFolder
      {
         get { return myTocAddVC.wizardFolder;}
      }

      public Vmomi.Profile.Profile hostProfile
      {
         get { return myTocHostProfilesPage.hostProfile;}
         set { myTocHostProfilesPage.hostProfile = value; }
      }

      private TocGenericRulesPage myTocGenericRulesPage;
      private TocAddVC myTocAddVC;
      private TocSummary myTocSummaryPage;
      private TocHostProfilesPage myTocHostProfilesPage;
      private TocName myTocName;
      private TocImageProfiles myTocImageProfiles;
      private TocAddRuleSummary myTocAddRuleSummary;

      /// <summary>
      /// Splits a comma-separated field into one pattern per item, all of type "none". A
      /// backslash-escaped comma is swapped for a placeholder before the split and put back
      /// afterwards. For example, "a\,b,c" gives the patterns "a,b" and "c". A null or empty field
      /// gives an empty list.
      /// </summary>
      private List<RulePattern> GetRulePattern(string attribute, string pattern)
      {
          List<RulePattern> rulePatterns = new List<RulePattern>();
          if (String.IsNullOrEmpty(pattern))
          {
              return rulePatterns;
          }

          string modPattern = pattern.Replace("\\,", "<!comma!>");
          string[] patterns = modPattern.Split(',');
          foreach (string p in patterns)
          {
              RulePattern myRulePattern = new RulePattern();
              myRulePattern.attribute = attribute;
              myRulePattern.type="none";
              myRulePattern.pattern = p.Replace("<!comma!>",",");
              rulePatterns.Add(myRulePattern);
          }
          return rulePatterns;
      }

      /// <summary>
      /// Returns null when all hosts are selected; PatternListToRtf shows that as "Any hosts".
      /// Otherwise the attributes are added in a fixed order and empty fields add nothing, so an
      /// empty list is possible.
      /// </summary>
      public ICollection<RulePattern> getPattern()
      {
          if (allHosts)
          {
              return null;
          }
          List<RulePattern> myPattern = new List<RulePattern>();
          myPattern.AddRange( GetRulePattern("vendor",vendor));
          myPattern.AddRange( GetRulePattern("ipv4",ipv4));
          myPattern.AddRange( GetRulePattern("asset",asset));
          myPattern.AddRange( GetRulePattern("domain",domain));
          myPattern.AddRange( GetRulePattern("serial",serial));
          myPattern.AddRange( GetRulePattern("uuid",uuid));
          myPattern.AddRange( GetRulePattern("hostname", hostname));
          myPattern.AddRange( GetRulePattern("model", model));
          myPattern.AddRange( GetRulePattern("mac", mac));
          myPattern.AddRange( GetRulePattern("oemstring", oemString));

          return myPattern;
      }

      /// <summary>
      /// Every page gets the rule being edited. The edit flag decides only the title here and
      /// whether the name page is shown in AddPages.
      /// </summary>
      public FormAddRules(DeployRule _deployRule, bool _edit)
      {
         InitializeComponent();
         edit = _edit;
         deployRule = _deployRule;
         myTocGenericRulesPage = new TocGenericRulesPage(this, deployRule);
         myTocSummaryPage = new TocSummary(this);
         myTocAddVC = new TocAddVC(this, deployRule);
         myTocHostProfilesPage = new TocHostProfilesPage(this, deployRule);
         myTocName = new TocName(this, deployRule);
         myTocImageProfiles = new TocImageProfiles(this, deployRule);
         myTocAddRuleSummary = new TocAddRuleSummary(this,deployRule);
         this.Text = edit ? "Edit Rule " : "Create a new Rule ";
      }

      /// <summary>
      /// With no rule, every page is built empty and AddPages always includes the name page.
      /// </summary>
      public FormAddRules()
      {
         InitializeComponent();
         deployRule = null;
         myTocGenericRulesPage = new TocGenericRulesPage(this);
         myTocSummaryPage = new TocSummary(this);
         myTocAddVC = new TocAddVC(this);
         myTocHostProfilesPage = new TocHostProfilesPage(this);
         myTocName = new TocName(this);
         myTocImageProfiles = new TocImageProfiles(this);
         myTocAddRuleSummary = new TocAddRuleSummary(this);
         this.Text = "Create a new Rule ";
      }

     public override void AddPages()
     {
         // The name page is shown for a new rule, or for a rule opened with edit false.
         if (deployRule == null || !edit)
         {
           mPages.AddPage(myTocName);
         }
         // The order in which pages are added is the order of the wizard steps. Initialize is
         // called only after all pages have been added.
         mPages.AddPage(myTocImageProfiles);
         mPages.AddPage(myTocAddVC);
         mPages.AddPage(myTocHostProfilesPage);
         mPages.AddPage(myTocGenericRulesPage);
         mPages.AddPage(myTocAddRuleSummary);

         mPages.Initialize();
     }

     public override void DoFinish()
     {
         // Setting DialogResult closes a form shown with ShowDialog, and the caller then reads the
         // rule values from the properties.
         DialogResult = DialogResult.OK;
     }

     protected override void BeforeActivate()
     {
         // There is no page being left on the first activation, so nothing is copied then.
         if (mPageLeaving == null)
         {
             return;
         }

         switch (mPageEntering.Name)
         {
             // The page is matched by its Name string. The folder is copied on every entry, so a
             // change made after going back to the VC page is picked up.
             case "TocHostProfilesPage":
                 myTocHostProfilesPage.wizardFolder = myTocAddVC.wizardFolder;
                 break;
             default:
                 break;
         }
     }

     /// <summary>
     /// Copies the patterns into an array. The first attribute=pattern pair is written as plain
     /// text, and each later pair is preceded by an RTF \par and two \tab. For example, vendor "v"
     /// and mac "m1,m2" give "vendor=v", then two more lines "mac=m1" and "mac=m2". An empty list
     /// returns an empty string, and null gives "Any hosts".
     /// </summary>
     public String PatternListToRtf()
     {
         StringBuilder sb = new StringBuilder();
         try
         {
             ICollection<RulePattern> pl = getPattern();
             RulePattern[] patterns = null;
             if (pl != null)
             {
                 
                  patterns = new RulePattern[pl.Count];
                  int pos = 0;
                 foreach (RulePattern pattern in pl)
                 {
                     patterns[pos] = pattern;
                     pos++;
                 }
                 
                 if (patterns.Length == 0)
                 {
                     return string.Empty;
                 }

                 sb.AppendFormat("{0}={1}", patterns[0].attribute,patterns[0].pattern);

                 for (int i = 1; i < patterns.Length; i++)
                 {
                     sb.AppendFormat(" \\par \\tab \\tab     {0}={1}", patterns[i].attribute, patterns[i].pattern);
                 }
             }
             else
             {
                 sb.Append("Any hosts");
             }
         }
         catch (Exception ex)
         {
             // Any failure, including one in the property reads, is rethrown wrapped in
             // DeployAutomationError.
             throw new DeployAutomationError(ex);
         }


         return sb.ToString();
     }

     protected override void Dispose(bool disposing)
     {
         if (disposing && (components != null))
         {
             components.Dispose();
         }
         base.Dispose(disposing);
     }

     /// <summary>
     /// Resizes and moves controls inherited from the wizard base form; it creates no controls of
     /// its own.
     /// </summary>
     private void InitializeComponent()
     {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddRules));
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
         this.pnlHeading.Size = new System.Drawing.Size(768, 72);
         // 
         // lblTitle
         // 
         this.lblTitle.Size = new System.Drawing.Size(568, 16);
         // 
         // lblSubtitle
         // 
         this.lblSubtitle.Size = new System.Drawing.Size(688, 27);
         // 
         // mGrayText
         // 
         this.mGrayText.Location = new System.Drawing.Point(610, 8);
         // 
         // pnlButtons
         // 
         this.pnlButtons.Size = new System.Drawing.Size(768, 48);
         // 
         // btnBack
         // 
         this.btnBack.Location = new System.Drawing.Point(512, 8);
         // 
         // btnNext
         // 
         this.btnNext.Location = new System.Drawing.Point(593, 8);
         // 
         // BtnCancel
         // 
         this.BtnCancel.Location = new System.Drawing.Point(679, 8);
         // 
         // pnlPage
         // 
         this.pnlPage.Size = new System.Drawing.Size(608, 352);
         // 
         // mPnlWait
         // 
         this.mPnlWait.Location = new System.Drawing.Point(489, 15);
         // 
         // FormAddRules
         // 
         this.ClientSize = new System.Drawing.Size(768, 491);
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.Name = "FormAddRules";
         ((System.ComponentModel.ISupportInitialize)(this.picWatermark)).EndInit();
         this.pnlHeading.ResumeLayout(false);
         this.pnlButtons.ResumeLayout(false);
         this.mPnlWait.ResumeLayout(false);
         this.ResumeLayout(false);
     }
   }
}
