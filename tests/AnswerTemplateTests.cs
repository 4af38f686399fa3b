/*
 * Tests the Answer Template tab and the wizard that builds a host profile answer template. The
 * tests drive the wizard's pages through the shared Fill and Type helpers, read the tab's grid row
 * for a profile, and compare the XML a template produces. One test loads the plug-in twice over
 * the same config home to show the template is saved. Others check that bad input keeps the wizard
 * on its page, and check how the address control validates addresses and masks and computes
 * ranges. All UI work goes through Ui.Run, and forms opened by button presses are handled by
 * Ui.Answer.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using autodeploy.cltmenu;
using autodeploy.Forms;
using autodeploy.Wizard.AddProfileTemplate;
using EvteTo.net.RBDAutomation.Types;
using Xunit;

namespace AutoDeploy.Tests
{
   /// <summary>
   /// The Answer Template tab and its wizard.
   /// </summary>
   public class AnswerTemplateTests
   {
      /// <summary>
      /// Runs on the UI thread, finds the row whose _colName cell holds the profile name, and
      /// returns each cell as a string. Convert.ToString turns an empty (null) cell into "", which
      /// is why the tests compare empty cells with "".
      /// </summary>
      private static string[] Cells(ucHostProfileAnswer view, string profile)
      {
         return Ui.Run(() => Ui.Row(view.Grid, "_colName", profile).Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray());
      }

      /// <summary>
      /// Enters text the way each control takes it: an IPAddressEdit through AddressString, a
      /// NumericUpDown through a decimal parsed from the text (so "1" becomes 1m), and any other
      /// control through Text.
      /// </summary>
      private static void Type(Control page, string field, string text)
      {
         Control control = Ui.Field<Control>(page, field);
         if (control is IPAddressEdit)
            ((IPAddressEdit)control).AddressString = text;
         else if (control is NumericUpDown)
            ((NumericUpDown)control).Value = decimal.Parse(text);
         else
            control.Text = text;
      }

      /// <summary>
      /// Fills the wizard's pages for Cluster-A profile (hosts, host name, MAC, IPv4) and finishes.
      /// </summary>
      private static void Fill(FormAddProfileTemplate form)
      {
         // The first page is the host-numbers page, and its fields are set directly. Starting IP
         // .11 with quantity 2 covers hosts .11 and .12, and every later page gives a first value
         // that steps once per host: esx1/esx2, MAC ...:11/...:12, IPv4 .111/.112.
         TocHostNumbers hosts = (TocHostNumbers)form.CurrentPage;
         hosts.startingIp = "192.168.10.11";
         hosts.quantity = 2;
         form.Next();
         Type(form.CurrentPage, "_txtPrefix", "esx");
         Type(form.CurrentPage, "_numStart", "1");
         form.Next();
         Type(form.CurrentPage, "_txtMac", "00:50:56:0b:00:11");
         form.Next();
         Type(form.CurrentPage, "_ipStartingAddress", "192.168.10.111");
         Type(form.CurrentPage, "_ipMask", "255.255.255.0");
         // This is the fourth Next, on the last page, and it finishes the wizard.
         form.Next();
      }

      private static Vmomi.Profile.Host.HostProfile ClusterProfile(StandInServers servers)
      {
         return StandInServers.Find<Vmomi.Profile.Host.HostProfile>(servers.Connect(), "Cluster-A profile");
      }

      [Fact]
      public void TemplateMadeInTheTabIsSavedAndShownAfterANewLoad()
      {
         // Both LoadedPlugin instances below share this home, so the second load can only show the
         // template if the first one saved it there.
         string home = LoadedPlugin.NewConfigHome();
         string xml = null;
         using (LoadedPlugin loaded = new LoadedPlugin(new StandInServers(), home))
         {
            ucHostProfileAnswer view = loaded.Show<ucHostProfileAnswer>("Answer Template");
            // With no template yet, the row has only the profile and server names, and the
            // starting-IP and host-count cells are empty.
            Assert.Equal(new[] { "Cluster-A profile", "vc01.lab.local", "", "" }, Cells(view, "Cluster-A profile"));
            // Ui.Answer registers the handler for the wizard that the Edit press opens, so Fill
            // runs on that form.
            Ui.Answer<FormAddProfileTemplate>(Fill);
            Ui.Run(() =>
            {
               Ui.Select(view.Grid, "_colName", "Cluster-A profile");
               Ui.Press(view, "_btnEdit");
            });
            // The row can update after the press returns, so the test polls until the starting-IP
            // cell is filled before reading it.
            Ui.Until(() => Cells(view, "Cluster-A profile")[2] != "");
            Assert.Equal(new[] { "192.168.10.11", "2" }, Cells(view, "Cluster-A profile").Skip(2));

            Ui.Answer<FormMessage>(form => xml = form.message);
            Ui.Run(() => Ui.Press(view, "_btnXml"));
            // The first host's name is the prefix "esx" plus the start number 1.
            Assert.Contains("<key>hostName</key>" + Environment.NewLine + "<value xsi:type=\"xsd:string\">esx1</value>", xml);
         }
         using (LoadedPlugin again = new LoadedPlugin(new StandInServers(), home))
         {
            ucHostProfileAnswer view = again.Show<ucHostProfileAnswer>("Answer Template");
            Assert.Equal(new[] { "192.168.10.11", "2" }, Cells(view, "Cluster-A profile").Skip(2));
            // The message shows Environment.NewLine breaks, while getXML on the reloaded template
            // uses "\n", so the captured text is normalised before the two are compared.
            Assert.Equal(xml.Replace(Environment.NewLine, "\n"), LoadedPlugin.VCenters.Values.Single().hostProfileAnswerTemplates.Values.Single().getXML());
         }
      }

      [Fact]
      public void WizardTemplateAnswersTheProfileAndAnEditKeepsItsValues()
      {
         using (StandInServers servers = new StandInServers())
         {
            Vmomi.Profile.Host.HostProfile profile = ClusterProfile(servers);
            Vmomi.HostSystem esx02 = StandInServers.Find<Vmomi.HostSystem>(servers.Connect(), "esx02.lab.local");
            // Opens the wizard for the profile on the UI thread, optionally seeded with an
            // existing template (null starts a new one). It lets fill drive the pages and returns
            // the form's template before the form is disposed.
            Func<HostProfileAnswerTemplate, Action<FormAddProfileTemplate>, HostProfileAnswerTemplate> run = (template, fill) => Ui.Run(() =>
            {
               using (FormAddProfileTemplate form = new FormAddProfileTemplate(profile, template))
               {
                  form.Show();
                  fill(form);
                  return form.hostProfileAnswerTemplate;
               }
            });
            HostProfileAnswerTemplate made = run(null, Fill);
            // The template covers .11 and .12 only, so .14 (past the end) and .10 (before the
            // start) both give -1.
            Assert.Equal(new[] { -1, -1 }, new[] { made.getHostIndex("192.168.10.14"), made.getHostIndex("192.168.10.10") });

            // Its keys are those of the input the profile asks for.
            Vmomi.Profile.Host.AnswerFile answer = made.getAnswerFile("192.168.10.12", profile.Execute(esx02, null).RequireInput);
            Assert.Equal(new object[] { "esx2", "00:50:56:0b:00:12", "192.168.10.112", "255.255.255.0" }, answer.UserInput.SelectMany(i => i.Parameter).Select(p => p.Value));
            // The profile accepts these inputs on esx02, so the answers cover every input it
            // requires.
            Assert.Equal("success", profile.Execute(esx02, answer.UserInput).Status_);

            // Each page opens showing the values of the template passed in, and the edit goes
            // through all four pages without changing anything.
            HostProfileAnswerTemplate edited = run(made, form =>
            {
               Assert.Equal(new object[] { "192.168.10.11", 2 }, new object[] { ((TocHostNumbers)form.CurrentPage).startingIp, ((TocHostNumbers)form.CurrentPage).quantity });
               form.Next();
               Assert.Equal("esx", Ui.Field<TextBox>(form.CurrentPage, "_txtPrefix").Text);
               form.Next();
               Assert.Equal("00:50:56:0b:00:11", Ui.Field<TextBox>(form.CurrentPage, "_txtMac").Text);
               form.Next();
               form.Next();
            });
            Assert.NotSame(made, edited);
            // The edit returns a new template object whose XML matches the original, so no value
            // was lost.
            Assert.Equal(made.getXML(), edited.getXML());
         }
      }

      [Fact]
      public void DefaultOnAnOptionalIpV6PageLeavesNoParameterOnItsPath()
      {
         using (LoadedPlugin loaded = new LoadedPlugin())
         {
            ucHostProfileAnswer view = loaded.Show<ucHostProfileAnswer>("Answer Template");
            Ui.Answer<FormAddProfileTemplate>(form =>
            {
               ((TocHostNumbers)form.CurrentPage).startingIp = "192.168.10.11";
               form.Next();
               Control page = form.CurrentPage;
               // For this profile, the page after the host numbers asks for an IPv6 starting
               // address.
               Assert.IsType<TocIpV6Parameter>(page);
               // An IPv4 address is no IPv6 starting address.
               Ui.Field<CheckBox>(page, "_chkDefault").Checked = false;
               Type(page, "_ipStartingAddress", "10.0.0.5");
               form.Next();
               // With the default unchecked, the IPv4 address is refused and the wizard does not
               // close.
               Assert.Equal(DialogResult.None, form.DialogResult);
               // Checking the default again makes the address field not count, so the next Next
               // finishes.
               Ui.Field<CheckBox>(page, "_chkDefault").Checked = true;
               form.Next();
            });
            Ui.Run(() =>
            {
               Ui.Select(view.Grid, "_colName", "IPv6 profile");
               Ui.Press(view, "_btnEdit");
            });
            HostProfileAnswerTemplate saved = LoadedPlugin.VCenters.Values.Single().hostProfileAnswerTemplates.Values.Single();
            // Choosing the default records no profile path and writes neither address nor prefix
            // length into the XML.
            Assert.Empty(saved.profilePath);
            Assert.DoesNotContain("address", saved.getXML());
            Assert.DoesNotContain("prefixlen", saved.getXML());
         }
      }

      [Fact]
      public void InvalidInputKeepsTheWizardOnItsPage()
      {
         using (StandInServers servers = new StandInServers())
         {
            Vmomi.Profile.Host.HostProfile profile = ClusterProfile(servers);
            Ui.Run(() =>
            {
               using (FormAddProfileTemplate form = new FormAddProfileTemplate(profile, null))
               {
                  form.Show();
                  // Sets one value and presses Next, then asserts the wizard stayed on the same
                  // page and did not close. A null field means the host-numbers page's startingIp,
                  // which has no control to type into.
                  Action<string, string> stays = (field, text) =>
                  {
                     Control page = form.CurrentPage;
                     if (field == null)
                        ((TocHostNumbers)page).startingIp = text;
                     else
                        Type(page, field, text);
                     form.Next();
                     Assert.Same(page, form.CurrentPage);
                     Assert.Equal(DialogResult.None, form.DialogResult);
                  };
                  // A three-part address and an all-zero address are both refused.
                  stays(null, "192.168.10");
                  stays(null, "0.0.0.0");
                  ((TocHostNumbers)form.CurrentPage).startingIp = "192.168.10.11";
                  ((TocHostNumbers)form.CurrentPage).quantity = 2;
                  form.Next();
                  stays("_txtPrefix", " ");
                  Type(form.CurrentPage, "_txtPrefix", "esx");
                  Assert.Equal("From:esx0  To:esx2", Ui.Field<Label>(form.CurrentPage, "_lblRange").Text);
                  form.Next();
                  stays("_txtMac", "00:50:56:0b:00");
                  stays("_txtMac", "00-50-56-0b-00-11");
                  Type(form.CurrentPage, "_txtMac", "00:50:56:0b:00:09");
                  // The label shows the first value and the first value plus the host count: 0x09
                  // + 2 = 0x0B, in upper-case hex.
                  Assert.Equal("From:00:50:56:0b:00:09  To:00:50:56:0b:00:0B", Ui.Field<Label>(form.CurrentPage, "_lblRange").Text);
                  form.Next();
                  stays("_ipStartingAddress", "192.168.10.300");
                  Type(form.CurrentPage, "_ipStartingAddress", "192.168.10.111");
                  // .111 + 2 hosts gives .113.
                  Assert.Equal("192.168.10.113", Ui.Field<Label>(form.CurrentPage, "_lblLastIpAddress").Text);
                  stays("_ipMask", "255.0.255.0");
                  // A mask of zeros is never taken: the page puts the default mask in its place.
                  Type(form.CurrentPage, "_ipMask", "0.0.0.0");
                  Assert.Equal("255.255.255.0", Ui.Field<IPAddressEdit>(form.CurrentPage, "_ipMask").AddressString);
               }
            });
         }
      }

      [Fact]
      public void AddressEditAcceptsDottedAddressesContiguousMasksAndMarksRangesLeavingTheSubnet()
      {
         Ui.Run(() =>
         {
            IPAddressEdit edit = new IPAddressEdit();
            // A text counts as valid only if it parses as an address and is not all zeros.
            Func<string, bool> valid = text =>
            {
               edit.AddressString = text;
               return edit.ipAddressValidate() && edit.noZero();
            };
            Assert.Equal(new[] { true, false, false, false, false, false }, new[] { "192.168.10.1", "192.168.10", "192.168.10.256", "1.2.3.4.5", "0.0.0.0", "a.b.c.d" }.Select(valid));
            // After the last text, "a.b.c.d", fails to parse, no address is held.
            Assert.Null(edit.ipAddress);
            // In mask mode the bits must also be contiguous, and an empty text fails.
            edit.Mask = true;
            Assert.Equal(new[] { false, false, true, true }, new[] { "", "255.0.255.0", "255.255.255.0", "255.255.255.240" }.Select(valid));
            Assert.Equal(IPAddress.Parse("255.255.255.240"), edit.ipAddress);

            edit.Mask = false;
            IPAddress mask = IPAddress.Parse("255.255.255.240");
            // Sets the first address and asks for the last of two hosts under a /28 mask (blocks
            // of 16). .11 + 2 = .13 stays in .0–.15. .14 + 2 = .16 and .254 + 2 = .256 are marked
            // out of subnet. An unparsable first address gives "".
            Func<string, string> last = first =>
            {
               edit.AddressString = first;
               return edit.getIpMaxRange(2, mask);
            };
            Assert.Equal(new[] { "192.168.10.13", "192.168.10.16 (out of subnet)", "192.168.10.256 (out of subnet)", "" },
               new[] { "192.168.10.11", "192.168.10.14", "192.168.10.254", "192.168.10" }.Select(last));
         });
      }
   }
}
