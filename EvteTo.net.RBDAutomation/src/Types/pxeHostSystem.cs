using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VirtualInfrastructure;
using System.Threading;
using System.Collections.Concurrent;
using System.Linq.Expressions;
namespace EvteTo.net.RBDAutomation.Types
{
    /// <summary>
    /// Wraps one host with cached image profile, deploy rules, associated host profile and
    /// compliance state. Each instance takes the next index, which picks its lock from the shared
    /// pool.
    /// </summary>
    public class pxeHostSystem : RbdObjectCore
    {
        #region static variables
        private const string EXECUTE_RESULT_SUCCESS = "success";
        private const string EXECUTE_RESULT_NEEDINPUT = "needInput";
        private const string MANAGEMENT_NETWORK = "Management Network";

        // Size of the lock pool shared by all hosts
        private const int MAX_THREAD = 4;

        protected Vmomi.HostSystem hostSystem;

        private Vmomi.HostSystem.ConnectionState  previousConnectionState;
        private bool                             previousInMaintenanceMode;
        private Vmomi.HostSystem.PowerState      previousPowerState;

        private static int numhosts = 0;
        #endregion
        private Vmomi.Profile.Host.AnswerFileStatusResultArray queryAnswerFileStatus;
        private int index;
        public pxeHostSystem(Vmomi.HostSystem _hostSystem, RbdClient _rbdClient) : base(_rbdClient)
        {
            // numhosts is incremented without synchronization, so two hosts built at once can get
            // the same index. That only makes them share a lock, which is harmless.
            index = numhosts++;
            hostSystem = _hostSystem;
            Vmomi.Host.RuntimeInfo hostRuntimeInfo;
            // Retrieve the deployrules in a background task. This will save us
            // precious time when the user bring up the deployrule tab
            ThreadPool.QueueUserWorkItem(c => { GetDeployRules(true); });
            getImageProfile(true);
            hostRuntimeInfo = GetRuntime();
            previousConnectionState = hostRuntimeInfo.ConnectionState;
            previousInMaintenanceMode = hostRuntimeInfo.InMaintenanceMode;
            previousPowerState = hostRuntimeInfo.PowerState;

            // A result saved by the client for this host Id is restored. An empty item list or a
            // null result counts as compliant, and no saved entry gives Unknown.
            if (_rbdClient.savedTestResult.ContainsKey(hostSystem.Id))
            {
                _testResult = _rbdClient.savedTestResult[hostSystem.Id];
                _deployRuleCheckStatus = (_testResult == null || _testResult.ItemList.Length == 0) ? DeployRuleCheckStatus.Compliant : DeployRuleCheckStatus.NonCompliant;
            }
            else
                _deployRuleCheckStatus = DeployRuleCheckStatus.Unknown;
            queryAnswerFileStatus = null;

        }
        /// <summary>
        /// Reports at most one change per call, checking connection state, then maintenance mode,
        /// then power state. A second differing field is reported on the next call.
        /// </summary>
        public bool StatusChanged()
        {

            if (GetRuntime().ConnectionState != previousConnectionState)
            {
                previousConnectionState = GetRuntime().ConnectionState;
                return true;
            }
            else if (GetRuntime().InMaintenanceMode != previousInMaintenanceMode)
            {
                previousInMaintenanceMode = GetRuntime().InMaintenanceMode;
                return true;
            }
            else if (GetRuntime().PowerState != previousPowerState)
            {
                previousPowerState = GetRuntime().PowerState;
                return true;
            }
            return false;

        }
        public void refresh()
        {
            getImageProfile(true);
            GetDeployRules(true);
        }
        #region HostImageProfile
        #region Static Variables
        /// <summary>
        /// The same host could be selected multiple times thus running simultaneously retrieving the same
        /// ImageProfile and MatchingRule. We need to lock the other thread till the previous read
        /// completes
        /// </summary>
        /// 
        static object[] imageProfileLocks = new object[MAX_THREAD];
        static object[] matchingRulesLocks = new object[MAX_THREAD];

