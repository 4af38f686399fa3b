// The example host standing in for the desktop management client: its window with the applications and the hosts.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using autodeploy;
using EvteTo.VIClient.Plugins2;
using VmomiSupport;

namespace VpxClient
{
    public class MainForm : Form
    {
        private const string HostMenus = "InventoryMenus.HostSystem";
        private readonly VIAppImpl mApp;
        private readonly autoDeployPlugin mPlugin = new autoDeployPlugin();
        private readonly ListBox mApplications = new ListBox { Dock = DockStyle.Top, DisplayMember = "Name" };
        private readonly ListView mHosts = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
        private readonly Panel mView = new Panel { Dock = DockStyle.Fill };
        private readonly ContextMenuStrip mHostMenu = new ContextMenuStrip();

        public MainForm(VIAppImpl app)
        {
            mApp = app;
            Text = "VpxClient";
            Size = new Size(1200, 750);
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(mHosts);
            split.Panel1.Controls.Add(new Label { Text = "Hosts", Dock = DockStyle.Top, Height = 20 });
            split.Panel1.Controls.Add(mApplications);
            split.Panel1.Controls.Add(new Label { Text = "Home \u203a Applications", Dock = DockStyle.Top, Height = 20 });
            split.Panel2.Controls.Add(mView);
            Controls.Add(split);
            split.SplitterDistance = 280;
            mHosts.Columns.Add("Host", 150);
            mHosts.Columns.Add("Server", 120);
            mHosts.ContextMenuStrip = mHostMenu;
            mHostMenu.Opening += OnHostMenuOpening;
            mApplications.SelectedIndexChanged += OnApplicationSelected;
            mApp.Inventory.Navigated += OnNavigated;
            mApp.Unloading += delegate { BeginInvoke((MethodInvoker)Close); };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            mPlugin.Load(mApp);
            foreach (Extension extension in mApp.GetExtensions(ExtensionPoints.Views.Home.Applications))
            {
                mApplications.Items.Add(extension);
            }
            foreach (ServerInfo server in mApp.ServerList)
            {
                Service service = ServiceManager.GetService(new Uri(server.ServiceUrl), server.UserSession.SessionCookie);
                foreach (Vmomi.HostSystem host in service.ManagedObjects.Values.OfType<Vmomi.HostSystem>().OrderBy(h => h.Name))
                {
                    mHosts.Items.Add(new ListViewItem(new[] { host.Name, service.Name }) { Tag = host });
                }
            }
            if (mApplications.Items.Count > 0)
            {
                mApplications.SelectedIndex = 0;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            mPlugin.Unload();
            base.OnFormClosed(e);
        }

        private void OnApplicationSelected(object sender, EventArgs e)
        {
            ExtensionImpl extension = mApplications.SelectedItem as ExtensionImpl;
            if (extension == null)
            {
                return;
            }
            extension.Activate();
            mView.Controls.Clear();
            if (extension.Content is Control)
            {
                mView.Controls.Add((Control)extension.Content);
            }
        }

        private void OnHostMenuOpening(object sender, CancelEventArgs e)
        {
            List<ManagedObjectReference> selected = new List<ManagedObjectReference>();
            foreach (ListViewItem item in mHosts.SelectedItems)
            {
                selected.Add(ManagedObjectReferenceImpl.ToManagedObjectReference((Vmomi.HostSystem)item.Tag));
            }
            mHostMenu.Items.Clear();
            foreach (ExtensionImpl extension in mApp.GetExtensions(HostMenus))
            {
                extension.SetContext(selected);
                extension.Activate();
                if (extension.Content is ToolStripItem)
                {
                    mHostMenu.Items.Add((ToolStripItem)extension.Content);
                }
            }
            e.Cancel = selected.Count == 0 || mHostMenu.Items.Count == 0;
        }

        private void OnNavigated(ManagedObjectReference mor, NavigationKeys key)
        {
            if (InvokeRequired)
            {
                BeginInvoke((Action<ManagedObjectReference, NavigationKeys>)OnNavigated, mor, key);
                return;
            }
            foreach (ListViewItem item in mHosts.Items)
            {
                Vmomi.HostSystem host = (Vmomi.HostSystem)item.Tag;
                item.Selected = host.Id == mor.Id && host.WsdlTypeName == mor.WsdlTypeName && host.ServerUuid == mor.ServerUuid;
                if (item.Selected)
                {
                    item.EnsureVisible();
                }
            }
            mHosts.Focus();
        }
    }
}
