/*
 * Wizard page that edits the IP address and subnet mask of one host port group, kept as the
 * "address" and "subnetmask" entries of profilePath.parameters. OnActivate copies those entries
 * into the two address editors and sets the default-value checkbox. ValidateData either removes
 * both entries when the default is chosen, or checks the editors and writes new values back. A
 * change in either editor recomputes the last address of the range from the inherited quantity and
 * the mask. The group box with the editors is enabled only while the checkbox is unchecked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VpxClientCommon.WizardFramework;
using VpxClientCommon.Util;
using VirtualInfrastructure;
using EvteTo.net.RBDAutomation.Types;
using System.Drawing;
using RbdApi;

namespace autodeploy.Wizard.AddProfileTemplate
{
    public class TocIpParameter : TocParameter, Parameters
    {
      private System.ComponentModel.IContainer components;
      private IPAddressEdit _ipStartingAddress;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.Label _lblLastIpAddress;
      private IPAddressEdit _ipMask;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.Label _lblName;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Label _lblMandatory;
      private System.Windows.Forms.GroupBox _grpIP;
      private System.Windows.Forms.CheckBox _chkDefault;

      public TocIpParameter()
      {
                 InitializeComponent();
      }
      /// <summary>
      /// The base constructor stores profilePath, so it can be read here. The TOC entry, title and
      /// subtitle set by the base are then replaced with ones built from the host port group name.
      /// </summary>
      public TocIpParameter(TocWizard myBoss, ProfilePath _profilePath)
         : base(myBoss, _profilePath)
      {
            InitializeComponent();
         mSubtitle = "Set Ip Address to HostPortGroup " + profilePath.getHostPortGroup();
         mTocEntry = profilePath.getHostPortGroup() +
             " (Ip)";
         mTitle = mTocEntry;
      }

      public override void OnActivate()
      {

         try
         {
            _lblName.Text = profilePath.getHostPortGroup();

            // Both entries must already exist with the expected value types. A missing key or a
            // wrong type makes a lookup or a later member access throw. The outer catch then logs
            // the error and leaves the page only partly filled.
            ProfileParameterValueIpMask ipmask = profilePath.parameters["subnetmask"].value as ProfileParameterValueIpMask;
            if (ipmask.mask != String.Empty)
            {
               _ipMask.AddressString = ipmask.mask;
            }

            ProfileParameterValueIpRange ip = profilePath.parameters["address"].value as ProfileParameterValueIpRange;
            if (ip.startingAddress != String.Empty)
            {
               _ipStartingAddress.AddressString = ip.startingAddress;
               // The last address is computed only when a starting address exists. For that it
               // uses the mask that has just been loaded above, so the mask has to be set first.
               _lblLastIpAddress.Text = _ipStartingAddress.getIpMaxRange(quantity, _ipMask.ipAddress); 
            }
            // On a mandatory path the default cannot be chosen, so the editors are always enabled.
            if (profilePath.mandatory)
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
               // On an optional path, a missing address or a missing mask means the default is in
               // use and the editors are disabled.
               if (ip.startingAddress == String.Empty || ipmask.mask == String.Empty)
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
         // When the default is chosen, both entries are dropped so the profile keeps its default,
         // and the editors are not checked.
         if (!profilePath.mandatory)
         {
            if (_chkDefault.Checked)
            {
               profilePath.parameters.Remove("address");
               profilePath.parameters.Remove("subnetmask");
               return PageValidationResult.Success;
            }
         }

         // A failed check shows a warning and returns Error before any entry is written, so a
         // wrong mask leaves the stored address unchanged too.
         if ((!_ipStartingAddress.ipAddressValidate()) || (!_ipStartingAddress.noZero()))
         {
            Dialogs.ShowWarning("Network Ip address is missing or wrong", "Invalid Input", MessageBoxButtons.OK,
             MessageBoxDefaultButton.Button1);
            return PageValidationResult.Error;
         }
         if ((!_ipMask.ipAddressValidate()) || (!_ipMask.noZero()))
         {
            Dialogs.ShowWarning("Network Mask is missing or wrong", "Invalid Input", MessageBoxButtons.OK,
             MessageBoxDefaultButton.Button1);
            return PageValidationResult.Error;
         }

         // Each entry is added when it is missing, for example after an earlier pass removed it
         // for the default. Otherwise its value is replaced with a new object.
         if (!profilePath.parameters.ContainsKey("address"))
         {
            profilePath.parameters.Add("address", new ProfileParameter("address",
                new ProfileParameterValueIpRange(_ipStartingAddress.AddressString)));
         }
         else
         {
            profilePath.parameters["address"].value = new ProfileParameterValueIpRange(_ipStartingAddress.AddressString);
         }
         if (!profilePath.parameters.ContainsKey("subnetmask"))
         {
            profilePath.parameters.Add("subnetmask", new ProfileParameter("subnetmask",
                new ProfileParameterValueIpMask(_ipMask.AddressString)));
         }
         else
         {
            profilePath.parameters["subnetmask"].value = new ProfileParameterValueIpMask(_ipMask.AddressString);
         }
         return PageValidationResult.Success;
      }

      private void _ipStartingAddress_IpChanged(object sender, EventArgs e)
      {
         _lblLastIpAddress.Text = _ipStartingAddress.getIpMaxRange(quantity, _ipMask.ipAddress);
         if (!_ipMask.noZero())
         {
             _ipMask.AddressString = "255.255.255.0";
         }
      }

      /// <summary>
      /// This also fires when OnActivate sets Checked in code, which is why the group state always
      /// matches the box.
      /// </summary>
      private void _chkDefault_CheckedChanged(object sender, EventArgs e)
      {
         _grpIP.Enabled = !_chkDefault.Checked;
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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TocIpParameter));
         this._ipStartingAddress = new IPAddressEdit();
         this.label2 = new System.Windows.Forms.Label();
         this.label3 = new System.Windows.Forms.Label();
         this._lblLastIpAddress = new System.Windows.Forms.Label();
         this._ipMask = new IPAddressEdit();
         this.label4 = new System.Windows.Forms.Label();
         this._lblName = new System.Windows.Forms.Label();
         this.label1 = new System.Windows.Forms.Label();
         this._lblMandatory = new System.Windows.Forms.Label();
         this._grpIP = new System.Windows.Forms.GroupBox();
         this._chkDefault = new System.Windows.Forms.CheckBox();
         this._grpIP.SuspendLayout();
         this.SuspendLayout();
         // 
         // _ipStartingAddress
         // 
         this._ipStartingAddress.BackColor = System.Drawing.Color.White;
         this._ipStartingAddress.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this._ipStartingAddress.ErrorColor = System.Drawing.Color.Red;
         this._ipStartingAddress.ipAddress = ((System.Net.IPAddress)(resources.GetObject("_ipStartingAddress.ipAddress")));
         this._ipStartingAddress.Location = new System.Drawing.Point(127, 22);
         this._ipStartingAddress.Name = "_ipStartingAddress";
         this._ipStartingAddress.Size = new System.Drawing.Size(149, 24);
         this._ipStartingAddress.TabIndex = 5;
         this._ipStartingAddress.IpChanged += new System.EventHandler(this._ipStartingAddress_IpChanged);
         // 
         // label2
         // 
         this.label2.AutoSize = true;
         this.label2.Location = new System.Drawing.Point(6, 28);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(101, 13);
         this.label2.TabIndex = 6;
         this.label2.Text = "Starting IpAddress:";
         // 
         // label3
         // 
         this.label3.AutoSize = true;
         this.label3.Location = new System.Drawing.Point(291, 28);
         this.label3.Name = "label3";
         this.label3.Size = new System.Drawing.Size(83, 13);
         this.label3.TabIndex = 7;
         this.label3.Text = "Last IpAddress:";
         // 
         // _lblLastIpAddress
         // 
         this._lblLastIpAddress.AutoSize = true;
         this._lblLastIpAddress.Location = new System.Drawing.Point(380, 28);
         this._lblLastIpAddress.Name = "_lblLastIpAddress";
         this._lblLastIpAddress.Size = new System.Drawing.Size(27, 13);
         this._lblLastIpAddress.TabIndex = 8;
         this._lblLastIpAddress.Text = ".....";
         // 
         // _ipMask
         // 
         this._ipMask.BackColor = System.Drawing.Color.White;
         this._ipMask.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this._ipMask.ErrorColor = System.Drawing.Color.Red;
         this._ipMask.ipAddress = ((System.Net.IPAddress)(resources.GetObject("_ipMask.ipAddress")));
         this._ipMask.Location = new System.Drawing.Point(127, 77);
         this._ipMask.Mask = true;
         this._ipMask.Name = "_ipMask";
         this._ipMask.Size = new System.Drawing.Size(149, 24);
         this._ipMask.TabIndex = 9;
         this._ipMask.IpChanged += new System.EventHandler(this._ipStartingAddress_IpChanged);
         // 
         // label4
         // 
         this.label4.AutoSize = true;
         this.label4.Location = new System.Drawing.Point(6, 88);
         this.label4.Name = "label4";
         this.label4.Size = new System.Drawing.Size(38, 13);
         this.label4.TabIndex = 10;
         this.label4.Text = "Mask :";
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
         // _lblMandatory
         // 
         this._lblMandatory.AutoSize = true;
         this._lblMandatory.Dock = System.Windows.Forms.DockStyle.Right;
         this._lblMandatory.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this._lblMandatory.Location = new System.Drawing.Point(500, 0);
         this._lblMandatory.Name = "_lblMandatory";
         this._lblMandatory.Size = new System.Drawing.Size(73, 13);
         this._lblMandatory.TabIndex = 16;
         this._lblMandatory.Text = "(*Mandatory)";
         // 
         // _grpIP
         // 
         this._grpIP.Controls.Add(this.label2);
         this._grpIP.Controls.Add(this._ipStartingAddress);
         this._grpIP.Controls.Add(this.label3);
         this._grpIP.Controls.Add(this._lblLastIpAddress);
         this._grpIP.Controls.Add(this._ipMask);
         this._grpIP.Controls.Add(this.label4);
         this._grpIP.Location = new System.Drawing.Point(26, 130);
         this._grpIP.Name = "_grpIP";
         this._grpIP.Size = new System.Drawing.Size(499, 123);
         this._grpIP.TabIndex = 17;
         this._grpIP.TabStop = false;
         // 
         // _chkDefault
         // 
         this._chkDefault.AutoSize = true;
         this._chkDefault.Location = new System.Drawing.Point(26, 107);
         this._chkDefault.Name = "_chkDefault";
         this._chkDefault.Size = new System.Drawing.Size(110, 17);
         this._chkDefault.TabIndex = 18;
         this._chkDefault.Text = "Use default value";
         this._chkDefault.UseVisualStyleBackColor = true;
         this._chkDefault.CheckedChanged += new System.EventHandler(this._chkDefault_CheckedChanged);
         // 
         // TocIpParameter
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this._chkDefault);
         this.Controls.Add(this._grpIP);
         this.Controls.Add(this._lblMandatory);
         this.Controls.Add(this._lblName);
         this.Controls.Add(this.label1);
         this.Name = "TocIpParameter";
         this._grpIP.ResumeLayout(false);
         this._grpIP.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();
      }
   }
}