        static pxeHostSystem() {
            for (int i = 0; i < MAX_THREAD; ++i) {
                imageProfileLocks[i] = new object();
                matchingRulesLocks[i] = new object();
            }
        }

        #endregion
        /// <summary>
        /// This member stores the image profile for the host. It Loads the value once
        /// and stores for the subsequent queries. This could change based on the
        /// deployments or reset of host. So getImageProfile(true) loads
        /// the value again.
        /// 
        /// The value is retrieved through the VIM Api.
        /// Since the getImageProfile could be called multiple time from different screens
        /// we have introduced lock so that only one retrieval runs at a time.
        /// </summary>
        /// 
        protected RemoteImageProfile _remoteImageProfile;
        /// <summary>
        /// Gets the image profile from the host system. A value of null is
        /// returned if the host doesn't have an image profile defined. If 
        /// refreshing is turned on, a fresh value will always be loaded.
        /// </summary>
        /// <returns></returns>
        public RemoteImageProfile getImageProfile(bool refresh = false)
        {
            // Retrieve the ImageProfile for the first time or refresh it
            if (_remoteImageProfile == null || refresh)
            {
                // We lock so that only one thread could execute the retrieval at a time.
                // Rest of the threads wait till the previous call is executed.
                // ------------- Thread safe execution -------------------
                // Uses the lock pool imageProfileLocks
                lock (imageProfileLocks[index % MAX_THREAD])
                {
                    // The assignment happens inside the lock, but readers outside the lock may see
                    // the old value until it completes.
                    _remoteImageProfile = rbdClient.GetVMHostImageProfile(hostSystem);
                }
            }
            return _remoteImageProfile;
        }
        #endregion
        #region HostDeployRuleSet
        #region Static Variables
        /// <summary>
        /// The same host could be selected multiple times thus running simultaneously retrieving the same
        /// deployrules. We need to lock the other thread till the previous read
        /// completes
        /// </summary>
        #endregion
        /// <summary>
        /// This member contains the deployrules applied to the host. Before that there
        /// should be a call to GetDeployRules(true) which will load the deployrules from
        /// the server.
        /// </summary>
        /// 
        private List<DeployRule> _deployRules = null;

