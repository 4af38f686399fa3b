/*
 * Wizard page that limits a deploy rule to hosts matching attribute patterns, or applies it to any
 * host. Each of ten attributes pairs a check box with a text box. The string properties read and
 * write that pair, returning null when the box is unchecked or the text is empty, and the
 * CheckedChanged handlers enable each text box to match its check box. The DeployRule constructor
 * fills the page by merging every pattern of one attribute into a single comma-separated text,
 * escaping commas inside a pattern as \, so they survive the join. ValidateData then accepts
 * either the any-hosts box or at least one non-null attribute.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using VpxClientCommon.WizardFramework;
using EvteTo.net.ImageBuilder.Types;
using EvteTo.net.RBDAutomation.Types;

namespace autodeploy.Wizard.AddRules
{
   public class TocGenericRulesPage: TocWzPage
   {
      /// <summary>
      /// Separates patterns within one text box. A literal comma inside a single pattern is shown
      /// as a backslash followed by this separator, as the note label on the page tells the user.
      /// </summary>
      const string RuleSeparator = ",";
      /// <summary>
      /// Set by the first OnActivate call so that later activations return early.
      /// </summary>
      bool initDone = false;
      public EvteTo.net.ImageBuilder.Types.ImageProfile imageProfile = null;
      public EvteTo.net.ImageBuilder.Types.SoftwarePackage[] softwarePackage = null;
      private System.ComponentModel.IContainer components;
      private CheckBox _chVendor;
      private CheckBox _chkAsset;
      private CheckBox _chkDomain;
      private CheckBox _chkSerial;
      private CheckBox _chkUUID;
      private CheckBox _chkHostname;
      private CheckBox _chkIpv4;
      private CheckBox _chkModel;
      private CheckBox _chkMac;
      private TextBox _txtVendor;
      private TextBox _txtAsset;
      private TextBox _txtDomain;
      private TextBox _txtSerial;
      private TextBox _txtHostname;
      private TextBox _txtModel;
      private TextBox _txtUUID;
      private GroupBox _grpPattern;
      private CheckBox _chkAll;
      private TextBox _txtOemString;
      private CheckBox _chkOemString;
      private TextBox _txtIpAddresses;
      private TextBox _txtMACs;
      private Label label1;

      public TocGenericRulesPage()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Loads an existing rule into the controls. It chains to the wizard constructor, which
      /// chains to the default one, so InitializeComponent has already created the controls and
      /// wired the CheckedChanged handlers before any property below is set.
      /// </summary>
      public TocGenericRulesPage(TocWizard myBoss, DeployRule _deployRule) : this(myBoss)
      {
         // A rule with no patterns is shown as applying to any host, and the attribute boxes keep
         // their designer defaults of unchecked and empty.
         if (_deployRule.PatternList == null || _deployRule.PatternList.Length == 0)
         {
            this.allHosts = true;
            return;
         }
         // Unchecking the any-hosts box raises its CheckedChanged handler, which enables the
         // pattern group.
         this.allHosts = false;
         foreach (RbdApi.RulePattern rp in _deployRule.PatternList)
         {
            // Commas inside the pattern are swapped for a marker first, so they are not mistaken
            // for the separator added when several patterns of one attribute are joined; the
            // property setters then turn the marker into \,. Example: vendor patterns "a,b" and
            // "c" give "a<!comma!>b" and the text a\,b; on the next pass the getter returns a\,b,
            // and the second pattern is appended to give a\,b,c.
            string str = rp.pattern.Replace(RuleSeparator, "<!comma!>");
            switch (rp.attribute)
            {
               case "vendor":
                  // The getter yields null until this attribute has been set once, so the first
                  // pattern is assigned alone and each later one is appended after the separator.
                  // Every case below repeats this pattern.
                  if (this.vendor == null)
                  {
                     this.vendor = str;
                  }
                  else
                  {
                     this.vendor = this.vendor + RuleSeparator + str;
                  }
                  break;
               case "asset":
                  if (this.asset == null)
                  {
                     this.asset = str;
                  }
                  else
                  {
                     this.asset = this.asset + RuleSeparator + str; ;
                  }
                  break;
               case "domain":
                  if (this.domain == null)
                  {
                     this.domain = str;
                  }
                  else
                  {
                     this.domain = this.domain + RuleSeparator + str;
                  }
                  break;
               case "serial":
                  if (this.serial == null)
                  {
                     this.serial = str;
                  }
                  else
                  {
                     this.serial = this.serial + RuleSeparator + str;
                  }
                  break;
               case "uuid":
                  if (this.uuid == null)
                  {
                     this.uuid = str;
                  }
                  else
                  {
                     this.uuid = this.uuid + RuleSeparator + str;
                  }
                  break;
               case "hostname":
                  if (this.hostname == null)
                  {
                     this.hostname = str;
                  }
                  else
                  {
                     this.hostname = this.hostname + RuleSeparator + str;
                  }
                  break;
               case "ipv4":
                  if (this.ipv4 == null)
                  {
                     this.ipv4 = str;
                  }
                  else
                  {
                     this.ipv4 = this.ipv4 + RuleSeparator + str;
                  }
                  break;
               case "model":
                  if (this.model == null)
                  {
                     this.model = str;
                  }
                  else
                  {
                     this.model = this.model + RuleSeparator + str;
                  }
                  break;
               case "mac":
                  if (this.mac == null)
                  {
                     this.mac = str;
                  }
                  else
                  {
                     this.mac = this.mac + RuleSeparator + str;
                  }
                  break;
               case "oemstring":
                  if (this.oemString == null)
                  {
                     this.oemString = str;
                  }
                  else
                  {
                     this.oemString = this.oemString + RuleSeparator + str;
                  }
                  break;
               // Attributes not listed here are ignored, since the page has no control for them.
               default:
                  break;
            }
         }//foreach
      }

      /// <param name="myBoss"></param>
      public TocGenericRulesPage(TocWizard myBoss): this()
      {
         // Fills the base-class title, subtitle and contents-entry fields and stores the owning
         // wizard.
         mTitle = "Rule Set";
         mSubtitle = "Define Rule Set";
         mTocEntry = "Rule Set";
         mWizard = myBoss;
      }

      #region Public Functions

      /// <summary>
      /// Only records that the page has been activated. The initDone flag makes every call after
      /// the first return at once.
      /// </summary>
      public override void OnActivate()
      {
         if (this.initDone)
            return;

         this.initDone = true;
      }//public override void OnActivate()

      #endregion // public functions.

      #region wiz-related override

      /// <summary>
      /// Validation passes when the page applies to any host, or when at least one attribute
      /// property is non-null, meaning its box is checked and its text is non-empty. Text typed
      /// into an unchecked box does not count.
      /// </summary>
      public override PageValidationResult ValidateData()
      {
         if (this.allHosts)
         {
            return PageValidationResult.Success;
         }
         if (this.vendor == null &&
             this.asset == null &&
             this.domain == null &&
             this.serial == null &&
             this.uuid == null &&
             this.hostname == null &&
             this.ipv4 == null &&
             this.model == null &&
             this.oemString == null &&
             this.mac == null)
         {
            return PageValidationResult.Error;
         }
         return PageValidationResult.Success;
      }//public override PageValidationResult ValidateData()
      #endregion // wiz-related override

      #region rule data

      /// <summary>
      /// Each attribute property below maps onto one check box and text box pair. Getting returns
      /// the text only if the box is checked and the text is non-empty, and null otherwise. Setting
      /// a non-null value checks the box and shows the value with every &lt;!comma!&gt; marker
      /// turned into \,. Setting null unchecks the box and clears the text.
      /// </summary>
      public string vendor
      {
         get
         {
            if (this._chVendor.Checked && this._txtVendor.Text != string.Empty)
            {
               return this._txtVendor.Text;
            }
            return null;
         }
         set
         {
            // Checking the box also raises its CheckedChanged handler, which enables the text box.
            if (value != null)
            {
               this._chVendor.Checked = true;
               this._txtVendor.Text = value.Replace("<!comma!>", "\\" + RuleSeparator);
            }
            else
            {
               this._chVendor.Checked = false;
               this._txtVendor.Text = string.Empty;
            }
         }
      }
      public string asset
      {
         get
         {
            if (this._chkAsset.Checked && this._txtAsset.Text != string.Empty)
            {
               return this._txtAsset.Text;
            }
            return null;
         }
         set
         {
            if (value != null)
            {
               this._chkAsset.Checked = true;
               this._txtAsset.Text = value.Replace("<!comma!>", "\\" + RuleSeparator);
            }
            else
            {
               this._chkAsset.Checked = false;
               this._txtAsset.Text = string.Empty;
            }
         }
      }
      public string domain
      {
         get
         {
            if (this._chkDomain.Checked && this._txtDomain.Text != string.Empty)
            {
               return this._txtDomain.Text;
            }
            return null;
         }
         set
         {
            if (value != null)
            {
               this._chkDomain.Checked = true;
               this._txtDomain.Text = value.Replace("<!comma!>", "\\" + RuleSeparator);
            }
            else
            {
               this._chkDomain.Checked = false;
               this._txtDomain.Text = string.Empty;
            }
         }
      }
      public string serial
      {
         get
         {
            if (this._chkSerial.Checked && this._txtSerial.Text != string.Empty)
            {
               return this._txtSerial.Text;
            }
            return null;
         }
         set
         {
            if (value != null)
            {
               this._chkSerial.Checked = true;
               this._txtSerial.Text = value.Replace("<!comma!>", "\\" + RuleSeparator);
            }
            else
            {
               this._chkSerial.Checked = false;
               this._txtSerial.Text = string.Empty;
            }
         }
      }
      public string uuid
      {
         get
         {
            if (this._chkUUID.Checked && this._txtUUID.Text != string.Empty)
            {
               return this._txtUUID.Text;
            }
            return null;
         }
         set
         {
            if (value != null)
            {
               this._chkUUID.Checked = true;
               this._txtUUID.Text = value.Replace("<!comma!>", "\\" + RuleSeparator);
            }
            else
            {
               this._chkUUID.Checked = false;
               this._txtUUID.Text = string.Empty;
            }
         }
      }
      public string hostname
      {
         get
         {
            if (this._chkHostname.Checked && this._txtHostname.Text != string.Empty)
            {
               return this._txtHostname.Text;
            }
            return null;
         }
         set
         {
            if (value != null)
            {
               this._chkHostname.Checked = true;
               this._txtHostname.Text = value.Replace("<!comma!>", "\\" + RuleSeparator);
            }
            else
            {
               this._chkHostname.Checked = false;
               this._txtHostname.Text = string.Empty;
            }
         }
      }
      public string ipv4
      {
         get
         {
            if (this._chkIpv4.Checked && this._txtIpAddresses.Text != string.Empty)
            {
               return this._txtIpAddresses.Text;
            }
            return null;
         }
         set
         {
            if (value != null)
            {
               this._chkIpv4.Checked = true;
               this._txtIpAddresses.Text = value.Replace("<!comma!>", "\\" + RuleSeparator);
            }
            else
            {
               this._chkIpv4.Checked = false;
               this._txtIpAddresses.Text = string.Empty;
            }
         }
      }
      public string model
      {
         get
         {
            if (this._chkModel.Checked && this._txtModel.Text != string.Empty)
            {
               return this._txtModel.Text;
            }
            return null;
         }
         set
         {
            if (value != null)
            {
               this._chkModel.Checked = true;
               this._txtModel.Text = value.Replace("<!comma!>", "\\" + RuleSeparator);
            }
            else
            {
               this._chkModel.Checked = false;
               this._txtModel.Text = string.Empty;
            }
         }
      }
      public string oemString
      {
         get
         {
            if (this._chkOemString.Checked && this._txtOemString.Text != string.Empty)
            {
               return this._txtOemString.Text;
            }
            return null;
         }
         set
         {
            if (value != null)
            {
               this._chkOemString.Checked = true;
               this._txtOemString.Text = value.Replace("<!comma!>", "\\" + RuleSeparator);
            }
            else
            {
               this._chkOemString.Checked = false;
               this._txtOemString.Text = string.Empty;
            }
         }
      }
      public string mac
      {
         get
         {
            if (this._chkMac.Checked && this._txtMACs.Text != string.Empty)
            {
               return this._txtMACs.Text;
            }
            return null;
         }
         set
         {
            if (value != null)
            {
               this._chkMac.Checked = true;
               this._txtMACs.Text = value.Replace("<!comma!>", "\\" + RuleSeparator);
            }
            else
            {
               this._chkMac.Checked = false;
               this._txtMACs.Text = string.Empty;
            }
         }
      }

      /// <summary>
      /// Backed directly by the any-hosts check box. The designer checks this box by default, so a
      /// page built without a rule starts out applying to any host.
      /// </summary>
      public bool allHosts
      {
         get
         {
            return this._chkAll.Checked;
         }
         set
         {
            this._chkAll.Checked = value;
         }
      }



      #endregion

      #region event methods

      /// <summary>
      /// Each attribute's text box is editable only while its check box is checked. The getters
      /// apply the same rule by ignoring unchecked boxes.
      /// </summary>
      private void _chVendor_CheckedChanged(object sender, EventArgs e)
      {
         this._txtVendor.Enabled = this._chVendor.Checked;
      }

      private void _chkAsset_CheckedChanged(object sender, EventArgs e)
      {
         this._txtAsset.Enabled = this._chkAsset.Checked;
      }

      private void _chDomain_CheckedChanged(object sender, EventArgs e)
      {
         this._txtDomain.Enabled = this._chkDomain.Checked;
      }

      private void _chkSerial_CheckedChanged(object sender, EventArgs e)
      {
         this._txtSerial.Enabled = this._chkSerial.Checked;
      }

      private void _chkUUID_CheckedChanged(object sender, EventArgs e)
      {
         this._txtUUID.Enabled = this._chkUUID.Checked;
      }

      private void _chkHostname_CheckedChanged(object sender, EventArgs e)
      {
         this._txtHostname.Enabled = this._chkHostname.Checked;
      }

      private void _chkIpv4_CheckedChanged(object sender, EventArgs e)
      {
         this._txtIpAddresses.Enabled = this._chkIpv4.Checked;
      }

      private void _chkModel_CheckedChanged(object sender, EventArgs e)
      {
         this._txtModel.Enabled = this._chkModel.Checked;
      }

      private void _chkMac_CheckedChanged(object sender, EventArgs e)
      {
         this._txtMACs.Enabled = this._chkMac.Checked;
      }

      /// <summary>
      /// The whole pattern group is disabled while the page applies to any host. The attribute
      /// values stay in the controls and can still be read through the properties, but ValidateData
      /// no longer looks at them.
      /// </summary>
      private void _chkAll_CheckedChanged(object sender, EventArgs e)
      {
         this._grpPattern.Enabled = !this._chkAll.Checked;
      }

      private void _chkOemString_CheckedChanged(object sender, EventArgs e)
      {
         this._txtOemString.Enabled = this._chkOemString.Checked;
      }
      #endregion

      #region Component Designer generated code
      
      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         // The components container is disposed only on a managed dispose and only when it exists.
         // base.Dispose runs in every case.
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this._chVendor = new System.Windows.Forms.CheckBox();
         this._chkAsset = new System.Windows.Forms.CheckBox();
         this._chkDomain = new System.Windows.Forms.CheckBox();
         this._chkSerial = new System.Windows.Forms.CheckBox();
         this._chkUUID = new System.Windows.Forms.CheckBox();
         this._chkHostname = new System.Windows.Forms.CheckBox();
         this._chkIpv4 = new System.Windows.Forms.CheckBox();
         this._chkModel = new System.Windows.Forms.CheckBox();
         this._chkMac = new System.Windows.Forms.CheckBox();
         this._txtVendor = new System.Windows.Forms.TextBox();
         this._txtAsset = new System.Windows.Forms.TextBox();
         this._txtDomain = new System.Windows.Forms.TextBox();
         this._txtSerial = new System.Windows.Forms.TextBox();
         this._txtHostname = new System.Windows.Forms.TextBox();
         this._txtModel = new System.Windows.Forms.TextBox();
         this._txtUUID = new System.Windows.Forms.TextBox();
         this._grpPattern = new System.Windows.Forms.GroupBox();
         this._txtMACs = new System.Windows.Forms.TextBox();
         this.label1 = new System.Windows.Forms.Label();
         this._txtIpAddresses = new System.Windows.Forms.TextBox();
         this._txtOemString = new System.Windows.Forms.TextBox();
         this._chkOemString = new System.Windows.Forms.CheckBox();
         this._chkAll = new System.Windows.Forms.CheckBox();
         this._grpPattern.SuspendLayout();
         this.SuspendLayout();
         // 
         // _chVendor
         // 
         this._chVendor.AutoSize = true;
         this._chVendor.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
         this._chVendor.Location = new System.Drawing.Point(14, 20);
         this._chVendor.Name = "_chVendor";
         this._chVendor.Size = new System.Drawing.Size(60, 17);
         this._chVendor.TabIndex = 4;
         this._chVendor.Text = "Vendor";
         this._chVendor.UseVisualStyleBackColor = true;
         this._chVendor.CheckedChanged += new System.EventHandler(this._chVendor_CheckedChanged);
         // 
         // _chkAsset
         // 
         this._chkAsset.AutoSize = true;
         this._chkAsset.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
         this._chkAsset.Location = new System.Drawing.Point(14, 49);
         this._chkAsset.Name = "_chkAsset";
         this._chkAsset.Size = new System.Drawing.Size(58, 17);
         this._chkAsset.TabIndex = 6;
         this._chkAsset.Text = "Asset :";
         this._chkAsset.UseVisualStyleBackColor = true;
         this._chkAsset.CheckedChanged += new System.EventHandler(this._chkAsset_CheckedChanged);
         // 
         // _chkDomain
         // 
         this._chkDomain.AutoSize = true;
         this._chkDomain.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
         this._chkDomain.Location = new System.Drawing.Point(14, 78);
         this._chkDomain.Name = "_chkDomain";
         this._chkDomain.Size = new System.Drawing.Size(68, 17);
         this._chkDomain.TabIndex = 8;
         this._chkDomain.Text = "Domain :";
         this._chkDomain.UseVisualStyleBackColor = true;
         this._chkDomain.CheckedChanged += new System.EventHandler(this._chDomain_CheckedChanged);
         // 
         // _chkSerial
         // 
         this._chkSerial.AutoSize = true;
         this._chkSerial.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
         this._chkSerial.Location = new System.Drawing.Point(14, 107);
         this._chkSerial.Name = "_chkSerial";
         this._chkSerial.Size = new System.Drawing.Size(58, 17);
         this._chkSerial.TabIndex = 10;
         this._chkSerial.Text = "Serial :";
         this._chkSerial.UseVisualStyleBackColor = true;
         this._chkSerial.CheckedChanged += new System.EventHandler(this._chkSerial_CheckedChanged);
         // 
         // _chkUUID
         // 
         this._chkUUID.AutoSize = true;
         this._chkUUID.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
         this._chkUUID.Location = new System.Drawing.Point(14, 136);
         this._chkUUID.Name = "_chkUUID";
         this._chkUUID.Size = new System.Drawing.Size(59, 17);
         this._chkUUID.TabIndex = 12;
         this._chkUUID.Text = "UUID :";
         this._chkUUID.UseVisualStyleBackColor = true;
         this._chkUUID.CheckedChanged += new System.EventHandler(this._chkUUID_CheckedChanged);
         // 
         // _chkHostname
         // 
         this._chkHostname.AutoSize = true;
         this._chkHostname.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
         this._chkHostname.Location = new System.Drawing.Point(14, 165);
         this._chkHostname.Name = "_chkHostname";
         this._chkHostname.Size = new System.Drawing.Size(80, 17);
         this._chkHostname.TabIndex = 14;
         this._chkHostname.Text = "Hostname :";
         this._chkHostname.UseVisualStyleBackColor = true;
         this._chkHostname.CheckedChanged += new System.EventHandler(this._chkHostname_CheckedChanged);
         // 
         // _chkIpv4
         // 
         this._chkIpv4.AutoSize = true;
         this._chkIpv4.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
         this._chkIpv4.Location = new System.Drawing.Point(14, 196);
         this._chkIpv4.Name = "_chkIpv4";
         this._chkIpv4.Size = new System.Drawing.Size(52, 17);
         this._chkIpv4.TabIndex = 16;
         this._chkIpv4.Text = "ipv4 :";
         this._chkIpv4.UseVisualStyleBackColor = true;
         this._chkIpv4.CheckedChanged += new System.EventHandler(this._chkIpv4_CheckedChanged);
         // 
         // _chkModel
         // 
         this._chkModel.AutoSize = true;
         this._chkModel.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
         this._chkModel.Location = new System.Drawing.Point(14, 226);
         this._chkModel.Name = "_chkModel";
         this._chkModel.Size = new System.Drawing.Size(61, 17);
         this._chkModel.TabIndex = 19;
         this._chkModel.Text = "Model :";
         this._chkModel.UseVisualStyleBackColor = true;
         this._chkModel.CheckedChanged += new System.EventHandler(this._chkModel_CheckedChanged);
         // 
         // _chkMac
         // 
         this._chkMac.AutoSize = true;
         this._chkMac.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
         this._chkMac.Location = new System.Drawing.Point(14, 257);
         this._chkMac.Name = "_chkMac";
         this._chkMac.Size = new System.Drawing.Size(55, 17);
         this._chkMac.TabIndex = 21;
         this._chkMac.Text = "MAC :";
         this._chkMac.UseVisualStyleBackColor = true;
         this._chkMac.CheckedChanged += new System.EventHandler(this._chkMac_CheckedChanged);
         // 
         // _txtVendor
         // 
         this._txtVendor.Enabled = false;
         this._txtVendor.Location = new System.Drawing.Point(121, 18);
         this._txtVendor.Name = "_txtVendor";
         this._txtVendor.Size = new System.Drawing.Size(296, 21);
         this._txtVendor.TabIndex = 5;
         // 
         // _txtAsset
         // 
         this._txtAsset.Enabled = false;
         this._txtAsset.Location = new System.Drawing.Point(121, 47);
         this._txtAsset.Name = "_txtAsset";
         this._txtAsset.Size = new System.Drawing.Size(296, 21);
         this._txtAsset.TabIndex = 7;
         // 
         // _txtDomain
         // 
         this._txtDomain.Enabled = false;
         this._txtDomain.Location = new System.Drawing.Point(121, 76);
         this._txtDomain.Name = "_txtDomain";
         this._txtDomain.Size = new System.Drawing.Size(296, 21);
         this._txtDomain.TabIndex = 9;
         // 
         // _txtSerial
         // 
         this._txtSerial.Enabled = false;
         this._txtSerial.Location = new System.Drawing.Point(121, 105);
         this._txtSerial.Name = "_txtSerial";
         this._txtSerial.Size = new System.Drawing.Size(296, 21);
         this._txtSerial.TabIndex = 11;
         // 
         // _txtHostname
         // 
         this._txtHostname.Enabled = false;
         this._txtHostname.Location = new System.Drawing.Point(121, 163);
         this._txtHostname.Name = "_txtHostname";
         this._txtHostname.Size = new System.Drawing.Size(296, 21);
         this._txtHostname.TabIndex = 15;
         // 
         // _txtModel
         // 
         this._txtModel.Enabled = false;
         this._txtModel.Location = new System.Drawing.Point(121, 224);
         this._txtModel.Name = "_txtModel";
         this._txtModel.Size = new System.Drawing.Size(296, 21);
         this._txtModel.TabIndex = 20;
         // 
         // _txtUUID
         // 
         this._txtUUID.Enabled = false;
         this._txtUUID.Location = new System.Drawing.Point(121, 134);
         this._txtUUID.Name = "_txtUUID";
         this._txtUUID.Size = new System.Drawing.Size(296, 21);
         this._txtUUID.TabIndex = 13;
         // 
         // _grpPattern
         // 
         this._grpPattern.Controls.Add(this._txtMACs);
         this._grpPattern.Controls.Add(this.label1);
         this._grpPattern.Controls.Add(this._txtIpAddresses);
         this._grpPattern.Controls.Add(this._txtOemString);
         this._grpPattern.Controls.Add(this._chkOemString);
         this._grpPattern.Controls.Add(this._chVendor);
         this._grpPattern.Controls.Add(this._chkAsset);
         this._grpPattern.Controls.Add(this._chkDomain);
         this._grpPattern.Controls.Add(this._chkSerial);
         this._grpPattern.Controls.Add(this._chkUUID);
         this._grpPattern.Controls.Add(this._txtUUID);
         this._grpPattern.Controls.Add(this._chkHostname);
         this._grpPattern.Controls.Add(this._txtModel);
         this._grpPattern.Controls.Add(this._chkIpv4);
         this._grpPattern.Controls.Add(this._txtHostname);
         this._grpPattern.Controls.Add(this._chkModel);
         this._grpPattern.Controls.Add(this._txtSerial);
         this._grpPattern.Controls.Add(this._chkMac);
         this._grpPattern.Controls.Add(this._txtDomain);
         this._grpPattern.Controls.Add(this._txtVendor);
         this._grpPattern.Controls.Add(this._txtAsset);
         this._grpPattern.Enabled = false;
         this._grpPattern.Location = new System.Drawing.Point(3, 21);
         this._grpPattern.Name = "_grpPattern";
         this._grpPattern.Size = new System.Drawing.Size(541, 342);
         this._grpPattern.TabIndex = 7;
         this._grpPattern.TabStop = false;
         this._grpPattern.Text = "Pattern";
         // 
         // _txtMACs
         // 
         this._txtMACs.Enabled = false;
         this._txtMACs.Location = new System.Drawing.Point(121, 253);
         this._txtMACs.Name = "_txtMACs";
         this._txtMACs.Size = new System.Drawing.Size(296, 21);
         this._txtMACs.TabIndex = 24;
         // 
         // label1
         // 
         this.label1.AutoSize = true;
         this.label1.Location = new System.Drawing.Point(11, 316);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(258, 13);
         this.label1.TabIndex = 23;
         this.label1.Text = "Note : Use , (comma)  as separator and \\, as comma";
         // 
         // _txtIpAddresses
         // 
         this._txtIpAddresses.Enabled = false;
         this._txtIpAddresses.Location = new System.Drawing.Point(121, 194);
         this._txtIpAddresses.Name = "_txtIpAddresses";
         this._txtIpAddresses.Size = new System.Drawing.Size(296, 21);
         this._txtIpAddresses.TabIndex = 22;
         // 
         // _txtOemString
         // 
         this._txtOemString.Enabled = false;
         this._txtOemString.Location = new System.Drawing.Point(121, 285);
         this._txtOemString.Name = "_txtOemString";
         this._txtOemString.Size = new System.Drawing.Size(296, 21);
         this._txtOemString.TabIndex = 2;
         // 
         // _chkOemString
         // 
         this._chkOemString.AutoSize = true;
         this._chkOemString.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
         this._chkOemString.Location = new System.Drawing.Point(14, 287);
         this._chkOemString.Name = "_chkOemString";
         this._chkOemString.Size = new System.Drawing.Size(86, 17);
         this._chkOemString.TabIndex = 1;
         this._chkOemString.Text = "OEM String :";
         this._chkOemString.UseVisualStyleBackColor = true;
         this._chkOemString.CheckedChanged += new System.EventHandler(this._chkOemString_CheckedChanged);
         // 
         // _chkAll
         // 
         this._chkAll.AutoSize = true;
         this._chkAll.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
         this._chkAll.Checked = true;
         this._chkAll.CheckState = System.Windows.Forms.CheckState.Checked;
         this._chkAll.Location = new System.Drawing.Point(17, -2);
         this._chkAll.Name = "_chkAll";
         this._chkAll.Size = new System.Drawing.Size(116, 17);
         this._chkAll.TabIndex = 1;
         this._chkAll.Text = "Apply to any hosts";
         this._chkAll.UseVisualStyleBackColor = true;
         this._chkAll.CheckedChanged += new System.EventHandler(this._chkAll_CheckedChanged);
         // 
         // TocGenericRulesPage
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this._chkAll);
         this.Controls.Add(this._grpPattern);
         this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.Name = "TocGenericRulesPage";
         this.Size = new System.Drawing.Size(573, 428);
         this._grpPattern.ResumeLayout(false);
         this._grpPattern.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion
   }
}
