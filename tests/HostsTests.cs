/*
 * Exercises the Hosts tab end to end against one loaded plug-in, and the pxeHostSystem wrapper on
 * its own. The main test activates a rule, then tests compliance, repairs, applies an image
 * through its wizard, navigates by double-click, changes the inventory behind the view and applies
 * a host profile. It waits on the grid after each button because the work finishes in the
 * background. The shorter tests wrap hosts of a connected client directly to check folder,
 * address, runtime tracking and host profile application.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using autodeploy;
using autodeploy.cltmenu;
using autodeploy.Wizard.ApplyESXImage;
using EvteTo.net.RBDAutomation;
using EvteTo.net.RBDAutomation.Types;
using EvteTo.VIClient.Plugins2;
using VpxClientCommon.Util;
using Vmomi;
using Xunit;

namespace AutoDeploy.Tests
{
   /// <summary>
   /// The Hosts tab and the host wrapper it shows.
   /// </summary>
   public class HostsTests
   {
      /// <summary>
      /// Wrapped in Ui.Run so the test thread can call it directly; inside Ui.Until it already runs
      /// on the UI thread, where Invoke runs the step at once. Returns null when the host has no
      /// row.
      /// </summary>
      private static string[] Cells(ucEsxHostMatchingRules view, string host)
      {
         return Ui.Run(() =>
         {
            DataGridViewRow row = Ui.Row(view.Grid, "_colName", host);
            return row == null ? null : row.Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value).ToArray();
         });
      }

      /// <summary>
      /// Selects every named host before pressing, so the button acts on all of them; a name
      /// without a row fails in Ui.Select.
      /// </summary>
      private static void Press(ucEsxHostMatchingRules view, string button, params string[] hosts)
      {
         Ui.Run(() =>
         {
            Ui.Select(view.Grid, "_colName", hosts);
            Ui.Press(view, button);
         });
      }

      [Fact]
      public void HostsTabTestsRepairsAppliesAndFollowsTheInventory()
      {
         using (LoadedPlugin loaded = new LoadedPlugin())
         {
            VCenter vc = LoadedPlugin.VCenters.Values.Single();
            RbdClient client = vc.rbdClient;
            client.ActivateDeployRule(client.CreateDeployRule("Dell hosts", RbdAutomationTests.Patterns("vendor", "Dell Inc."),
               new object[] { StandInServers.ImageProfile("Lab-5.0.0-standard") }));
            ucEsxHostMatchingRules view = loaded.Show<ucEsxHostMatchingRules>("Hosts");
            Assert.Equal(new[] { "esx01.lab.local", "esx02.lab.local", "esx03.lab.local" }, Ui.Run(() => Ui.Column(view.Grid, "_colName").OrderBy(n => n).ToArray()));
            // Columns are name, parent, connection state, power state, image profile, matching
            // rule and compliance, which starts as "Unknown".
            Assert.Equal(new[] { "esx01.lab.local", "Cluster-A", "connected", "poweredOn", "", "Dell hosts", "Unknown" }, Cells(view, "esx01.lab.local"));
            // Parent, power state and matching rule of esx03: it sits in the datacenter, is
            // powered off and matches no rule.
            Assert.Equal(new[] { "DC-Lab", "poweredOff", "" }, Cells(view, "esx03.lab.local").Where((c, i) => i == 1 || i == 3 || i == 5));

            Press(view, "_btnTest", "esx01.lab.local", "esx03.lab.local");
            // esx01 differs from the rule it matches, while esx03, matching none, tests compliant.
            Ui.Until(() => Cells(view, "esx01.lab.local")[6] == "NonCompliant" && Cells(view, "esx03.lab.local")[6] == "Compliant");
            Press(view, "_btnRepair", "esx01.lab.local");
            Ui.Until(() => Cells(view, "esx01.lab.local")[6] == "Compliant");
            Assert.Equal("Lab-5.0.0-standard", Cells(view, "esx01.lab.local")[4]);

            // Apply image lists the other profiles; its summary shows the previous and the new one.
            string summary = null;
            Ui.Answer<FormApplyESXImage>(form =>
            {
               DataGridView profiles = form.CurrentPage.Controls.OfType<DataGridView>().Single();
               // The host's current image profile is left out of the list of profiles it can move
               // to.
               Assert.Null(Ui.Row(profiles, "_colName", "Lab-5.0.0-standard"));
               Ui.Select(profiles, "_colName", "Lab-5.0.0-no-storage");
               form.Next();
               summary = ((TocSummary)form.CurrentPage).Controls.Find("_rtbDesc", true).Cast<RichTextBox>().Single().Text;
               form.Next();
            });
            Press(view, "_btnApplyImage", "esx01.lab.local");
            Ui.Until(() => Cells(view, "esx01.lab.local")[4] == "Lab-5.0.0-no-storage");
            Assert.Contains("Previous Image profile: Lab-5.0.0-standard\n\nNew Image profile: Lab-5.0.0-no-storage", summary);

            HostSystem esx01 = StandInServers.Find<HostSystem>(client, "esx01.lab.local");
            ManagedObjectReference navigated = null;
            loaded.Servers.App.Inventory.Navigated += (mor, key) => navigated = mor;
            // A double-click on the host's row.
            Ui.Run(() =>
            {
               Ui.Select(view.Grid, "_colName", "esx01.lab.local");
               // OnCellDoubleClick is protected, so reflection calls it to raise the double-click
               // as the grid itself would.
               typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                  .Invoke(view.Grid, new object[] { new DataGridViewCellEventArgs(0, view.Grid.SelectedRows[0].Index) });
            });
            // Navigation must carry both the object Id and the server UUID, which together tell
            // which connected server the host belongs to.
            Assert.Equal(new[] { esx01.Id, esx01.ServerUuid }, new[] { navigated.Id, navigated.ServerUuid });

            // The host monitor (it starts 10 s after the load) follows the inventory.
            XmlDocument description = new XmlDocument();
            description.LoadXml("<host name='esx05.lab.local' pxe='1' ip='192.168.10.15' mac='00:50:56:0a:00:15' vendor='Dell Inc.'/>");
            HostSystem esx05 = vc.Service.AddHost(StandInServers.Find<ClusterComputeResource>(client, "Cluster-A"), description.DocumentElement);
            // The 40 s timeout leaves room for the monitor's 10 s start delay.
            Ui.Until(() => Cells(view, "esx05.lab.local") != null, 40);
            // A runtime change alone, with no host added or removed, also reaches the connection
            // state column.
            StandInServers.Find<HostSystem>(client, "esx02.lab.local").SetRuntime(HostSystem.ConnectionState.disconnected, false, HostSystem.PowerState.poweredOn);
            Ui.Until(() => Cells(view, "esx02.lab.local")[2] == "disconnected");
            vc.Service.RemoveHost(esx05);
            Ui.Until(() => Cells(view, "esx05.lab.local") == null);

            // Apply host profile answers a host from its profile's template; esx03 has no profile,
            // which must not keep esx01 from being answered.
            Vmomi.Profile.Profile profile = StandInServers.Find<Vmomi.Profile.Profile>(client, "Cluster-A profile");
            // Only this profile gets a template. LastMessage is cleared so that the wait below
            // sees only the message raised by this press.
            vc.hostProfileAnswerTemplates[profile.Guid] = RbdAutomationTests.Template(profile);
            Dialogs.LastMessage = null;
            Press(view, "_btnApplyProfile", "esx01.lab.local", "esx03.lab.local");
            Ui.Until(() => Dialogs.LastMessage != null);
            Assert.Equal("Answer Template Missing", Dialogs.LastMessage);
            Ui.Until(() => esx01.AppliedProfile != null, 10);
            // The host name answer from the template reaches the host's applied input.
            Assert.Equal("esx1", esx01.AppliedInput["network.dnsConfig-HostNamePolicy/hostName"]);

         }
      }

      private static pxeHostSystem Host(RbdClient client, string name)
      {
         return new pxeHostSystem(StandInServers.Find<HostSystem>(client, name), client);
      }

      [Fact]
      public void HostKnowsItsFolderAddressAndEachRuntimeChange()
      {
         using (StandInServers servers = new StandInServers())
         {
            RbdClient client = servers.Connect();
            pxeHostSystem esx01 = Host(client, "esx01.lab.local");
            // parentFolder is the parent's name after one leading letter that differs by parent: C
            // for the cluster, D for the datacenter and F for the folder Spare.
            Assert.Equal("CCluster-A", esx01.parentFolder);
            Assert.Equal("DDC-Lab", Host(client, "esx03.lab.local").parentFolder);
            Assert.Equal("FSpare", Host(client, "esx04.lab.local").parentFolder);
            Assert.Equal("192.168.10.11", esx01.getManagementIp());

            esx01.getHostSystem().SetRuntime(HostSystem.ConnectionState.disconnected, true, HostSystem.PowerState.poweredOff);
            // Three runtime values change at once, so StatusChanged returns true on three calls
            // and false on the fourth.
            Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(0, 4).Select(i => esx01.StatusChanged()).ToArray());
         }
      }

      [Fact]
      public void HostProfileNeedingNoInputIsAppliedAndHostErrorsAreReported()
      {
         using (StandInServers servers = new StandInServers())
         {
            // A second server is described by cloning the first one's element with a new name and
            // UUID, and it associates esx03 with a profile.
            XmlElement server = (XmlElement)servers.Description.DocumentElement["server"].CloneNode(true);
            server.SetAttribute("name", "vc02.lab.local");
            server.SetAttribute("uuid", Guid.NewGuid().ToString());
            XmlElement association = (XmlElement)server.AppendChild(server.OwnerDocument.CreateElement("association"));
            association.SetAttribute("profile", "IPv6 profile");
            association.SetAttribute("entity", "esx03.lab.local");
            RbdClient client = servers.Connect(servers.Start(server));
            pxeHostSystem esx03 = Host(client, "esx03.lab.local");
            Vmomi.Profile.Host.HostProfile profile = esx03.getAssociatedProfile();
            HostProfileAnswerTemplate template = new HostProfileAnswerTemplate(profile, "192.168.10.13", 1);

            // Applying succeeds while the host is connected and sets the profile on it; once the
            // host is disconnected, the same call throws DeployAutomationError rather than
            // returning false.
            Assert.True(esx03.ApplyHostProfileAnswer(template));
            Assert.Same(profile, esx03.getHostSystem().AppliedProfile);
            esx03.getHostSystem().SetRuntime(HostSystem.ConnectionState.disconnected, false, HostSystem.PowerState.poweredOff);
            Assert.StartsWith("Error on HostProfile", Assert.Throws<DeployAutomationError>(() => esx03.ApplyHostProfileAnswer(template)).Message);
         }
      }
   }
}
