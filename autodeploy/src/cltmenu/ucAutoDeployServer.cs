using System.Collections.Generic;
using EvteTo.net.RBDAutomation.Types;

namespace autodeploy.cltmenu
{
  /// <summary>
  /// Auto Deploy Server tab: per server, the configuration its Auto Deploy server reports.
  /// </summary>
  public class ucAutoDeployServer : ucGridView
  {
    public ucAutoDeployServer()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AddColumn("_colServer", "vCenter", 120);
      AddColumn("_colBiosDhcpFileName", "BIOS DHCP File Name", 120);
      AddColumn("_colEfiDhcpFileName", "EFI DHCP File Name", 120);
      AddColumn("_colBootUrl", "iPXE Boot URL", 200);
      AddColumn("_colHostBootCfgUrl", "Host Boot Config URL", 200);
      AddColumn("_colHostName", "Auto Deploy Host", 120);
      AddColumn("_colCacheSize", "Cache Size", 80);
      AddColumn("_colCacheSpaceInUse", "Cache Space In-Use", 100);
      this.Name = "ucAutoDeployServer";
    }

    protected override void Fetch(List<object[]> rows)
    {
      foreach (VCenter vc in Servers())
      {
        ConfigurationManager cm = vc.rbdClient.configurationManager;
        // Read again: the view may be shown before the read started at connection has finished.
        cm.getInfo();
        rows.Add(new object[] { vc, vc.InstanceName, cm.biosDhcpFileName, cm.efiDhcpFileName, cm.gPxeBootUrl,
          cm.hostBootCfgUrl, cm.AutodeployHostName, cm.cacheSize, cm.cacheSpaceInUse });
      }
    }
  }
}
