/*
 * Lists the host profiles of a vCenter server in a grid so a deploy-rule wizard step can pick one
 * for a target folder. On OnActivate it reads profile managers from the connection keyed by
 * wizardFolder.vCenterGuid, so wizardFolder must be assigned before the page is activated. If a
 * host folder already has an associated profile, the grid shows only that profile, marked
 * inherited; otherwise it shows every profile the host profile manager returns. Row 0 is always a
 * "<No host profile>" placeholder, and each profile row keeps its profile object in the Name
 * cell's Tag, which hostProfile returns. SelectionChanged, SelectedRow and selectProfile share
 * selectedProfileName and previousSelected so a repeated selection of the same name is ignored.
 */
namespace autodeploy.Wizard.AddRules {
    using System;
    using System.Windows.Forms;
    using VpxClientCommon.WizardFramework;
    using EvteTo.net.RBDAutomation.Types;
    using Vmomi;
    using Vmomi.Profile.Host;
    using Vmomi.Profile.Cluster;
    using Vmomi.Profile;
    using VirtualInfrastructure;
    using autodeploy.Controls.GridView;

    public partial class TocHostProfilesPage : TocWzPage {
        #region Member Field

        public TocHostProfilesPage() {
            InitializeComponent();
        }

        //set title, subtitle and tocentry
        //also set the wizard instance
        //also reset the previous selection
        public TocHostProfilesPage(TocWizard myBoss)
            : this() {
            mTitle = "Host profiles";
            mSubtitle = "Choose the appropriate profile to apply";
            mTocEntry = "Profiles";
            mWizard = myBoss;
            previousSelected = string.Empty;
        }
        public TocHostProfilesPage(TocWizard myBoss, DeployRule _deployRule)
            : this(myBoss) {
            deployRule = _deployRule;
        }

        private EvteTo.net.RBDAutomation.Types.DeployRule deployRule;
        public wizardFolders wizardFolder;
        private Vmomi.Profile.Cluster.ProfileManager clusterProfileManager;
        private Vmomi.Profile.Profile defaultProfile;
        private pxevCenterFolderType folderType;
        private Vmomi.Profile.Host.ProfileManager hostProfileManager;
        private bool readyToNext = false;
        private string selectedProfileName;
        private Vmomi.ServiceInstanceContent serviceInstanceContent;
        public Vmomi.Profile.Profile hostProfile {
            get {
                // Row 0 is the "<No host profile>" row and has no Tag, so choosing it, or no row,
                // yields null here. Reading SelectedRow also refreshes selectedProfileName as a side
                // effect.
                int row = SelectedRow;
                return row == -1 ? null : (Vmomi.Profile.Profile)_gridProfiles.Rows[row].Cells[_colName.Name].Tag;
            }
            set { }
        }

        private Vmomi.Profile.ProfileArray vCenterProfiles;

