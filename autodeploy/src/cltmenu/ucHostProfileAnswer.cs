/*
 * Grid of the host profiles of every valid server. Each row shows the profile, its server's
 * instance name and, when an answer template exists, the template's starting address and size.
 * Templates are looked up in the owning server's hostProfileAnswerTemplates by the profile's Guid,
 * and the server is reached through the profile's ServerUuid. EditTemplate stores the dialog's
 * template under that key, saves the server's templates and then refreshes through Changed;
 * ViewXml only displays the template.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using autodeploy.Forms;
using autodeploy.Wizard.AddProfileTemplate;
using EvteTo.net.RBDAutomation.Types;

namespace autodeploy.cltmenu
{
  /// <summary>
  /// Answer Template tab: the host profiles of every server with their answer template (kept per
  /// server by the profile's Guid); Add/Edit opens FormAddProfileTemplate, View XML shows it.
  /// </summary>
  public class ucHostProfileAnswer : ucGridView
  {
    public ucHostProfileAnswer()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AddButton("_btnEdit", "Add/Edit template", EditTemplate);
      AddButton("_btnXml", "View XML", ViewXml);
      AddColumn("_colName", "Host Profile", 200);
      AddColumn("_colServer", "vCenter", 150);
      AddColumn("_colStartingIp", "Starting Address", 120);
      AddColumn("_colHosts", "Hosts", 60);
      this.Name = "ucHostProfileAnswer";
    }

    protected override void Fetch(List<object[]> rows)
    {
      foreach (VCenter vc in Servers())
      {
        Dictionary<string, Vmomi.Profile.Profile> profiles = vc.getHostProfiles();
        if (profiles != null)
          foreach (Vmomi.Profile.Profile p in profiles.Values)
          {
            HostProfileAnswerTemplate t = Template(p);
            // size is boxed to object so that both branches of the conditional share one type. A
            // profile without a template leaves its last two cells empty.
            rows.Add(new object[] { p, p.GetName(), vc.InstanceName, t == null ? null : t.startingIp, t == null ? null : (object)t.size });
          }
      }
    }

    private static HostProfileAnswerTemplate Template(Vmomi.Profile.Profile profile)
    {
      HostProfileAnswerTemplate template;
      // TryGetValue leaves template null when no entry exists for the Guid, and callers treat null
      // as "no template yet".
      Globals.vCenter[profile.ServerUuid].hostProfileAnswerTemplates.TryGetValue(profile.Guid, out template);
      return template;
    }

    /// <summary>
    /// Adds or edits the selected profile's answer template and saves the server's templates.
    /// </summary>
    public void EditTemplate()
    {
      Vmomi.Profile.Profile profile = Selected as Vmomi.Profile.Profile;
      if (profile == null)
        return;
      try
      {
        using (FormAddProfileTemplate form = new FormAddProfileTemplate(profile, Template(profile)))
        {
          if (ShowModal(form) != DialogResult.OK)
            return;
          VCenter vc = Globals.vCenter[profile.ServerUuid];
          // The indexer assignment adds a new entry, or replaces the existing template for the
          // same Guid.
          vc.hostProfileAnswerTemplates[profile.Guid] = form.hostProfileAnswerTemplate;
          vc.saveAnswerTemplate();
        }
        // Placed after the using block, so the form is disposed before the views reload.
        Changed();
      }
      catch (Exception ex)
      {
        Globals.LogException(ex);
        VpxClientCommon.Util.Dialogs.ShowException(ex);
      }
    }

    /// <summary>
    /// Shows the selected profile's answer template as XML.
    /// </summary>
    public void ViewXml()
    {
      Vmomi.Profile.Profile profile = Selected as Vmomi.Profile.Profile;
      HostProfileAnswerTemplate template = profile == null ? null : Template(profile);
      if (template == null)
        return;
      using (FormMessage form = new FormMessage())
      {
        form.Text = profile.GetName();
        // Carriage returns are stripped first, so both "\r\n" and "\n" become a single
        // Environment.NewLine each; for example "a\r\nb" shows as "a" and "b" on two lines.
        form.message = template.getXML().Replace("\r", "").Replace("\n", Environment.NewLine);
        ShowModal(form);
      }
    }
  }
}
