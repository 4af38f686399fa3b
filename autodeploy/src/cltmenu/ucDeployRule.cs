using System.Collections.Generic;
using System.Windows.Forms;
using autodeploy.Wizard.AddRules;
using EvteTo.net.RBDAutomation;
using EvteTo.net.RBDAutomation.Types;

namespace autodeploy.cltmenu
{
  /// <summary>
  /// Deploy Rule tab: the rules of every server. New and Edit open FormAddRules and create or
  /// update the rule; Activate and Deactivate add it to or remove it from the active rule set.
  /// </summary>
  public class ucDeployRule : ucGridView
  {
    public ucDeployRule()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AddButton("_btnNew", "New", NewRule);
      AddButton("_btnEdit", "Edit", EditRule);
      AddButton("_btnActivate", "Activate", ActivateRule);
      AddButton("_btnDeactivate", "Deactivate", DeactivateRule);
      AddColumn("_colName", "Name", 180);
      AddImageColumn("_colActive", "Active", 60);
      AddColumn("_colItems", "Items", 300);
      AddColumn("_colPatterns", "Patterns", 300);
      this.Name = "ucDeployRule";
    }

    protected override void Fetch(List<object[]> rows)
    {
      foreach (VCenter vc in Servers())
        foreach (DeployRule rule in vc.deployRules)
        {
          List<string> items = new List<string>();
          foreach (object item in rule.ItemList)
          {
            if (item is Vmomi.Profile.Profile)
              items.Add(((Vmomi.Profile.Profile)item).GetName());
            else if (item is Vmomi.ManagedEntity)
              items.Add(((Vmomi.ManagedEntity)item).GetName());
            else if (item != null)
              items.Add(item.ToString());
          }
          rows.Add(new object[] { rule, rule.Name, rule.active, string.Join(", ", items), rule.PatternListToString() });
        }
    }

    /// <summary>
    /// Creates a rule on the Auto Deploy server of the folder chosen in FormAddRules.
    /// </summary>
    public void NewRule()
    {
      Save(null);
    }

    /// <summary>
    /// Updates the selected rule with the values entered in FormAddRules.
    /// </summary>
    public void EditRule()
    {
      DeployRule rule = Selected as DeployRule;
      if (rule != null)
        Save(rule);
    }

    private void Save(DeployRule rule)
    {
      using (FormAddRules form = rule == null ? new FormAddRules() : new FormAddRules(rule, true))
      {
        if (ShowModal(form) != DialogResult.OK)
          return;
        string name = form.RuleName;
        ICollection<RbdApi.RulePattern> patterns = form.getPattern();
        object[] items = new object[] { form.remoteImageProfile, form.hostProfile, form.wizardFolder.me };
        RbdClient client = rule == null ? Globals.vCenter[form.wizardFolder.vCenterGuid].rbdClient : rule.rbdClient;
        Run(delegate
        {
          if (rule == null)
            client.CreateDeployRule(name, patterns, items);
          else
            client.UpdateDeployRule(rule, patterns, items);
          Server(client).refreshDeployRules();
        }, Changed);
      }
    }

    /// <summary>
    /// Adds the selected rule to the active rule set.
    /// </summary>
    public void ActivateRule()
    {
      SetActive(true);
    }

    /// <summary>
    /// Removes the selected rule from the active rule set.
    /// </summary>
    public void DeactivateRule()
    {
      SetActive(false);
    }

    private void SetActive(bool active)
    {
      DeployRule rule = Selected as DeployRule;
      if (rule == null)
        return;
      Run(delegate
      {
        if (active)
          rule.rbdClient.ActivateDeployRule(rule);
        else
          rule.rbdClient.DeactivateDeployRule(rule);
        Server(rule.rbdClient).refreshDeployRules();
      }, Changed);
    }
  }
}
