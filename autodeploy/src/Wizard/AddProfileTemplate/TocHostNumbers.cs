/*
 * Wizard page holding the first host's IPv4 address and the host count, exposed as properties, and
 * refusing to go on unless the address parses and is not 0.0.0.0.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VpxClientCommon.WizardFramework;
using VpxClientCommon.Util;

namespace autodeploy.Wizard.AddProfileTemplate
{
   /// <summary>
   /// The first host's IP address and the number of hosts. The wizard finds it by its Name.
   /// </summary>
   public class TocHostNumbers : TocWzPage
   {
      private IPAddressEdit _ipStartingAddress;
      private NumericUpDown _numQuantity;
      private Label label1;
      private Label label2;

      public TocHostNumbers(TocWizard myBoss)
      {
         InitializeComponent();
         mTitle = "Hosts";
         mSubtitle = "Set the IP address of the first host and the number of hosts";
         mTocEntry = "Hosts";
         mWizard = myBoss;
      }

      public string startingIp
      {
         // Trimmed text, returned whether or not it is valid.
         get { return _ipStartingAddress.AddressString; }
         set { _ipStartingAddress.AddressString = value; }
      }

      public int quantity
      {
         // The up-down's minimum is 1, so the count is never below one.
         get { return (int)_numQuantity.Value; }
         set { _numQuantity.Value = value; }
      }

      public override PageValidationResult ValidateData()
      {
         if (!_ipStartingAddress.ipAddressValidate() || !_ipStartingAddress.noZero())
         {
            Dialogs.ShowWarning("Starting Ip address is missing or wrong", "Invalid Input", MessageBoxButtons.OK,
             MessageBoxDefaultButton.Button1);
            return PageValidationResult.Error;
         }
         return PageValidationResult.Success;
      }

      private void InitializeComponent()
      {
         this._ipStartingAddress = new IPAddressEdit();
         this._numQuantity = new NumericUpDown();
         this.label1 = new Label();
         this.label2 = new Label();
         ((System.ComponentModel.ISupportInitialize)(this._numQuantity)).BeginInit();
         this.SuspendLayout();
         this.label1.AutoSize = true;
         this.label1.Location = new Point(23, 33);
         this.label1.Text = "Starting IpAddress:";
         this._ipStartingAddress.BorderStyle = BorderStyle.Fixed3D;
         this._ipStartingAddress.ErrorColor = Color.Red;
         this._ipStartingAddress.Location = new Point(153, 27);
         this._ipStartingAddress.Size = new Size(149, 24);
         this._ipStartingAddress.TabIndex = 0;
         this.label2.AutoSize = true;
         this.label2.Location = new Point(23, 71);
         this.label2.Text = "Number of hosts:";
         this._numQuantity.Location = new Point(153, 67);
         this._numQuantity.Minimum = 1;
         this._numQuantity.Size = new Size(100, 21);
         this._numQuantity.TabIndex = 1;
         this.AutoScaleDimensions = new SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.Font;
         this.Controls.Add(this.label1);
         this.Controls.Add(this._ipStartingAddress);
         this.Controls.Add(this.label2);
         this.Controls.Add(this._numQuantity);
         this.Font = new Font("Tahoma", 8.25F);
         this.Name = "TocHostNumbers";
         this.Size = new Size(573, 323);
         ((System.ComponentModel.ISupportInitialize)(this._numQuantity)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();
      }
   }
}
