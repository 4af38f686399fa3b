using System;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Windows.Forms;
using EvteTo.net.RBDAutomation.Types;

namespace autodeploy.Wizard.AddProfileTemplate
{
   /// <summary>
   /// Edit box for a dotted IPv4 address (four parts of 0-255), or for a net mask when Mask is
   /// set. Text that is no valid value is shown in ErrorColor.
   /// </summary>
   public class IPAddressEdit : UserControl
   {
      private TextBox _txtAddress;
      private Color errorColor = Color.Red;
      private bool mask;

      public event EventHandler IpChanged;

      public IPAddressEdit()
      {
         InitializeComponent();
      }

      public Color ErrorColor
      {
         get { return errorColor; }
         set { errorColor = value; showState(); }
      }

      // The value must also be a contiguous net mask, such as 255.255.255.0.
      public bool Mask
      {
         get { return mask; }
         set { mask = value; showState(); }
      }

      public string AddressString
      {
         get { return _txtAddress.Text.Trim(); }
         set { _txtAddress.Text = value; }
      }

      public IPAddress ipAddress
      {
         get
         {
            uint address;
            if (!ipAddressValidate() || !parse(AddressString, out address))
               return null;
            return new IPAddress(new byte[] { (byte)(address >> 24), (byte)(address >> 16), (byte)(address >> 8), (byte)address });
         }
         set { AddressString = (value == null) ? String.Empty : value.ToString(); }
      }

      public bool ipAddressValidate()
      {
         uint address;
         if (!parse(AddressString, out address))
            return false;
         // The ones of a mask come first, so its complement plus one has at most one bit set.
         return !mask || (~address & (~address + 1)) == 0;
      }

      // False for an empty box and for 0.0.0.0.
      public bool noZero()
      {
         uint address;
         return AddressString != String.Empty && !(parse(AddressString, out address) && address == 0);
      }

      // The address the answer template gives count hosts on, marked when it leaves the mask's subnet.
      public string getIpMaxRange(int count, IPAddress subnetMask)
      {
         uint first, last, bits = 0;
         if (!parse(AddressString, out first))
            return String.Empty;
         string lastIp = new ProfileParameterValueIpRange(AddressString).getNext(count);
         if (subnetMask != null)
            parse(subnetMask.ToString(), out bits);
         if (!parse(lastIp, out last) || last < first || ((first ^ last) & bits) != 0)
            return lastIp + " (out of subnet)";
         return lastIp;
      }

      private static bool parse(string text, out uint address)
      {
         address = 0;
         string[] parts = text.Split('.');
         if (parts.Length != 4)
            return false;
         foreach (string part in parts)
         {
            byte b;
            if (part.Length > 3 || !byte.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out b))
               return false;
            address = (address << 8) | b;
         }
         return true;
      }

      private void showState()
      {
         _txtAddress.ForeColor = (AddressString == String.Empty || ipAddressValidate()) ? SystemColors.WindowText : errorColor;
      }

      private void _txtAddress_TextChanged(object sender, EventArgs e)
      {
         showState();
         if (IpChanged != null)
            IpChanged(this, e);
      }

      private void InitializeComponent()
      {
         this._txtAddress = new TextBox();
         this.SuspendLayout();
         this._txtAddress.BorderStyle = BorderStyle.None;
         this._txtAddress.Dock = DockStyle.Fill;
         this._txtAddress.TabIndex = 0;
         this._txtAddress.TextChanged += new EventHandler(this._txtAddress_TextChanged);
         this.BackColor = SystemColors.Window;
         this.Controls.Add(this._txtAddress);
         this.Padding = new Padding(2, 3, 2, 0);
         this.Size = new Size(149, 24);
         this.ResumeLayout(false);
         this.PerformLayout();
      }
   }
}