        #endregion "Member Field"
        #region Member Property
        /// <summary>
        /// Returns the index of the single selected row, or -1 when nothing is selected or the
        /// lookup throws. It records the selected row's name in selectedProfileName before returning,
        /// so callers read a fresh name.
        /// </summary>
        public int SelectedRow {
            get {
                try {
                    if (_gridProfiles.SelectedRows.Count > 0) {
                        // If the selected row's name cell has no value, ToString throws and the
                        // catch turns that into -1.
                        selectedProfileName = _gridProfiles.Rows[_gridProfiles.SelectedRows[0].Index].Cells[_colName.Name].Value.ToString();
                        return _gridProfiles.SelectedRows[0].Index;
                    }
                }
                catch {
                }
                return -1;
            }
            set {
                try {
                    // An index outside the grid throws and is swallowed, so the current selection
                    // is left unchanged.
                    _gridProfiles.Rows[value].Selected = true;
                }
                catch {
                }
            }
        }
        #endregion "Member Property"
        #region Member Methods
        #region Wizard Page Override Method
        public override void OnActivate() {
            try {
                mWizard.FocusNext();
                Cursor.Current = Cursors.WaitCursor; //WinformAPI
                // While readyToNext is false, ValidateData returns Error. If any step before the
                // end of this try throws, it stays false and the catch only logs the exception.
                readyToNext = false;
                // Cleared so that selectProfile does not skip the first selection made while
                // loading.
                previousSelected = string.Empty;
                mWizard.NextEnabled = false;
                _gridProfiles.Enabled = false;
                this.Cursor = Cursors.WaitCursor;
                serviceInstanceContent = Globals.vCenter[wizardFolder.vCenterGuid].serviceInstanceContent;
                hostProfileManager = serviceInstanceContent.HostProfileManager;
                clusterProfileManager = serviceInstanceContent.ClusterProfileManager;
                folderType = wizardFolder.folder.Type;
                // Only a host folder can inherit a profile; other folder types have none.
                if (folderType == pxevCenterFolderType.host) {
                    // Only the first associated profile is used as the inherited default.
                    ProfileArray associatedProfiles = hostProfileManager.FindAssociatedProfile(wizardFolder.me);
                    if (associatedProfiles.Count > 0) {
                        defaultProfile = associatedProfiles[0];
                    } else {
                        defaultProfile = null;
                    }
                } else {
                    defaultProfile = null;
                }
                // vCenterProfiles is fetched only here, and FillGrid reads it only when
                // defaultProfile is null.
                if (defaultProfile == null) {
                    vCenterProfiles = hostProfileManager.GetProfile();
                }
                FillGrid();
                if (deployRule != null) {
                    //Display selected host profile
                    foreach (var obj in deployRule.ItemList) {
                        if (obj.GetType() == typeof(HostProfile)) {
                            // The placeholder row has no Tag, so the null check skips it before
                            // the cast. The break only ends this row scan, and the outer loop goes
                            // on to any further HostProfile items.
                            for (int i = 0; i < _gridProfiles.Rows.Count; i++) {
                                if (_gridProfiles.Rows[i].Cells[_colName.Name].Tag != null) {
                                    if (((HostProfile)obj).Suid == ((HostProfile)_gridProfiles.Rows[i].Cells[_colName.Name].Tag).Suid) {
                                        _gridProfiles.Rows[i].Selected = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // In the inherited case, FillGrid's queued selection of row 1 runs after this
                // method returns, once the message loop handles it.
                mWizard.NextEnabled = true;
                mWizard.FocusNext();
                readyToNext = true;
            } catch (Exception ex) {
                Globals.LogException(ex);
            } finally {
                Cursor.Current = Cursors.Default;
            }
            
        }

        public override PageValidationResult ValidateData() {
            if (!readyToNext) {
                return PageValidationResult.Error;
            }
            return PageValidationResult.Success;
        }
        /// <summary>
        /// Refills the grid from the defaultProfile and vCenterProfiles stored by the last
        /// OnActivate each time the page becomes visible.
        /// </summary>
        private void clAgents_VisibleChanged(object sender, EventArgs e) {
            if (Visible) {
                FillGrid();
            }
        }
        #endregion
        #region Grid Helper
        private Vmomi.Profile.Host.HostProfile.ConfigInfo getDescription(Vmomi.Profile.Profile prof) {
            // The as cast yields null when the config is not host profile config info.
            return prof.GetConfig() as Vmomi.Profile.Host.HostProfile.ConfigInfo;
        }
        private void FillGrid() {
            try {
                // Clearing rows can raise SelectionChanged, where SelectedRow returns -1 and no
                // selection work is done.
                _gridProfiles.Rows.Clear();
                //first row: no profile
                _gridProfiles.Rows.Add();
                _gridProfiles.Rows[0].Cells[_colName.Name].Value = "<No host profile>";

                if (defaultProfile == null) {
                    if (vCenterProfiles.Count > 0) {
                        // Rows.Add(count) appends after the placeholder, so profile i lands in row
                        // i + 1. For example, three profiles fill rows 1 to 3, giving four rows.
                        _gridProfiles.Rows.Add(vCenterProfiles.Count);
                        for (int i = 0; i < vCenterProfiles.Count; i++) {
                            _gridProfiles.Rows[i + 1].Cells[_colName.Name].Value = vCenterProfiles[i].GetName();
                            _gridProfiles.Rows[i + 1].Cells[_colDescription.Name].Value = vCenterProfiles[i].GetConfig().Annotation;
                            _gridProfiles.Rows[i + 1].Cells[_colCreated.Name].Value = vCenterProfiles[i].GetCreatedTime();
                            _gridProfiles.Rows[i + 1].Cells[_colModified.Name].Value = vCenterProfiles[i].GetModifiedTime();
                            _gridProfiles.Rows[i + 1].Cells[_colName.Name].Tag = vCenterProfiles[i];
                        }
                        this.Cursor = Cursors.Default;
                        _gridProfiles.Enabled = true;
                    } else {
                        //you have nothing! you are default!
                        this.Cursor = Cursors.Default;
                        // With no profiles, only the placeholder row exists and Next is enabled at
                        // once.
                        mWizard.NextEnabled = true;
                        _gridProfiles.Enabled = true;
                    }
                } else {
                    //there is a default profile!
                    _gridProfiles.Rows.Add();
                    _gridProfiles.Rows[1].Cells[_colName.Name].Value = defaultProfile.GetName();
                    _gridProfiles.Rows[1].Cells[_colDescription.Name].Value = defaultProfile.GetConfig().Annotation;
                    _gridProfiles.Rows[1].Cells[_colCreated.Name].Value = defaultProfile.GetCreatedTime();
                    _gridProfiles.Rows[1].Cells[_colModified.Name].Value = defaultProfile.GetModifiedTime();
                    _gridProfiles.Rows[1].Cells[_colName.Name].Tag = defaultProfile;
                    (_gridProfiles.Rows[1].Cells[_colInherited.Name] as GridViewExImageCell).Image = Properties.Resources.selected;

                    // BeginInvoke posts this work to the message loop, so it runs after
                    // OnActivate's own code has finished, including its NextEnabled and deployRule
                    // handling.
                    this.BeginInvoke(new SetNoArgsDelegate(() => {
                        mWizard.NextEnabled = true;
                        _gridProfiles.Enabled = true;
                        this.Cursor = Cursors.Default;
                        _gridProfiles.Rows[1].Selected = true;
                        // If SelectionChanged already ran selectProfile for row 1 when it was
                        // selected above, this call returns at the previousSelected check.
                        selectProfile(1);
                    }));
                }
            } catch (Exception ex) {
                Globals.LogException(ex);
            }
        }
        string previousSelected = string.Empty;
        private void selectProfile(int row) {
            try {
                // Rejects indexes above the row count. The catch below logs any other failed row
                // lookup.
                if (row > _gridProfiles.Rows.Count) {
                    return;
                }
                if (row == -1) {
                    return;
                }
                if (_gridProfiles.Rows[row] == null) {
                    return;
                }
                if (_gridProfiles.Rows[row].Cells[_colName.Name].Value == null) {
                    return;
                }
                // selectedProfileName has just been refreshed by SelectedRow, so this skips
                // reselecting a row whose name equals the last one handled.
                if (previousSelected == selectedProfileName) {
                    return;
                }
                previousSelected = selectedProfileName;
                _gridProfiles.Rows[row].Selected = true;
                // For example, choosing "A" and then "B" leaves previousSelected as "A" and
                // selectedProfileName as "B".
                selectedProfileName = _gridProfiles.Rows[row].Cells[_colName.Name].Value.ToString();
            }
            catch (Exception ex) {
                Globals.LogException(ex);
            }
        }
        #endregion
        #endregion Member Methods
        /// <summary>
        /// Having any handler, even an empty one, stops DataGridView from showing its default error
        /// dialog, so cell data errors are dropped silently.
        /// </summary>
        private void gridProfiles_DataError(object sender, DataGridViewDataErrorEventArgs e) {
            
        }

        private void GridProfiles_SelectionChanged(object sender, EventArgs e) {
            // Each read of SelectedRow refreshes selectedProfileName before selectProfile compares
            // it with previousSelected.
            if (this.SelectedRow != -1) {
                selectProfile(this.SelectedRow);
            }

        }
    }
}