        public bool deployRulesDefined { get { return _deployRules != null; } }
        /// <summary>
        /// Returns the associated list of DeployRules
        /// </summary>
        /// <returns></returns>
        public List<DeployRule> GetDeployRules(bool refresh=false)
        {
            // A refresh that returns the same rule Uids in the same order keeps the existing list
            // instance. Callers holding the old reference then still see current rules.
            if (_deployRules == null || refresh)
            {
                List<DeployRule> newRuleList;
                // Load the deployrules from the server
                // ------------- Thread safe execution -------------------
                // Uses the lock pool matchingRulesLocks
                lock (matchingRulesLocks[index % MAX_THREAD])
                {
                    newRuleList = rbdClient.GetVMHostMatchingRules(hostSystem);
                    // newRuleList is dereferenced by Count below, so a null result from the client
                    // is only tolerated on the first load.
                    if (_deployRules == null)
                        _deployRules = newRuleList;
                    else
                    {
                        // We check if the new rule list retrieved is different than 
                        // the existing one
                        if (newRuleList.Count != _deployRules.Count)
                        {
                            _deployRules = newRuleList;
                        }
                        else
                        {
                            for (int i = 0; i < _deployRules.Count; ++i)
                            {
                                if (newRuleList[i].Uid != _deployRules[i].Uid)
                                {
                                    _deployRules = newRuleList;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return _deployRules;
        }
        /// <summary>
        /// Returns the list of hosts matches the current deployrules applied
        /// </summary>
        /// <param name="_ruleSet"></param>
        /// <returns></returns>
        public List<Vmomi.HostSystem> GetDeployRuleMatchingHostSystem(DeployRuleSet _ruleSet)
        {
            return null;
        }
        #endregion

        #region AssociatedHostProfile
        private Vmomi.Profile.Host.HostProfile _associatedProfile = null;
        public Vmomi.Profile.Host.HostProfile getAssociatedProfile(bool refresh=false)
        {
            // Only the first associated profile is kept. When none exists, the cache stays null
            // and the server is queried again on every call.
            if (_associatedProfile == null || refresh)
            {
                Vmomi.Profile.ProfileArray associatedProfile = rbdClient.VimClient.serviceInstanceContent.HostProfileManager.FindAssociatedProfile(hostSystem);
                if (associatedProfile.Count > 0)
                {
                    Vmomi.Profile.Host.HostProfile hostProfile = (Vmomi.Profile.Host.HostProfile)associatedProfile[0];
                    _associatedProfile = hostProfile;
                }
                else
                    _associatedProfile = null;
            }
            return _associatedProfile;
        }
        #endregion
        #region TestCompliance
        private string _parentFolder = null;
        // A one-letter kind of the parent (cluster, folder, datacenter) followed by its name.
        // It will be used for sorting purposes
        public string parentFolder
        {
            get
            {
                // The one-letter prefix groups hosts by parent kind when sorting, for example
                // "Cprod" for a cluster named prod. An unmatched parent type leaves the value null
                // and recomputes it on each read.
                if (_parentFolder == null || _parentFolder == string.Empty)
                {
                    Vmomi.ManagedEntity parent = getHostSystem().GetParent();
                    if (parent.GetType() == typeof(Vmomi.ClusterComputeResource))
                    {
                        _parentFolder = "C" + parent.GetName();
                    }
                    else if (parent.GetType() == typeof(Vmomi.Folder))
                    {
                        _parentFolder = "F" + parent.GetName();
                    }
                    else if (parent.GetType() == typeof(Vmomi.Datacenter))
                    {
                        _parentFolder = "D" + parent.GetName();
                    }
                    else if (parent.GetType() == typeof(Vmomi.ComputeResource))
                    {
                        // A standalone host sits under a ComputeResource. If that resource's
                        // parent folder is named "host", the datacenter two levels up is used,
                        // otherwise that folder.
                        if (parent.GetParent().GetName() == "host")
                        {
                            _parentFolder = "D" + parent.GetParent().GetParent().GetName();
                        }
                        else
                        {
                            _parentFolder = "F" + parent.GetParent().GetName();
                        }
                    }

                }

                return _parentFolder;
            }

        }
        private TestResult _testResult;
        /// <summary>
        /// The setter also persists the result through the client, which is how the constructor can
        /// restore it for a new wrapper of the same host.
        /// </summary>
        public TestResult testResult { get { return _testResult; } set { _testResult = value; rbdClient.saveTestResult(this); } }
        private DeployRuleCheckStatus _deployRuleCheckStatus = DeployRuleCheckStatus.Unknown;
        public DeployRuleCheckStatus deployRuleCheckStatus
        {
            get
            {
                return _deployRuleCheckStatus;
            }
        }

        /// <summary>
        /// We want to bring up the GUI in the current navigation window so no new window pops up when the user selects this option. In order to do the client must have the UI enabled, otherwise this method silently passes through.
        /// The problem is that this only navigates within the same plugin GUI. If the user navigates to another tab, then selects in the tree the navigation will not affect. There is not way to do something like
        /// this - client.UIService.Inventory.NavigationTo(reference, NavigationKeys.Hosts). Unfortunately, this is not possible - unless the plugin integrates a screen into NavigationKeys key. 
        /// </summary>
        public void NavigateTo()
        {
            try
            {
                if (hostSystem != null)
                {
                    EvteTo.VIClient.Plugins2.ManagedObjectReference moref = ManagedObjectReferenceImpl.ToManagedObjectReference(rbdClient, hostSystem);
                    rbdClient.VimClient.ConnectivityService.Inventory.NavigateTo(moref, EvteTo.VIClient.Plugins2.NavigationKeys.Hosts);
                }
            }
            catch (Exception ex)
            {
                throw new DeployAutomationError(ex);
            }
        }
        /// <summary>
        /// Runs the hosts one after another. The returned statuses line up with the input array by
        /// position.
        /// </summary>
        public static DeployRuleCheckStatus[] TestDeployRuleSetCompliance(pxeHostSystem[] hostSystem)
        {
            List<DeployRuleCheckStatus> records = new List<DeployRuleCheckStatus>(hostSystem.Length);
            foreach (pxeHostSystem h in hostSystem)
            {
                records.Add(h.TestDeployRuleSetCompliance());
            }
            return records.ToArray();
        }
        public DeployRuleCheckStatus TestDeployRuleSetCompliance()
        {
            // Assigning through the property saves the result before the status is derived from
            // it.
            testResult = rbdClient.TestDeployRuleSetCompliance(this);
            if (testResult.ItemList.Length == 0)
            {
                _deployRuleCheckStatus = DeployRuleCheckStatus.Compliant;
            }
            else
            {
                _deployRuleCheckStatus = DeployRuleCheckStatus.NonCompliant;
            }
            return _deployRuleCheckStatus;
        }
        public DeployRuleCheckStatus RepairDeployRuleSetCompliance()
        {
            try
			{
				// Testing first refreshes testResult, so the repair is given the current
				// non-compliant items.
				if (TestDeployRuleSetCompliance() == DeployRuleCheckStatus.NonCompliant)
				{
					rbdClient.RepairDeployRuleSetCompliance(testResult);
				}
				_deployRuleCheckStatus = DeployRuleCheckStatus.Compliant;
                // Cleanup the test result to be safe
				testResult = new TestResult(rbdClient, hostSystem);
                // Cleared so the next parentFolder read recomputes it, since the repair may have
                // moved the host.
                _parentFolder = null;
                // Clean up the parent hierarcy to refresh the grouei

				return _deployRuleCheckStatus;
			}
			catch (DeployAutomationError ex)
			{
				// Any failure leaves the host marked NonCompliant, even if the status was Unknown
				// before.
				_deployRuleCheckStatus = DeployRuleCheckStatus.NonCompliant;
				throw new DeployAutomationError(ex);
			}
        }
        /// <summary>
        /// Applies the given imageProfile to the host
        /// </summary>
        /// <param name="_imageProfile"></param>
        public void ApplyESXImageProfile(RemoteImageProfile _imageProfile)
        {
            rbdClient.ApplyESXImageProfile(hostSystem, _imageProfile);
            // Reloads the profile so the cache reflects the image just applied.
            getImageProfile(true);
        }
        public void CheckAnswerFileStatus()
        {
            try
            {
                Vmomi.HostSystemArray HostSystemReference = new Vmomi.HostSystemArray(new Vmomi.HostSystem[] { hostSystem });
                Vmomi.Task task = rbdClient.VimClient.serviceInstanceContent.HostProfileManager.CheckAnswerFileStatus(HostSystemReference);

                // Polls until the task leaves queued or running, with no timeout. Clearing the
                // cached status afterwards forces the next QueryAnswerFileStatus to fetch it.
                while (task.GetInfo().State_ == Vmomi.TaskInfo.State.running || task.GetInfo().State_ == Vmomi.TaskInfo.State.queued)
                {
                    System.Threading.Thread.Sleep(100);
                }
                queryAnswerFileStatus = null;


            }
            catch (Exception ex)
            {
                throw new DeployAutomationError(ex);
            }


        }
        /// <summary>
        /// Returns the address of the first vnic on the "Management Network" portgroup, or an empty
        /// string when there is none.
        /// </summary>
        public string getManagementIp()
        {
            string managementIp = string.Empty;
            // Get the managenment network Ip
            Vmomi.Host.NetworkInfo networkInfo = GetConfig().Network;

            foreach (Vmomi.Host.VirtualNic vn in networkInfo.Vnic)
            {
                if (vn.Portgroup == MANAGEMENT_NETWORK)
                {
                    managementIp = vn.Spec.Ip.IpAddress;
                    // End the loop we have found what we are looking for
                    break;
                }
            }

            return managementIp;
        }
        /// <summary>
        /// Executes the associated host profile, first without input. If the server asks for input,
        /// answers are generated from the template keyed by the management IP, and execution is
        /// retried. Returns true only after ApplyHostConfiguration finishes.
        /// </summary>
        public bool ApplyHostProfileAnswer(HostProfileAnswerTemplate hostProfileAnswerTemplate)
        {
            string managementIp = getManagementIp();


            Vmomi.Profile.Host.ExecuteResult execResult = null;

            // Step (1)
            // First try without any input. It will work only
            // if there are no UserInput needed

            // ************************************************************ 
            // Validate hostProfileAnswerTemplate
            // ************************************************************ 

            Vmomi.TaskInfo taskInfo = rbdClient.createTaskInfo(rbdClient.VimClient, hostSystem, "com.evteto.rbd.guiCheckHostProfileAnswerTemplate");
            try
            {
                taskInfo.Task.SetState(Vmomi.TaskInfo.State.running);

                if (hostProfileAnswerTemplate == null)
                {
                    throw new DeployAutomationError("Answer Template Missing");
                }
                // Uses the cached _associatedProfile, so getAssociatedProfile must have loaded it
                // before this call.
                execResult = _associatedProfile.Execute(this, null);
                if (execResult.Error != null && execResult.Error.Count > 0)
                {
                    StringBuilder sb = new StringBuilder("Error on HostProfile: \n");
                    foreach (Vmomi.Profile.Host.ExecuteResult.ExecuteError ee in execResult.Error)
                    {
                        sb.AppendFormat("Path: {0} Message:{1}\n", ee.Message.Key, ee.Message.Message);
                    }
                    // Execution errors are collected into one message so that the task error and
                    // the thrown DeployAutomationError list every path.
                    throw new Exception(sb.ToString());
                }
                taskInfo.Task.SetState(Vmomi.TaskInfo.State.success);
            }
            catch (Exception ex)
            {
                rbdClient.setTaskError(taskInfo, ex.Message);
                throw new DeployAutomationError(ex);
            }

            // A status other than success or needInput returns false without applying anything.
            if (execResult.Status_ == EXECUTE_RESULT_SUCCESS)
            {
                //Step (2)
                // If the execution was successfull we can apply the hostprofile
                //Propagate the host profile
                Vmomi.Task task = this.rbdClient.VimClient.serviceInstanceContent.HostProfileManager.ApplyHostConfiguration(hostSystem, execResult.ConfigSpec, execResult.RequireInput);

                // The task outcome is not checked. Returning true only means the task stopped
                // running.
                while (task.GetInfo().State_ == Vmomi.TaskInfo.State.running || task.GetInfo().State_ == Vmomi.TaskInfo.State.queued)
                    System.Threading.Thread.Sleep(2000);

                return true;
            }
            else
            {

                if (execResult.Status_ == EXECUTE_RESULT_NEEDINPUT)
                {
                    //Step (3)
                    // If there is no Input the QueryHostProfileAnswerTemplate will return the
                    // input needed
                    Vmomi.Profile.Host.AnswerFile answerFile = null;

                    Vmomi.TaskInfo answerFileTaskInfo = rbdClient.createTaskInfo(rbdClient.VimClient, hostSystem, "com.evteto.rbd.guiApplyHostProfileAnswerTemplate");
                    try
                    {
                        answerFileTaskInfo.Task.SetState(Vmomi.TaskInfo.State.running);
                        answerFile = hostProfileAnswerTemplate.getAnswerFile(managementIp, execResult.RequireInput);
                        answerFileTaskInfo.Task.SetState(Vmomi.TaskInfo.State.success);
                    }
                    catch (Exception ex)
                    {
                        rbdClient.setTaskError(answerFileTaskInfo, ex.Message);
                        throw new DeployAutomationError(ex);
                    }

                    //Step (4)
                    // Try again to execute the answer template this time it should be successfull
                    Vmomi.TaskInfo recheckTaskInfo = rbdClient.createTaskInfo(rbdClient.VimClient, hostSystem, "com.evteto.rbd.guiCheckHostProfileAnswerTemplate");
                    try
                    {
                        recheckTaskInfo.Task.SetState(Vmomi.TaskInfo.State.running);
                        // The second execution uses only the generated user input. A second
                        // needInput status returns false instead of looping.
                        execResult = _associatedProfile.Execute(this, answerFile.UserInput);
                        recheckTaskInfo.Task.SetState(Vmomi.TaskInfo.State.success);
                    }
                    catch (Exception ex)
                    {
                        rbdClient.setTaskError(recheckTaskInfo, ex.Message);
                        throw new DeployAutomationError(ex);
                    }
                    if (execResult.Status_ == EXECUTE_RESULT_SUCCESS)
                    {
                        //Step (5)
                        //Propagate the host profile
                        Vmomi.Task task = this.rbdClient.VimClient.serviceInstanceContent.HostProfileManager.ApplyHostConfiguration(hostSystem, execResult.ConfigSpec, execResult.RequireInput);

                        while (task.GetInfo().State_ == Vmomi.TaskInfo.State.running || task.GetInfo().State_ == Vmomi.TaskInfo.State.queued)
                            System.Threading.Thread.Sleep(2000);
                        return true;
                    }
                    else
                    {
                        return false;

                    }
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// The result is cached until force is set or CheckAnswerFileStatus clears it.
        /// </summary>
        public Vmomi.Profile.Host.AnswerFileStatusResultArray QueryAnswerFileStatus(bool force = false)
        {
            if (force || queryAnswerFileStatus == null)
                queryAnswerFileStatus = rbdClient.VimClient.serviceInstanceContent.HostProfileManager.QueryAnswerFileStatus(new Vmomi.HostSystem[] { hostSystem });
            return queryAnswerFileStatus;
        }
        #endregion
        # region MoRef members
        // We don't need to create a MOREF member as this is simple proxy. 
        public string Guid {
            get { return hostSystem.Guid; }
        }
        public string Id
        {
            get { return hostSystem.Id; }
        }
        public string ServerUuid
        {
            get { return hostSystem.ServerUuid; }
        }
        public VmomiSupport.Service Service
        {
            get { return hostSystem.Service; }
        }
        public string Suid
        {
            get { return hostSystem.Suid; }
        }
        public string WsdlTypeName
        {
            get { return hostSystem.WsdlTypeName; }
        }
        #endregion
        #region HostSystem GetMembers
        public Vmomi.Host.RuntimeInfo GetRuntime()
        {
            return hostSystem.GetRuntime();
        }
        public Vmomi.Host.ConfigInfo GetConfig()
        {
            return hostSystem.GetConfig();
        }
        public string GetName()
        {
            return hostSystem.GetName();
        }
        public Vmomi.HostSystem getHostSystem()
        {
            return hostSystem;
        }
        #endregion

        #region Implicit Conversion
        /// <summary>
        /// Lets a pxeHostSystem be passed wherever a HostSystem is expected, for example to the
        /// client and profile manager calls.
        /// </summary>
        public static implicit operator Vmomi.HostSystem(pxeHostSystem rhs)
        {
            return rhs.hostSystem;
        }
        #endregion

    }
}
