using System;
using System.Reflection;
using EvteTo.VIClient.Plugins2;
using System.Windows.Forms;

namespace autodeploy
{
    /// <summary>
    /// Menu item that shows the plug-in's name and version.
    /// </summary>
    public class ExtensionAboutTMI : ToolStripMenuItem
    {
        // global object : to be use only when the plugin is loaded ( not in designer mode )
        public static VIApp VI_APP;
        private autoDeployPlugin ParentPlugin;

        public ExtensionAboutTMI(Extension extension, autoDeployPlugin lplugin)
        {
            ParentPlugin = lplugin;
            this.Name = extension.Name;
            this.Text = this.Name;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            string name = ParentPlugin.mainExtension != null ? ParentPlugin.mainExtension.Name : Settings.__PRODUCTNAME;
            MessageBox.Show(string.Format("{0}\nVersion {1}", name, Assembly.GetExecutingAssembly().GetName().Version),
                this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
