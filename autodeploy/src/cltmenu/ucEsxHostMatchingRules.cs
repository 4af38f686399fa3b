/*
 * Grid of the PXE hosts of every valid server, one row per host, showing its name, folder, states,
 * image profile, matching rule names and compliance status. Fetch refreshes each host on the
 * worker thread. AddRow, RemoveRow and RefreshRow change single rows in place and find them by the
 * Suid of the host held in the row's Tag. The action buttons run their work through ucGridView.Run
 * and then redraw only the affected rows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using autodeploy.Wizard.ApplyESXImage;
using EvteTo.net.RBDAutomation.Types;

namespace autodeploy.cltmenu
{
  /// <summary>
  /// Hosts tab: the PXE hosts of every server with their image profile, matching rules and
  /// compliance; the host monitor adds, removes and refreshes rows through pvMainPXE.
  /// </summary>
  public class ucEsxHostMatchingRules : ucGridView
  {
    public ucEsxHostMatchingRules()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AddButton("_btnTest", "Test compliance", TestCompliance);
      AddButton("_btnRepair", "Repair compliance", RepairCompliance);
      AddButton("_btnApplyImage", "Apply image", ApplyImage);
      AddButton("_btnApplyProfile", "Apply host profile", ApplyHostProfile);
      AddColumn("_colName", "Name", 150);
      AddColumn("_colFolder", "Folder", 120);
      AddColumn("_colConnection", "Connection State", 100);
      AddColumn("_colPower", "Power State", 80);
      AddColumn("_colImageProfile", "Image Profile", 150);
      AddColumn("_colRules", "Matching Rules", 200);
      AddColumn("_colCompliance", "Compliance", 90);
      this._grid.MultiSelect = true;
      this._grid.CellDoubleClick += delegate { NavigateToHost(); };
      this.Name = "ucEsxHostMatchingRules";
    }

    protected override void Fetch(List<object[]> rows)
    {
      foreach (VCenter vc in Servers())
        foreach (pxeHostSystem h in vc.hosts.ToArray())
        {
          // The refresh runs on the worker thread, so the cells built next read the host's current
          // state.
          h.refresh();
          rows.Add(Cells(h));
        }
    }

    private static object[] Cells(pxeHostSystem h)
    {
      List<string> rules = new List<string>();
      foreach (DeployRule rule in h.GetDeployRules())
        rules.Add(rule.Name);
      // parentFolder starts with a letter for the parent's kind, kept for sorting.
      string folder = h.parentFolder;
      // Cell order follows the columns, after the leading Tag object. A folder "XLab" shows as
      // "Lab", and a null or empty folder passes through unchanged. Convert.ToString turns a null
      // image profile into an empty cell.
      return new object[] { h, h.GetName(), string.IsNullOrEmpty(folder) ? folder : folder.Substring(1),
        h.GetRuntime().ConnectionState.ToString(), h.GetRuntime().PowerState.ToString(),
        System.Convert.ToString(h.getImageProfile()), string.Join(", ", rules), h.deployRuleCheckStatus.ToString() };
    }

    private DataGridViewRow Find(pxeHostSystem h)
    {
      foreach (DataGridViewRow row in _grid.Rows)
        if (row.Tag is pxeHostSystem && ((pxeHostSystem)row.Tag).Suid == h.Suid)
          return row;
      return null;
    }

    public void AddRow(pxeHostSystem h)
    {
      // Works as an upsert: an existing row for the host is overwritten, otherwise a blank row is
      // appended and filled, so adding the same host twice never duplicates it.
      SetRow(Find(h) ?? _grid.Rows[_grid.Rows.Add()], Cells(h));
    }

    public void RemoveRow(pxeHostSystem h)
    {
      DataGridViewRow row = Find(h);
      if (row != null)
        _grid.Rows.Remove(row);
    }

    public void RefreshRow(pxeHostSystem h)
    {
      DataGridViewRow row = Find(h);
      if (row != null)
        SetRow(row, Cells(h));
    }

    private List<pxeHostSystem> SelectedHosts()
    {
      List<pxeHostSystem> hosts = new List<pxeHostSystem>();
      foreach (DataGridViewRow row in _grid.SelectedRows)
        hosts.Add((pxeHostSystem)row.Tag);
      return hosts;
    }

    /// <summary>
    /// Runs action for each selected host on a worker thread, then shows their rows again; a host's
    /// failure is reported once the others are done.
    /// </summary>
    private void ForSelected(System.Action<pxeHostSystem> action)
    {
      // The selection is captured on the UI thread before the work is queued, so selection changes
      // made during the run do not affect it.
      List<pxeHostSystem> hosts = SelectedHosts();
      List<Exception> errors = new List<Exception>();
      Run(delegate
      {
        foreach (pxeHostSystem h in hosts)
        {
          try
          {
            action(h);
          }
          catch (Exception ex)
          {
            // Collecting the exception instead of rethrowing lets the remaining hosts still run;
            // errors is read only in the done step.
            errors.Add(ex);
          }
        }
      }, delegate
      {
        // Runs on the UI thread. Throwing here hands the first error to Work, which logs and shows
        // it; when several hosts fail, only the first error is shown.
        hosts.ForEach(RefreshRow);
        if (errors.Count > 0)
          throw errors[0];
      });
    }

    public void TestCompliance()
    {
      ForSelected(h => h.TestDeployRuleSetCompliance());
    }

    public void RepairCompliance()
    {
      ForSelected(h => { h.RepairDeployRuleSetCompliance(); h.refresh(); });
    }

    /// <summary>
    /// Applies the image profile chosen in FormApplyESXImage to the first selected host.
    /// </summary>
    public void ApplyImage()
    {
      // Selected is the first selected row, so when several rows are selected only one host gets
      // the image.
      pxeHostSystem host = Selected as pxeHostSystem;
      if (host == null)
        return;
      using (FormApplyESXImage form = new FormApplyESXImage(host.getImageProfile()))
      {
        // Cancelling, or confirming with no profile chosen, leaves the host untouched.
        RemoteImageProfile profile = ShowModal(form) == DialogResult.OK ? form.remoteImageProfile : null;
        if (profile != null)
          Run(delegate { host.ApplyESXImageProfile(profile); }, delegate { RefreshRow(host); });
      }
    }

    /// <summary>
    /// Applies to each selected host its host profile, answered from the profile's answer template.
    /// </summary>
    public void ApplyHostProfile()
    {
      ForSelected(h =>
      {
        Vmomi.Profile.Profile profile = h.getAssociatedProfile();
        HostProfileAnswerTemplate template = null;
        // When the host has no associated profile, or no template is stored under the profile's
        // Guid, template stays null and null is passed on.
        if (profile != null)
          Server(h.rbdClient).hostProfileAnswerTemplates.TryGetValue(profile.Guid, out template);
        h.ApplyHostProfileAnswer(template);
      });
    }

    public void NavigateToHost()
    {
      // Errors are caught here because this runs from the double-click handler, not through Run,
      // which would log and show them.
      try
      {
        pxeHostSystem host = Selected as pxeHostSystem;
        if (host != null)
          host.NavigateTo();
      }
      catch (System.Exception ex)
      {
        Globals.LogException(ex);
        VpxClientCommon.Util.Dialogs.ShowException(ex);
      }
    }
  }
}
