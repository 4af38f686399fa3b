using System;
using System.Collections;
using System.Net.Sockets;
using EvteTo.VIClient.Plugins2;
using System.Windows.Forms;
using VpxClientCommon.Util;

namespace autodeploy
{
    /// <summary>
    /// Host menu item that wakes the selected hosts: a Wake-on-LAN packet to the MAC of each
    /// host's management NIC, sent to the address and port of the settings.
    /// </summary>
    public class ExtensionhostWOLTMI : ToolStripMenuItem
    {
        private const string MANAGEMENT_NETWORK = "Management Network";
        private Extension _associatedExtension;

        public ExtensionhostWOLTMI(Extension extension, autoDeployPlugin lplugin)
        {
            _associatedExtension = extension;
            this.Name = extension.Name;
            this.Text = this.Name;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);

            if (_associatedExtension == null || _associatedExtension.Context == null ||
                !(_associatedExtension.Context.Object is IList))
            {
                Globals.log.ErrorFormat("no associated extension on menu {0}", this.Name);
                return;
            }
            foreach (Object item in (IList)_associatedExtension.Context.Object)
            {
                try
                {
                    WakeUp((ManagedObjectReference)item);
                }
                catch (Exception ex)
                {
                    Globals.LogException(ex);
                    Dialogs.ShowException(ex);
                }
            }
        }

        /// <summary>
        /// Sends the magic packet for the management NIC of the host that mor names.
        /// </summary>
        public static void WakeUp(ManagedObjectReference mor)
        {
            VCenter vc = Globals.vCenter[mor.ServerUuid];
            Vmomi.HostSystem host = (Vmomi.HostSystem)ManagedObjectReferenceImpl.ToManagedObject(mor, vc.Service);
            foreach (Vmomi.Host.VirtualNic vn in host.GetConfig().Network.Vnic)
            {
                if (vn.Portgroup == MANAGEMENT_NETWORK)
                {
                    SendMagicPacket(vn.Spec.Mac);
                    Globals.log.InfoFormat("Wake On Line sent to host {0} ({1})", host.GetName(), vn.Spec.Mac);
                    return;
                }
            }
            throw new Exception(string.Format("Host {0} has no {1} NIC", host.GetName(), MANAGEMENT_NETWORK));
        }

        /// <summary>
        /// The packet is 6 bytes 0xFF followed by the 6 MAC bytes 16 times. Address and port come
        /// from the settings WolAddress and WolPort (default broadcast, port 9).
        /// </summary>
        private static void SendMagicPacket(string mac)
        {
            string[] parts = mac.Split(':', '-');
            if (parts.Length != 6)
            {
                throw new FormatException(string.Format("Invalid MAC address {0}", mac));
            }
            byte[] packet = new byte[6 + 16 * 6];
            for (int i = 0; i < 6; i++)
            {
                packet[i] = 0xFF;
            }
            for (int i = 6; i < packet.Length; i++)
            {
                packet[i] = Convert.ToByte(parts[i % 6], 16);
            }
            using (UdpClient client = new UdpClient())
            {
                client.EnableBroadcast = true;
                client.Send(packet, packet.Length, Settings.ReadSetting("WolAddress", "255.255.255.255"),
                    Convert.ToInt32(Settings.ReadSetting("WolPort", "9")));
            }
        }
    }
}
