/*
 * Tests the Auto Deploy plug-in as the host client loads it. The shared LoadedPlugin fixture backs
 * the checks of the enabled tabs, the connected server and its hosts, the depot lists, the server
 * tab's grid and the Wake On Line menu item. PluginLoadTests builds its own loads to check
 * unloading and a load with no valid server. SettingsTests writes, reads and removes keys in the
 * config file beside the plug-in assembly, and checks the errors raised when that file or its
 * appSettings section is missing. UI state is read through Ui.Run and waited on through Ui.Until.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using autodeploy;
using autodeploy.cltmenu;
using EvteTo.CustomControls;
using EvteTo.net.ImageBuilder;
using EvteTo.net.RBDAutomation;
using EvteTo.VIClient.Plugins2;
using Xunit;

namespace AutoDeploy.Tests
{
   /// <summary>
   /// The plug-in loaded by the stand-in host client.
   /// </summary>
   public class PluginTests : IClassFixture<LoadedPlugin>
   {
      /// <summary>
      /// xUnit creates one fixture for the whole class, so every test here shares this load and
      /// sees settings or views another test changed.
      /// </summary>
      private readonly LoadedPlugin loaded;

      public PluginTests(LoadedPlugin loaded)
      {
         this.loaded = loaded;
      }

      [Fact]
      public void LoadConnectsTheServersAndDepotsAndEnablesAllSixTabs()
      {
         // Only buttons that are both enabled and visible count, in the view's own order; compare
         // the three tabs of the load without a valid server below.
         Assert.Equal(new[] { "Software Depot", "Image Profile", "Deploy Rule", "Hosts", "Answer Template", "Auto Deploy Server" },
            Ui.Run(() => loaded.View.Buttons.Cast<ButtonEx>().Where(b => b.Enabled && b.Visible).Select(b => b.Text).ToArray()));
         // Single fails unless exactly one server was connected.
         VCenter vc = LoadedPlugin.VCenters.Values.Single();
         Assert.True(vc.valid);
         Assert.Same(vc, LoadedPlugin.Global("mainVCenter"));
         Assert.Equal("vc01.lab.local", vc.InstanceName);
         // The host names are sorted first so the inventory order does not matter.
         Assert.Equal(new[] { "esx01.lab.local", "esx02.lab.local", "esx03.lab.local" }, vc.hosts.Select(h => h.GetName()).OrderBy(n => n));
         // Assert.Empty also fails on null, so the template list must exist even when the server
         // holds no templates.
         Assert.Empty(vc.hostProfileAnswerTemplates);
         Assert.Equal(Path.Combine(loaded.ConfigHome, "EvteTo", "AutoDeployGui"), Settings.cfgDir);

         // The depots come from the depot folder of the process's first load.
         ImageBuilder images = (ImageBuilder)LoadedPlugin.Global("imageBuilder");
         // GetDepots returns paths, so only the file names are compared.
         Assert.Contains("SampleDepot.zip", images.GetDepots().Select(Path.GetFileName));
         Assert.Contains("Lab-5.0.0-standard", images.GetProfiles().Select(p => p.Name));
         // A depot that cannot be read is recorded in the depotErrorList global instead of
         // stopping the load.
         Assert.Contains("unreadable.zip", ((System.Collections.Generic.List<string>)LoadedPlugin.Global("depotErrorList")).Select(Path.GetFileName));
      }

      [Fact]
      public void AutoDeployServerTabShowsWhatTheServerReports()
      {
         // The expected values are read from the autodeploy element of the server description, so
         // they follow servers.xml.
         XmlElement autodeploy = loaded.Servers.Description.DocumentElement["server"]["autodeploy"];
         ucAutoDeployServer view = loaded.Show<ucAutoDeployServer>("Auto Deploy Server");
         // Each read lets its connection go, so the tab reads the server again on every reload.
         for (int i = 0; i < 3; i++)
         {
            // Ui.Until waits up to 20 for the grid to be enabled again, and the test takes this as
            // the end of that read.
            Ui.Run(() => view.Reload());
            Ui.Until(() => view.Grid.Enabled, 20);
         }
         // Single requires exactly one row; Convert.ToString turns a null cell into an empty
         // string.
         string[] cells = Ui.Run(() => view.Grid.Rows.Cast<DataGridViewRow>().Single().Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray());
         string bootUrl = autodeploy.GetAttribute("bootUrl");
         // The columns are the server name, the BIOS and EFI DHCP file names, the boot URL, the
         // boot URL with "tramp" replaced by "host", the boot URL's host, the cache size and the
         // cache space in use.
         Assert.Equal(new[] { "vc01.lab.local", autodeploy.GetAttribute("biosDhcpFileName"), autodeploy.GetAttribute("efiDhcpFileName"), bootUrl,
            bootUrl.Replace("tramp", "host"), new Uri(bootUrl).Host, autodeploy.GetAttribute("cacheSize"), autodeploy.GetAttribute("cacheSpaceInUse") }, cells);
      }

      [Fact]
      public void WakeOnLineSendsTheMagicPacketOfTheManagementNic()
      {
         // Port 0 lets the system choose a free loopback port, which is then written as the
         // WolPort setting so the plug-in sends to this receiver.
         using (UdpClient receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
         {
            // With a ten-second timeout, Receive throws instead of blocking forever if no packet
            // arrives.
            receiver.Client.ReceiveTimeout = 10000;
            Settings.WriteSetting("WolPort", ((IPEndPoint)receiver.Client.LocalEndPoint).Port.ToString());
            Vmomi.HostSystem esx03 = StandInServers.Find<Vmomi.HostSystem>(LoadedPlugin.VCenters.Values.Single().rbdClient, "esx03.lab.local");
            Ui.Run(() =>
            {
               // The item is found by name among the host system inventory menus; its context is
               // set to esx03 before it is activated and clicked.
               ExtensionImpl menu = (ExtensionImpl)loaded.Servers.App.GetExtensions("InventoryMenus.HostSystem").Single(e => e.Name == "Wake On Line");
               menu.SetContext(new[] { ManagedObjectReferenceImpl.ToManagedObjectReference(esx03) });
               menu.Activate();
               ((ToolStripItem)menu.Content).PerformClick();
            });
            IPEndPoint from = null;
            byte[] packet = receiver.Receive(ref from);

            // The MAC expected for esx03's management NIC.
            byte[] mac = { 0x00, 0x50, 0x56, 0x0a, 0x00, 0x13 };
            // A Wake-on-LAN magic packet is six 0xFF bytes followed by the MAC sixteen times, 6 +
            // 16 × 6 = 102 bytes.
            Assert.Equal(Enumerable.Repeat((byte)0xFF, 6).Concat(Enumerable.Repeat(mac, 16).SelectMany(b => b)), packet);
         }
      }
   }

   /// <summary>
   /// Loads that end or that find no valid server.
   /// </summary>
   public class PluginLoadTests
   {
      [Fact]
      public void UnloadDisconnectsTheServersAndCleansTheGlobals()
      {
         // This test owns its own load and disposes it midway, so it can check the state left
         // after unloading.
         LoadedPlugin loaded = new LoadedPlugin();
         VIAutomation vimClient = LoadedPlugin.VCenters.Values.Single().rbdClient.VimClient;
         Assert.NotNull(RbdClientManager.GetConnectedRbdClient(vimClient));

         loaded.Dispose();
         Assert.Null(RbdClientManager.GetConnectedRbdClient(vimClient));
         Assert.Null(LoadedPlugin.VCenters);
         Assert.Null(LoadedPlugin.Global("mainVCenter"));
         Assert.Null(autoDeployPlugin.VIApplication);
         // FileShare.ReadWrite lets the log be read while another handle still has it open for
         // writing.
         using (StreamReader log = new StreamReader(new FileStream(Path.Combine(Settings.logPath, "AutoDeployGui.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
         {
            string text = log.ReadToEnd();
            Assert.Contains("VCenter vc01.lab.local disconnected", text);
            Assert.Contains("Cleaning Global Variable", text);
            Assert.Contains("Plugin Unloaded", text);
         }
      }

      [Fact]
      public void WithoutAValidServerOnlyTheDepotTabsAndTheServerTabShow()
      {
         StandInServers servers = new StandInServers();
         // The clone has no autodeploy element, so the server started from it has a management
         // server but no Auto Deploy server.
         XmlElement withoutAutoDeploy = (XmlElement)servers.Description.DocumentElement["server"].CloneNode(true);
         withoutAutoDeploy.RemoveChild(withoutAutoDeploy["autodeploy"]);
         // Clearing removes the servers StandInServers already listed, leaving only the two added
         // here.
         servers.App.ServerList.Clear();
         ServerInfo listed = servers.Start(withoutAutoDeploy);
         // A listed server that cannot be reached is left out.
         servers.App.ServerList.Add(new ServerInfo { ServiceUrl = "https://vc09.lab.local/sdk", ServiceInstance = listed.ServiceInstance, UserSession = listed.UserSession });
         // A new config home keeps this load's settings apart from the fixture's.
         using (LoadedPlugin loaded = new LoadedPlugin(servers, LoadedPlugin.NewConfigHome()))
         {
            Assert.Equal(new[] { "Software Depot", "Image Profile", "Auto Deploy Server" },
               Ui.Run(() => loaded.View.Buttons.Cast<ButtonEx>().Where(b => b.Enabled && b.Visible).Select(b => b.Text).ToArray()));
            Assert.True(Ui.Run(() => loaded.View.Controls.OfType<ucSoftwareDepot>().Single().Visible));
            // The one remaining VCenter is marked invalid because its server has no Auto Deploy
            // part.
            Assert.False(LoadedPlugin.VCenters.Values.Single().valid);
         }
      }
   }

   /// <summary>
   /// The plug-in's settings in autodeploy.dll.config beside autodeploy.dll.
   /// </summary>
   public class SettingsTests
   {
      /// <summary>
      /// A .NET dll's configuration file is its assembly path with ".config" appended.
      /// </summary>
      private static readonly string ConfigFile = typeof(Settings).Assembly.Location + ".config";

      [Fact]
      public void SettingsAreWrittenReadAndRemovedInTheFileBesideThePlugin()
      {
         // Writing the key twice must update the entry: Assert.Single then requires exactly one
         // add element with that key in the file.
         Settings.WriteSetting("TestKey", "one");
         Settings.WriteSetting("TestKey", "two");
         Assert.Equal("two", Settings.ReadSetting("TestKey", "none"));
         Assert.Single(XDocument.Load(ConfigFile).Descendants("add"), e => (string)e.Attribute("key") == "TestKey");
         // An empty value is stored and read back as empty, unlike a missing key, which returns
         // the default.
         Settings.WriteSetting("TestKey", "");
         Assert.Equal("", Settings.ReadSetting("TestKey", "none"));

         Settings.RemoveSetting("TestKey");
         Assert.Equal("none", Settings.ReadSetting("TestKey", "none"));
         // Removing a key that is already gone throws with this message.
         Assert.Equal("The key TestKey does not exist.", Assert.ThrowsAny<Exception>(() => Settings.RemoveSetting("TestKey")).Message);
      }

      [Fact]
      public void SettingsNeedTheFileAndItsAppSettings()
      {
         // The file's text is saved and written back in finally, so later tests still find the
         // settings.
         string text = File.ReadAllText(ConfigFile);
         try
         {
            // A configuration without appSettings makes both writing and removing throw
            // InvalidOperationException.
            File.WriteAllText(ConfigFile, "<configuration/>");
            Assert.Throws<InvalidOperationException>(() => Settings.WriteSetting("TestKey", "x"));
            Assert.Throws<InvalidOperationException>(() => Settings.RemoveSetting("TestKey"));
            File.Delete(ConfigFile);
            // Once the file is deleted, writing fails with this message while reading falls back
            // to the default.
            Assert.Equal("No configuration file found.", Assert.ThrowsAny<Exception>(() => Settings.WriteSetting("TestKey", "x")).Message);
            Assert.Equal("none", Settings.ReadSetting("TestKey", "none"));
         }
         finally
         {
            File.WriteAllText(ConfigFile, text);
         }
      }
   }
}
