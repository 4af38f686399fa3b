/*
 * Drives the Deploy Rule tab through its rule wizard and checks both the grid rows and the rules
 * the server holds. The first test creates a rule with vendor patterns, edits it to match any host
 * with another image profile, then activates and deactivates it. Each step presses a tab button on
 * the UI thread and polls the grid until the background work shows. The second test builds
 * FormAddRules directly, with no view, to check how pattern text is split, escaped and rendered.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using autodeploy.cltmenu;
using autodeploy.Wizard.AddRules;
using EvteTo.net.RBDAutomation;
using EvteTo.net.RBDAutomation.Types;
using VpxClientCommon.WizardFramework;
using Xunit;

namespace AutoDeploy.Tests
{
   /// <summary>
   /// The Deploy Rule tab and its wizard.
   /// </summary>
   public class DeployRuleTests
   {
      /// <summary>
      /// Depth-first search: returns root itself when it is a T, otherwise the first match among
      /// its children in order, or null when there is none.
      /// </summary>
      private static T Find<T>(Control root) where T : Control
      {
         return root is T ? (T)root : root.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
      }

      /// <summary>
      /// Flattens the tree in pre-order, so each node comes before all of its descendants and they
      /// come before its next sibling.
      /// </summary>
      private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
      {
         return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
      }

      /// <summary>
      /// Chooses the image profile, folder and host profile on the wizard's next three pages.
      /// </summary>
      private static void Choose(TocWizard wizard, string image, string folder, string hostProfile)
      {
         Ui.Select(Find<DataGridView>(wizard.CurrentPage), "_colName", image);
         wizard.Next();
         TreeView tree = Find<TreeView>(wizard.CurrentPage);
         // Single throws unless exactly one node anywhere in the tree has this text, so folder
         // names must be unique across the whole tree.
         tree.SelectedNode = Nodes(tree.Nodes).Single(n => n.Text == folder);
         wizard.Next();
         TocHostProfilesPage profiles = (TocHostProfilesPage)wizard.CurrentPage;
         profiles.SelectedRow = Ui.Row(Find<DataGridView>(profiles), "_colName", hostProfile).Index;
         wizard.Next();
      }

      /// <summary>
      /// Gives the row's cell values in column order, or null when no row has this name; the
      /// polling waits use that null to tell when the row appears.
      /// </summary>
      private static string[] Cells(ucDeployRule view, string rule)
      {
         DataGridViewRow row = Ui.Row(view.Grid, "_colName", rule);
         return row == null ? null : row.Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value).ToArray();
      }

      [Fact]
      public void RuleIsCreatedEditedAndActivatedFromTheTab()
      {
         using (LoadedPlugin loaded = new LoadedPlugin())
         {
            RbdClient client = LoadedPlugin.VCenters.Values.Single().rbdClient;
            ucDeployRule view = loaded.Show<ucDeployRule>("Deploy Rule");
            // The handler is installed before New is pressed, because the view hands the next
            // dialog it opens to it.
            Ui.Answer<FormAddRules>(form =>
            {
               form.RuleName = "Dell hosts";
               form.Next();
               Choose(form, "Lab-5.0.0-standard", "Cluster-A", "Cluster-A profile");
               // Clearing allHosts makes the vendor field count, and its comma-separated text
               // becomes two patterns, as the PatternList length checked below confirms.
               form.allHosts = false;
               form.vendor = "Dell Inc.,HP";
               form.Next();
               form.Next();
            });
            Ui.Run(() => Ui.Press(view, "_btnNew"));
            Ui.Until(() => Cells(view, "Dell hosts") != null);
            // Columns are name, active (null while inactive), the image profile, host profile and
            // folder joined with commas, then the patterns as attribute=value.
            Assert.Equal(new[] { "Dell hosts", null, "Lab-5.0.0-standard, Cluster-A profile, Cluster-A", "vendor=Dell Inc.,HP" },
               Ui.Run(() => Cells(view, "Dell hosts")));
            Assert.Equal(2, client.GetDeployRule(new[] { "Dell hosts" }).Single().PatternList.Length);

            // Editing starts from the rule's values; the summary shows what changes.
            string summary = null;
            Ui.Answer<FormAddRules>(form =>
            {
               Assert.Equal("Lab-5.0.0-standard", form.remoteImageProfile.Name);
               Choose(form, "Lab-5.0.0-no-storage", "Cluster-A", "Cluster-A profile");
               Assert.Equal("Dell Inc.,HP", form.vendor);
               // Matching any host drops the vendor patterns, so once the edit is saved the
               // pattern cell becomes an empty string.
               form.allHosts = true;
               form.Next();
               summary = Find<RichTextBox>(form.CurrentPage).Text;
               form.Next();
            });
            Ui.Run(() =>
            {
               Ui.Select(view.Grid, "_colName", "Dell hosts");
               Ui.Press(view, "_btnEdit");
            });
            // The empty pattern cell is the sign that the edited rule has been written back to the
            // grid.
            Ui.Until(() => Cells(view, "Dell hosts")[3] == "");
            Assert.Equal("Lab-5.0.0-no-storage, Cluster-A profile, Cluster-A", Ui.Run(() => Cells(view, "Dell hosts")[2]));
            Assert.Contains("Previous\t:   Lab-5.0.0-standard \n\tNew    \t:   Lab-5.0.0-no-storage", summary);
            Assert.Contains("HostProfile   \t: Cluster-A profile", summary);
            Assert.Contains("Previous\t:   vendor=Dell Inc. \n\t\t    vendor=HP \n\tNew    \t:  Any hosts", summary);

            Ui.Run(() =>
            {
               Ui.Select(view.Grid, "_colName", "Dell hosts");
               Ui.Press(view, "_btnActivate");
            });
            // Activating sets the active column to "Yes" and puts the rule in the server's live
            // rule set; deactivating below clears both.
            Ui.Until(() => Cells(view, "Dell hosts")[1] == "Yes");
            Assert.Equal("Dell hosts", client.GetLiveRuleSet().RuleList.Single().Name);
            Ui.Run(() =>
            {
               Ui.Select(view.Grid, "_colName", "Dell hosts");
               Ui.Press(view, "_btnDeactivate");
            });
            Ui.Until(() => Cells(view, "Dell hosts")[1] == null);
            Assert.Empty(client.GetLiveRuleSet().RuleList);
         }
      }

      [Fact]
      public void PatternsSplitAtCommasButNotAtEscapedOnesAndComeBackUnchangedOnEdit()
      {
         using (StandInServers servers = new StandInServers())
         {
            // The model value holds a literal comma that must stay part of the value.
            DeployRule rule = servers.Connect().CreateDeployRule("Racks", RbdAutomationTests.Patterns("vendor", "Dell Inc.", "vendor", "HP",
               "model", "DL380,x"), new object[0]);
            Ui.Run(() =>
            {
               using (FormAddRules form = new FormAddRules())
               {
                  // A new form matches all hosts, so getPattern gives null and the text reads "Any
                  // hosts"; clearing allHosts with empty fields gives an empty list and empty text
                  // instead.
                  Assert.Null(form.getPattern());
                  Assert.Equal("Any hosts", form.PatternListToRtf());
                  form.allHosts = false;
                  Assert.Empty(form.getPattern());
                  Assert.Equal("", form.PatternListToRtf());
               }
               using (FormAddRules form = new FormAddRules(rule, true))
               {
                  Assert.False(form.allHosts);
                  Assert.Equal("Dell Inc.,HP", form.vendor);
                  // Values of one attribute are joined with commas, and a comma inside a value is
                  // escaped with a backslash, so splitting again gives back the three patterns
                  // unchanged.
                  Assert.Equal("DL380\\,x", form.model);
                  Assert.Equal(new[] { "vendor=Dell Inc.", "vendor=HP", "model=DL380,x" }, form.getPattern().Select(p => p.attribute + "=" + p.pattern));
                  Assert.Equal("vendor=Dell Inc. \\par \\tab \\tab     vendor=HP \\par \\tab \\tab     model=DL380,x", form.PatternListToRtf());
               }
            });
         }
      }
   }
}
