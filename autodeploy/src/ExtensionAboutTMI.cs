using EvteTo.VIClient.Plugins2;
using System.Windows.Forms;

namespace autodeploy
{
    /// <summary>
    /// Menu item of the plug-in's About extension. No extension of the host client registers it,
    /// so it holds only what the plug-in's load and unload use.
    /// </summary>
    public class ExtensionAboutTMI : ToolStripMenuItem
    {
        // global object : to be use only when the plugin is loaded ( not in designer mode )
        public static VIApp VI_APP;

        public ExtensionAboutTMI(Extension extension, autoDeployPlugin lplugin)
        {
        }
    }
}
