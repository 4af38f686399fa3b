using System.Collections.Generic;

namespace autodeploy.cltmenu
{
  /// <summary>
  /// Software Depot tab: each depot loaded from the depot folder and urlDepot.dat, and each that
  /// failed to load.
  /// </summary>
  public class ucSoftwareDepot : ucGridView
  {
    public ucSoftwareDepot()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AddColumn("_colDepot", "Depot", 500);
      AddColumn("_colStatus", "Status", 100);
      this.Name = "ucSoftwareDepot";
    }

    protected override void Fetch(List<object[]> rows)
    {
      // The depots load in the background from the plug-in's start.
      Globals.depotsLoaded.WaitOne();
      if (Globals.imageBuilder != null)
        foreach (string depot in Globals.imageBuilder.GetDepots())
          rows.Add(new object[] { depot, depot, "Loaded" });
      foreach (string depot in Globals.depotErrorList)
        rows.Add(new object[] { depot, depot, "Error" });
    }
  }
}
