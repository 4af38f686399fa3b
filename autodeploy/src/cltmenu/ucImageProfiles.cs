using System.Collections.Generic;
using System.Windows.Forms;
using autodeploy.Wizard.cloneProfile;
using EvteTo.net.ImageBuilder.Types;

namespace autodeploy.cltmenu
{
  /// <summary>
  /// Image Profile tab: the profiles of all depots, with the columns of the image profile wizard
  /// page; Clone makes a copy with the values entered in FormCloneImage.
  /// </summary>
  public class ucImageProfiles : ucGridView
  {
    public ucImageProfiles()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      AddButton("_btnClone", "Clone", CloneProfile);
      AddImageColumn("_colName", "Name", 180);
      AddColumn("_colVendor", "Vendor", 100);
      AddColumn("_colDescription", "Description", 250);
      AddColumn("_colLastModified", "Last Modified", 160);
      AddImageColumn("_colAcceptanceLevel", "Acceptance Level", 120);
      AddImageColumn("_colReadOnly", "Read Only", 70);
      this.Name = "ucImageProfiles";
    }

    protected override void Fetch(List<object[]> rows)
    {
      Globals.depotsLoaded.WaitOne();
      if (Globals.imageBuilder != null)
        foreach (ImageProfile p in Globals.imageBuilder.GetProfiles())
          rows.Add(new object[] { p, p.Name, p.Vendor, p.Description, p.ModifiedTime.ToString(), p.AcceptanceLevel.ToString(), p.ReadOnly });
    }

    /// <summary>
    /// Clones the selected profile with the values entered in FormCloneImage.
    /// </summary>
    public void CloneProfile()
    {
      ImageProfile profile = Selected as ImageProfile;
      if (profile == null)
        return;
      using (FormCloneImage form = new FormCloneImage(profile))
      {
        if (ShowModal(form) != DialogResult.OK)
          return;
        string name = form.imageName, vendor = form.Vendor, description = form.Description;
        AcceptanceLevels level = form.AcceptanceLevel;
        bool readOnly = form.ReadOnly;
        Run(delegate { Globals.imageBuilder.CloneProfile(profile, name, vendor, description, level, readOnly); }, Reload);
      }
    }
  }
}
