/*
 * Checks the Software Depot and Image Profile tabs against one plug-in load. The xunit class
 * fixture shares that load between both tests, so they see the same depots and profiles.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using autodeploy.cltmenu;
using autodeploy.Wizard.cloneProfile;
using EvteTo.net.ImageBuilder;
using EvteTo.net.ImageBuilder.Types;
using VpxClientCommon.Util;
using Xunit;

namespace AutoDeploy.Tests
{
   /// <summary>
   /// The Software Depot and Image Profile tabs.
   /// </summary>
   public class DepotTests : IClassFixture<LoadedPlugin>
   {
      private readonly LoadedPlugin loaded;

      public DepotTests(LoadedPlugin loaded)
      {
         this.loaded = loaded;
      }

      [Fact]
      public void SoftwareDepotTabListsLoadedAndFailedDepots()
      {
         ucSoftwareDepot view = loaded.Show<ucSoftwareDepot>("Software Depot");
         string[][] rows = Ui.Run(() => view.Grid.Rows.Cast<DataGridViewRow>()
            .Select(r => new[] { (string)r.Cells["_colDepot"].Value, (string)r.Cells["_colStatus"].Value }).ToArray());
         // Local depots are compared by file name only, since their folder is the per-load
         // settings folder; network depots are compared by their full URL.
         string[][] files = rows.Select(r => new[] { Path.GetFileName(r[0]), r[1] }).ToArray();
         Assert.Contains(new[] { "SampleDepot.zip", "Loaded" }, files);
         Assert.Contains(new[] { "unreadable.zip", "Error" }, files);
         // The network depots of urlDepot.dat.
         Assert.Contains(new[] { LoadedPlugin.NetworkDepots[0], "Loaded" }, rows);
         Assert.Contains(new[] { LoadedPlugin.NetworkDepots[1], "Error" }, rows);
      }

      [Fact]
      public void CloneMakesAProfileWithTheValuesEnteredInTheWizard()
      {
         ucImageProfiles view = loaded.Show<ucImageProfiles>("Image Profile");
         Ui.Answer<FormCloneImage>(form =>
         {
            Assert.Equal("Lab-5.0.0-agent", form.imageName);
            // A name made only of a space is rejected: the wizard shows the missing-name message
            // and stays on the clone page.
            form.imageName = " ";
            form.Next();
            Assert.Equal("Image profile name is missing", Dialogs.LastMessage);
            Assert.IsType<TocCloneImagePage>(form.CurrentPage);

            form.imageName = "Lab-agent-clone";
            form.Vendor = "Lab";
            form.Description = "cloned in the tab";
            form.AcceptanceLevel = AcceptanceLevels.CommunitySupported;
            form.ReadOnly = true;
            form.Next();
            form.Next();
         });
         Ui.Run(() =>
         {
            Ui.Select(view.Grid, "_colName", "Lab-5.0.0-agent");
            Ui.Press(view, "_btnClone");
         });

         Ui.Until(() => Ui.Row(view.Grid, "_colName", "Lab-agent-clone") != null);
         // Skip(1) drops the name column. The rest is compared in two slices, vendor and
         // description and then the fourth cell onward, which leaves the third out.
         string[] clone = Ui.Run(() => Ui.Row(view.Grid, "_colName", "Lab-agent-clone").Cells.Cast<DataGridViewCell>().Skip(1).Select(c => (string)c.Value).ToArray());
         Assert.Equal(new[] { "Lab", "cloned in the tab" }, clone.Take(2));
         Assert.Equal(new[] { "CommunitySupported", "Yes" }, clone.Skip(3));
         // The clone has the source's packages.
         ImageBuilder images = (ImageBuilder)LoadedPlugin.Global("imageBuilder");
         Assert.Equal(images.GetProfiles().First(p => p.Name == "Lab-5.0.0-agent").VibList.Select(v => v.Guid),
            images.GetProfiles().First(p => p.Name == "Lab-agent-clone").VibList.Select(v => v.Guid));
      }
   }
}
