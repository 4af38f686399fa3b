/*
 * A wizard page that edits the IPv6 starting address and subnet prefix length for one host port
 * group of a profile path. OnActivate copies the stored "address" and "prefixlen" parameters into
 * the controls and sets whether the "Use default value" checkbox and the address group are
 * enabled, depending on whether the path is mandatory. ValidateData either removes both parameters
 * when the default is chosen, or checks that the text parses as IPv6 and writes new value objects
 * into the same parameters collection. The checkbox handler keeps the address group disabled while
 * the default is checked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using VpxClientCommon.Util;
using VpxClientCommon.WizardFramework;
using EvteTo.net.RBDAutomation.Types;
using System.Net;

namespace autodeploy.Wizard.AddProfileTemplate
{
    public class TocIpV6Parameter : TocParameter, Parameters
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label _lblLastIpAddress;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label _lblName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _ipStartingAddress;
        private NumericUpDown _numPrefixLen;
        private Label _lblMandatory;
        private CheckBox _chkDefault;
        private GroupBox _grpIP;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._lblName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._lblLastIpAddress = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._ipStartingAddress = new System.Windows.Forms.TextBox();
            this._numPrefixLen = new System.Windows.Forms.NumericUpDown();
            this._lblMandatory = new System.Windows.Forms.Label();
            this._chkDefault = new System.Windows.Forms.CheckBox();
            this._grpIP = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this._numPrefixLen)).BeginInit();
            this._grpIP.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lblName
            // 
            this._lblName.AutoSize = true;
            this._lblName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblName.Location = new System.Drawing.Point(144, 52);
            this._lblName.Name = "_lblName";
            this._lblName.Size = new System.Drawing.Size(23, 14);
            this._lblName.TabIndex = 15;
            this._lblName.Text = "....";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 53);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Host Port Group :";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(21, 70);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(112, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "Subnet prefix length :";
            // 
            // _lblLastIpAddress
            // 
            this._lblLastIpAddress.AutoSize = true;
            this._lblLastIpAddress.Location = new System.Drawing.Point(142, 107);
            this._lblLastIpAddress.Name = "_lblLastIpAddress";
            this._lblLastIpAddress.Size = new System.Drawing.Size(27, 13);
            this._lblLastIpAddress.TabIndex = 8;
            this._lblLastIpAddress.Text = ".....";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 107);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(83, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Last IpAddress:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 29);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(101, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Starting IpAddress:";
            // 
            // _ipStartingAddress
            // 
            this._ipStartingAddress.Location = new System.Drawing.Point(142, 29);
            this._ipStartingAddress.Name = "_ipStartingAddress";
            this._ipStartingAddress.Size = new System.Drawing.Size(332, 21);
            this._ipStartingAddress.TabIndex = 16;
            // 
            // _numPrefixLen
            // 
            this._numPrefixLen.Location = new System.Drawing.Point(142, 66);
            this._numPrefixLen.Maximum = new decimal(new int[] {
            128,
            0,
            0,
            0});
            this._numPrefixLen.Name = "_numPrefixLen";
            this._numPrefixLen.Size = new System.Drawing.Size(100, 21);
            this._numPrefixLen.TabIndex = 17;
            // 
            // _lblMandatory
            // 
            this._lblMandatory.AutoSize = true;
            this._lblMandatory.Dock = System.Windows.Forms.DockStyle.Right;
            this._lblMandatory.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblMandatory.Location = new System.Drawing.Point(500, 0);
            this._lblMandatory.Name = "_lblMandatory";
            this._lblMandatory.Size = new System.Drawing.Size(73, 13);
            this._lblMandatory.TabIndex = 18;
            this._lblMandatory.Text = "(*Mandatory)";
            // 
            // _chkDefault
            // 
            this._chkDefault.AutoSize = true;
            this._chkDefault.Location = new System.Drawing.Point(26, 107);
            this._chkDefault.Name = "_chkDefault";
            this._chkDefault.Size = new System.Drawing.Size(110, 17);
            this._chkDefault.TabIndex = 20;
            this._chkDefault.Text = "Use default value";
            this._chkDefault.UseVisualStyleBackColor = true;
            this._chkDefault.CheckedChanged += new System.EventHandler(this._chkDefault_CheckedChanged);
            // 
            // _grpIP
            // 
            this._grpIP.Controls.Add(this._ipStartingAddress);
            this._grpIP.Controls.Add(this.label2);
            this._grpIP.Controls.Add(this.label3);
            this._grpIP.Controls.Add(this._numPrefixLen);
            this._grpIP.Controls.Add(this._lblLastIpAddress);
            this._grpIP.Controls.Add(this.label4);
            this._grpIP.Location = new System.Drawing.Point(26, 130);
            this._grpIP.Name = "_grpIP";
            this._grpIP.Size = new System.Drawing.Size(499, 138);
            this._grpIP.TabIndex = 19;
            this._grpIP.TabStop = false;
            // 
            // TocIpV6Parameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._chkDefault);
            this.Controls.Add(this._grpIP);
            this.Controls.Add(this._lblMandatory);
            this.Controls.Add(this._lblName);
            this.Controls.Add(this.label1);
            this.Name = "TocIpV6Parameter";
            this.Size = new System.Drawing.Size(573, 376);
            ((System.ComponentModel.ISupportInitialize)(this._numPrefixLen)).EndInit();
            this._grpIP.ResumeLayout(false);
            this._grpIP.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Builds the controls only; it passes nothing to the base constructor and sets no profile
        /// path or titles.
        /// </summary>
        public TocIpV6Parameter()
        {
            InitializeComponent();
        }

        public TocIpV6Parameter(TocWizard myBoss, ProfilePath _profilePath)
            : base(myBoss, _profilePath)
        {
            InitializeComponent();
            // Titles come from the host port group, so a group named "VM Network" gets the TOC
            // entry and title "VM Network (IpV6)".
            mSubtitle = "Set IpV6 Address to HostPortGroup " + this.profilePath.getHostPortGroup();
            mTocEntry = this.profilePath.getHostPortGroup() + " (IpV6)";
            mTitle = this.mTocEntry;
        }

        public override void OnActivate()
        {
            try
            {
                _lblName.Text = this.profilePath.getHostPortGroup();

                // If the stored value is not an IPv6 range, the cast yields null and the next line
                // throws, which the catch below only logs, leaving the controls partly filled.
                ProfileParameterValueIpV6Range value = this.profilePath.parameters["address"].value as ProfileParameterValueIpV6Range;
                // An empty stored address leaves whatever text the box already holds.
                if (value.startingAddress != string.Empty)
                {
                    _ipStartingAddress.Text = value.startingAddress;
                }
                ProfileParameterValueIpV6Prefixlen prefixlen = this.profilePath.parameters["prefixlen"].value as ProfileParameterValueIpV6Prefixlen;
                // A prefix length of 0 is treated as unset. A stored value above the control's
                // maximum of 128 throws here.
                if (prefixlen.prefixlen != 0)
                {
                    _numPrefixLen.Value = prefixlen.prefixlen;
                }

                // On a mandatory path the default cannot be chosen, so the address group stays
                // enabled and an address must be entered.
                if (this.profilePath.mandatory)
                {
                    _chkDefault.Enabled = false;
                    _chkDefault.Checked = false;
                    _grpIP.Enabled = true;
                    _lblMandatory.Visible = true;
                }
                else
                {
                    _chkDefault.Enabled = true;
                    _lblMandatory.Visible = false;
                    // An empty stored address on an optional path is read as "use default".
                    // Setting Checked also raises CheckedChanged, whose handler sets the group's
                    // Enabled to the same value as the next line.
                    if (value.startingAddress == string.Empty)
                    {
                        _chkDefault.Checked = true;
                        _grpIP.Enabled = false;
                    }
                    else
                    {
                        _chkDefault.Checked = false;
                        _grpIP.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.LogException(ex);
            }
        }
        public override PageValidationResult ValidateData()
        {
            // Choosing the default on an optional path drops both parameters, and the text box is
            // not validated at all.
            if (!this.profilePath.mandatory && _chkDefault.Checked)
            {
                this.profilePath.parameters.Remove("address");
                this.profilePath.parameters.Remove("prefixlen");
                return PageValidationResult.Success;
            }

            IPAddress startingAddress;
            // The address must parse as an IPv6 address. The raw text is what gets stored, not the
            // parsed form.
            if (!IPAddress.TryParse(_ipStartingAddress.Text, out startingAddress) || startingAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6)
            {
                Dialogs.ShowWarning("Network Ip address is missing or wrong", "Invalid Input", MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
                return PageValidationResult.Error;
            }

            // Either adds the parameter or replaces its value with a new object; the existing
            // value object is never changed in place.
            if (!profilePath.parameters.ContainsKey("address"))
            {
                profilePath.parameters.Add("address", new ProfileParameter("address", new ProfileParameterValueIpV6Range(_ipStartingAddress.Text)));
            }
            else
            {
                profilePath.parameters["address"].value = new ProfileParameterValueIpV6Range(_ipStartingAddress.Text);
            }

            if (!profilePath.parameters.ContainsKey("prefixlen"))
            {
                // The prefix length comes straight from the control, range 0 to 128, so 0 is
                // stored here even though OnActivate treats a stored 0 as unset.
                profilePath.parameters.Add("prefixlen", new ProfileParameter("prefixlen", new ProfileParameterValueIpV6Prefixlen(_numPrefixLen.Value)));
            }
            else
            {
                profilePath.parameters["prefixlen"].value = new ProfileParameterValueIpV6Prefixlen(_numPrefixLen.Value);
            }
            return PageValidationResult.Success;
        }

        private void _ipStartingAddress_IpChanged(object sender, EventArgs e)
        {
        }

        private void _chkDefault_CheckedChanged(object sender, EventArgs e)
        {
            // Checked means "use default", so the address inputs are greyed out while it is set.
            _grpIP.Enabled = !_chkDefault.Checked;
        }
    }
}
