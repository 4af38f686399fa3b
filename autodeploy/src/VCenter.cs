/*
 * Connects to one vCenter server through an existing session and keeps a list of PXE-boot-enabled
 * hosts and Auto Deploy rules for it. The constructor opens the service from the server's URL and
 * session cookie, reads the service instance content, builds a private property collector and
 * obtains an RbdClient, and that client alone decides valid. Hosts and deploy rules are loaded on
 * first read and reloaded by refresh. startVCenterPropMonitor then runs a background loop that
 * waits for collector updates and adds, removes or refreshes hosts both in the list and in the
 * pvMainPXE view. hostListLock guards the host list across that loop, its thread-pool work items
 * and full loads, and loadingHosts keeps the monitor from adding hosts while a full load runs;
 * Disconnect stops the monitor, destroys the collector and releases the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvteTo.VIClient.Plugins2;
using System.IO;
using VirtualInfrastructure.Exceptions;
using System.Security.Principal;
using System.Threading;
using VpxClientCommon.Util;
using Vmomi;
using Vmomi.Core;
using Vmomi.Core.PropertyCollector;
using VirtualInfrastructure;
using VmomiSupport;
using EvteTo.net.RBDAutomation.Types;
using EvteTo.net.RBDAutomation.Utility;
using EvteTo.net.RBDAutomation;

namespace autodeploy
{
    public class VCenter
    {
        /// <summary>
        /// Background thread running vcenterUpdate; created by startVCenterPropMonitor and aborted
        /// and cleared by Disconnect.
        /// </summary>
        private Thread thCheckVC;
        public VmomiSupport.Service Service;
        public ManagedObjectReference serviceInstance;
        public ServiceInstanceContent serviceInstanceContent;
        /// <summary>
        /// Answer templates keyed by string, read from and written to the file at fileName; once
        /// loadAnswerTemplate returns, this is never null.
        /// </summary>
        public Dictionary<string, HostProfileAnswerTemplate> hostProfileAnswerTemplates; 
        /// <summary>
        /// True for the whole of getHostsData, including its failure paths, so the monitor does not
        /// queue its own add checks while a full load is filling the list.
        /// </summary>
        public bool loadingHosts { get; protected set; }
        private string hostName;
        /// <summary>
        /// Private collector made from the server's collector, so the monitor's WaitForUpdates and
        /// the Destroy in Disconnect act only on the filter created here.
        /// </summary>
        private PropertyCollector propertyCollector;
        /// <summary>
        /// Filter spec built by createPropertyCollector; it is shared by the collector's filter and
        /// by RetrieveContents in getHostsData, so both walk the same inventory.
        /// </summary>
        private FilterSpec pfspec;
        private List<DeployRule> _deployRules;
        /// <summary>
        /// Null until first loaded and again while refresh rebuilds it; every Add and every monitor
        /// scan goes through hostListLock.
        /// </summary>
        private List<pxeHostSystem> _hosts;
        private string _ID;
        /// <summary>
        /// Guards _hosts, because the monitor thread, its pool work items and the loading code can
        /// all touch the list at the same time.
        /// </summary>
        private object hostListLock = new object(); 
        /// <summary>
        /// The getter reads the client's flag, or false without a client. The setter writes only
        /// into an existing client, so assigning false when rbdClient is null changes nothing, and
        /// the getter still reads false.
        /// </summary>
        public bool valid
        {
            get
            {
                if (rbdClient == null)
                    return false;
                return rbdClient.valid;
            }
            protected set
            {
                if (rbdClient != null)
                    rbdClient.valid = value;
            }
        }
        public int index { get; protected set; }
        private cltmenu.pvMainPXE pvMain;
        private String fileName;

        /// <summary>
        /// The steps run in dependency order. The Service must exist before the ServiceInstance can
        /// be found by its key. Its content is then needed for the extension lookups, the update
        /// manager and the collector, and VIAutomation needs all of these before the client can be
        /// requested. Any failure outside the inner client request is logged and rethrown, so the
        /// caller gets no instance.
        /// </summary>
        public VCenter(int _index, VIApp VIApplication, ServerInfo srv, cltmenu.pvMainPXE _pvMain)
        {
            string guid = string.Empty; 
            try
            {
                index = _index;
                pvMain = _pvMain;
                // Keeps only the host part of the service URL, without scheme, port or path;
                // vSphereHAdepot builds on it.
                HostName = new System.Uri(srv.ServiceUrl).Host;
                serviceInstance = srv.ServiceInstance;
                Service = ServiceManager.GetService(new System.Uri(srv.ServiceUrl), srv.UserSession.SessionCookie);
                // Builds the key under which the service holds the ServiceInstance object, from
                // the reference's server UUID, type name and id.
                guid = VirtualInfrastructure.ManagedObject.ToGuid(serviceInstance.ServerUuid, serviceInstance.WsdlTypeName, serviceInstance.Id);
                serviceInstanceContent = (Service.ManagedObjects[guid] as ServiceInstance).RetrieveContent();
                Vmomi.Extension extGUI = serviceInstanceContent.ExtensionManager.FindExtension(Globals.ExtensionName);
                Vmomi.Extension extBE = serviceInstanceContent.ExtensionManager.FindExtension(Globals.RbdExtensionName);
                // The update manager is pointed at the server's own collector, while this class
                // builds a second, private collector on the next line.
                Service.UpdatesManager.PropertyCollector = serviceInstanceContent.PropertyCollector;
                Service.UpdatesManager.Enabled = true;
                propertyCollector = createPropertyCollector(out pfspec);
                EvteTo.net.RBDAutomation.VIAutomation VI = new EvteTo.net.RBDAutomation.VIAutomation(VIApplication, Service, serviceInstanceContent, srv, extGUI, extBE);
                try
                {
                    // If getting the client fails, rbdClient stays null and valid reads false. The
                    // constructor then returns normally without loading templates or setting
                    // fileName.
                    rbdClient = EvteTo.net.RBDAutomation.RbdClientManager.GetRbdClient(VI, Settings.cfgDir); 
                }
                 
                catch (Exception excep1)
                {
                    Globals.LogException(excep1);
                    valid = false;
                }
                // valid reflects only rbdClient; it is false whenever rbdClient is null.
                if (valid)
                {
                    // The configuration manager is read on a pool thread, so the constructor does
                    // not wait for it and does not see its exceptions.
                    ThreadPool.QueueUserWorkItem(delegate
                     {
                         this.rbdClient.configurationManager.getInfo();
                         Globals.log.InfoFormat("vCenter:{0} Get RBD Configuration Manager ", InstanceName); 
                     });
                    // fileName stays null when no config directory is set; loadAnswerTemplate then
                    // finds no file and starts with an empty dictionary.
                    if (Settings.cfgDir != null)
                        this.fileName = Path.Combine(Settings.cfgDir, "Answer-" + GUID);
                    loadAnswerTemplate();
                    Globals.log.InfoFormat("vCenter:{0} URL:{1} Loading Hosts",InstanceName , srv.ServiceUrl); 
                }
            }
            catch (Exception exc)
            {
                Globals.LogException(exc);
                valid = false;
                throw exc;
            }
        }
        /// <summary>
        /// Needs a completed constructor, because vcenterUpdate uses the collector made there. As a
        /// background thread the monitor does not keep the process alive, and Disconnect aborts it.
        /// </summary>
        public void startVCenterPropMonitor()
        {
            thCheckVC = new Thread(new ThreadStart(vcenterUpdate));
            thCheckVC.Name = "VCenterPropMonitor";
            thCheckVC.IsBackground = true;
            thCheckVC.Start();
            Globals.log.InfoFormat("vCenter {0} Monitor Properties started", InstanceName);
        }
        
        /// <summary>
        /// Reads the dictionary from disk only when the file exists and nothing is loaded yet. A
        /// read that throws or yields null falls through to a new empty dictionary. Because the
        /// condition also fails whenever a dictionary is already loaded, a second call replaces the
        /// loaded templates with an empty dictionary.
        /// </summary>
        public void loadAnswerTemplate()
        {
            if (File.Exists(fileName) && this.hostProfileAnswerTemplates == null )
            {
                try
                {
                    hostProfileAnswerTemplates = (Dictionary<string, HostProfileAnswerTemplate>)FileObject.FileToObject(fileName);
                    Globals.log.InfoFormat("vCenter:{0} Load Answer templates ", InstanceName);
                }
                catch { }
                // Returning here keeps the templates just read; any path that reaches the next
                // line replaces the field.
                if (this.hostProfileAnswerTemplates != null)
                    return; 
            }
            hostProfileAnswerTemplates = new Dictionary<string, HostProfileAnswerTemplate>(); 
        }
               
        /// <summary>
        /// Persists the whole dictionary to fileName through FileObject, the counterpart of the
        /// read in loadAnswerTemplate.
        /// </summary>
        public void saveAnswerTemplate()
        {
            FileObject.ObjectToFile(hostProfileAnswerTemplates, fileName);  
        }
        
        /// <summary>
        /// Builds a filter that starts at the root folder and walks folders, datacenter host
        /// folders and compute resources down to hosts, collecting only each HostSystem's name and
        /// runtime. The spec is also returned through pfspec, so getHostsData can retrieve the same
        /// set directly.
        /// </summary>
        private PropertyCollector createPropertyCollector(out FilterSpec pfspec)
        {
            String[] strProps = { "name", "runtime" };
            // create a Traversal Spec to find Hosts from DataCenter ~ Host Folder
            TraversalSpec dcHostFolderTSpec = TraversalSpec.NewInstance();
            dcHostFolderTSpec.Path = new PropertyPath(typeof(Datacenter), "hostFolder");
            dcHostFolderTSpec.Type = typeof(Datacenter);
            // This selection refers by name to folderTSpec, so the walk continues from a
            // datacenter's host folder through its nested folders.
            dcHostFolderTSpec.SelectSet = new PropertyCollector.SelectionSpecArray(new PropertyCollector.SelectionSpec[] { new PropertyCollector.SelectionSpec() });
            dcHostFolderTSpec.SelectSet[0].Name = "traverseChild";

            // create a Traversal Spec to find Hosts from Compute Resource
            TraversalSpec crHostTSpec = TraversalSpec.NewInstance();
            crHostTSpec.Path = new PropertyPath(typeof(ComputeResource), "host");
            crHostTSpec.Type = typeof(ComputeResource);

            // create a Traversal Spec to find Compute Resources from a folder
            TraversalSpec folderTSpec = TraversalSpec.NewInstance();
            folderTSpec.Type = typeof(Folder);
            folderTSpec.Name = "traverseChild";
            folderTSpec.Path = new PropertyPath(typeof(Folder), "childEntity");
            folderTSpec.SelectSet = new PropertyCollector.SelectionSpecArray(new PropertyCollector.SelectionSpec[]
			{
				new PropertyCollector.SelectionSpec(),dcHostFolderTSpec,crHostTSpec
			});
            // Points the first selection back at this spec, which makes the folder walk recursive
            // to any depth; the datacenter and compute resource specs are the other two branches.
            folderTSpec.SelectSet[0].Name = folderTSpec.Name;

            // create one Object Specification
            ObjectSpec objSpec = ObjectSpec.NewInstance();
            objSpec.Obj = this.serviceInstanceContent.RootFolder;
            objSpec.SelectSet = new PropertyCollector.SelectionSpecArray(new PropertyCollector.SelectionSpec[]
			{
				folderTSpec
			});

            // create a Property Specification
            PropertyCollector.PropertySpec propSpec = PropertyCollector.PropertySpec.NewInstance();
            propSpec.Type = typeof(HostSystem);
            // With All false, only the two paths appended below are collected.
            propSpec.All = new Nullable<bool>(false);
            propSpec.PathSet = new PropertyPathArray();
            propSpec.PathSet.Append(new PropertyPath(typeof(HostSystem), strProps[0]));
            propSpec.PathSet.Append(new PropertyPath(typeof(HostSystem), strProps[1]));

            // Create PropertySpecs
            pfspec = new FilterSpec();
            pfspec.PropSet = new PropertyCollector.PropertySpecArray(new PropertyCollector.PropertySpec[] { propSpec });
            pfspec.ObjectSet = new PropertyCollector.ObjectSpecArray(new PropertyCollector.ObjectSpec[] { objSpec });

            PropertyCollector propertyCollector = serviceInstanceContent.PropertyCollector.CreatePropertyCollector();
            // The second argument, false, asks the server to report whole property values in
            // updates rather than partial changes.
            propertyCollector.CreateFilter(pfspec, false);

            return propertyCollector;
        }

        /// <summary>
        /// Each WaitForUpdates call blocks until something changes after lastVersion. The empty
        /// starting version asks for the full current state, so the first reply reports every host
        /// as entering. Exceptions inside the loop are logged, and the loop goes on with the same
        /// version. A ThreadAbortException from Disconnect is logged too, but the runtime rethrows
        /// it at the end of its catch, which ends the thread.
        /// </summary>
        private void vcenterUpdate()
        {
            Thread.Sleep(10000);
            string lastVersion = "";
            while (true)
            {
                try
                {
                    UpdateSet updateSet = propertyCollector.WaitForUpdates(lastVersion);
                    // Keeping the version means the next wait reports only what changed after this
                    // update set.
                    lastVersion = updateSet.Version;
                    Globals.log.InfoFormat("monitorProperties Update received: {0}", lastVersion);
                    FilterUpdateArray fArray = updateSet.FilterSet;

                    for (int iFilterSet = 0; iFilterSet < fArray.Count; iFilterSet++)
                    {
                        Globals.log.DebugFormat("Filter val: {0}:{1}", fArray[iFilterSet].Filter.GetType(), "");

                        ObjectUpdateArray ouArray = fArray[iFilterSet].ObjectSet;

                        for (int iObjUpdateSet = 0; iObjUpdateSet < ouArray.Count; iObjUpdateSet++)
                        {
                            if (ouArray[iObjUpdateSet].Obj is HostSystem)
                            {
                                switch (ouArray[iObjUpdateSet].Kind_)
                                {
                                    case ObjectUpdate.Kind.enter:
                                        // Only the first change of an entering object is examined.
                                        // Only an assign of the name property, made while no full
                                        // load is running, starts a check.
                                        switch (ouArray[iObjUpdateSet].ChangeSet[0].Op_)
                                        {
                                            case Change.Op.add:
                                                break;
                                            case Change.Op.remove:
                                                break;
                                            case Change.Op.indirectRemove:
                                                break;
                                            case Change.Op.assign:
                                                try
                                                {
                                                    if (!this.loadingHosts && ouArray[iObjUpdateSet].ChangeSet[0].Name.Value == "name")
                                                    {
                                                        // The check runs on a pool thread, with the update
                                                        // passed as state, because it may wait a long time
                                                        // for the host's configuration.
                                                        ThreadPool.QueueUserWorkItem(delegate(object state)
                                                        {
                                                            HostSystem host = (HostSystem)((Vmomi.Core.PropertyCollector.ObjectUpdate)state).Obj;
                                                            pxeHostSystem h = null;
                                                            lock (hostListLock)
                                                            {
                                                                // Reading this.hosts runs getHostsData when _hosts
                                                                // is null, and here that happens while
                                                                // hostListLock is held.
                                                                foreach (pxeHostSystem hs in this.hosts)
                                                                    if (hs.WsdlTypeName == host.WsdlTypeName && hs.Suid == host.Suid)
                                                                    {
                                                                        h = hs;
                                                                        break;
                                                                    }
                                                            }
                                                            // A host already in the list is left alone, so the
                                                            // first update set, which reports every existing
                                                            // host as entering, adds only hosts not yet loaded.
                                                            if (h == null)
                                                            {
                                                                try
                                                                {
                                                                    var hostConfigInfo = host.GetConfig();

                                                                    // A host that has just entered may not report a
                                                                    // configuration yet; this polls every 3 seconds
                                                                    // until it does, with no limit on attempts.
                                                                    while (hostConfigInfo == null)
                                                                    {
                                                                        Thread.Sleep(3000);
                                                                        hostConfigInfo = host.GetConfig();
                                                                    }
                                                                    foreach (Vmomi.Option.OptionValue optValue in hostConfigInfo.Option)
                                                                    {
                                                                        // The host is added only when the option is 1, as in
                                                                        // AddChildHosts(HostSystemArray).
                                                                        if (optValue.Key == "UserVars.PXEBootEnabled")
                                                                        {
                                                                            if (Convert.ToInt16(optValue.Value) == 1)
                                                                            {
                                                                                pxeHostSystem newHost = new pxeHostSystem(host, rbdClient);
                                                                                lock (hostListLock)
                                                                                {
                                                                                    _hosts.Add(newHost);
                                                                                }
                                                                                Globals.log.InfoFormat("vCenter {0} :  Host {1} added by property collector", InstanceName, newHost.GetName());
                                                                                // The view is told about the new host only after the
                                                                                // lock is released.
                                                                                pvMain.addHost(newHost);
                                                                            }
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                                catch (Exception exc1)
                                                                {
                                                                    Globals.LogException(exc1);
                                                                }
                                                            }
                                                        }, ouArray[iObjUpdateSet]);

                                                    }
                                                }
                                                catch (Exception exc)
                                                {
                                                    Globals.LogException(exc);
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                    case ObjectUpdate.Kind.leave:
                                        {
                                            // Removes the first list entry with the same type name
                                            // and Suid, and tells the view to remove it as well.
                                            HostSystem host = ouArray[iObjUpdateSet].Obj as HostSystem;
                                            // Removing from the list inside foreach is only
                                            // allowed because the loop breaks right after Remove.
                                            // Another iteration would throw on the modified list.
                                            // The lock keeps pool threads adding entering hosts out.
                                            lock (hostListLock)
                                            {
                                                foreach (pxeHostSystem delHost in hosts)
                                                {
                                                    if (delHost.WsdlTypeName == host.WsdlTypeName && delHost.Suid == host.Suid)
                                                    {
                                                        Globals.log.InfoFormat("vCenter {0} : Host {1} removed by property collector", InstanceName, delHost.Suid);
                                                        hosts.Remove(delHost);
                                                        this.pvMain.removeHost(delHost);
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    // A change to the name or runtime of a listed host only asks
                                    // the view to refresh that host; the list itself is unchanged.
                                    case ObjectUpdate.Kind.modify:
                                        lock (hostListLock)
                                        {
                                            foreach (pxeHostSystem h in hosts)
                                            {
                                                if (h.WsdlTypeName == ouArray[iObjUpdateSet].Obj.WsdlTypeName && h.Suid == ouArray[iObjUpdateSet].Obj.Suid)
                                                {
                                                    this.pvMain.refreshHost(h);
                                                    break;
                                                }
                                            }
                                        }
                                        break;
                                };
                            }
                        }
                    }
                }
                catch (ThreadAbortException exep1)
                {
                    Globals.LogDebugException(exep1);
                    Globals.log.InfoFormat("vCenter {0} Monitor Property aborted", InstanceName);
                }
                catch (RequestTimedOut rexp)
                {
                    // A timed-out wait is retried on the next pass with the same lastVersion.
                    Globals.LogDebugException(rexp);
                }
                catch (Vmomi.Fault.RequestCanceled)
                {
                }
                catch (Exception exception)
                {
                    // Any other failure is logged, and the loop waits again, so a broken
                    // connection makes the loop retry without pause.
                    Globals.LogException(exception);
                }
            }
        }
        /// <summary>
        /// Set by the constructor and null when the client could not be obtained, which makes valid
        /// false and InstanceName null.
        /// </summary>
        public RbdClient rbdClient { get; set; }

        public string InstanceName
        {
            get
            {
                // Null when the Auto Deploy client could not be obtained.
                return rbdClient == null ? null : rbdClient.InstanceName;
            }
        }
        public string GUID
        {
            get
            {
                // The server UUID of the service instance; it also names the answer template file.
                return serviceInstance.ServerUuid;
            }
        }
        public string HostName
        {
            get { return hostName; }
            set { hostName = value; }
        }
        public string vSphereHAdepot
        {
            get
            {
                // Built from the host part of the service URL, over http, under the path
                // vSphere-HA-depot.
                return string.Format("http://{0}/vSphere-HA-depot", hostName);
            }
        }

        public string ID
        {
	        get{return _ID;}
	        set{_ID = value;}
        }

        /// <summary>
        /// Returns the server's host profiles as a list, or null after logging if the call fails.
        /// </summary>
        public List<Vmomi.Profile.Profile> getHostProfilesList()
        {
            try
            {
                Vmomi.Profile.ProfileArray pArray = serviceInstanceContent.HostProfileManager.GetProfile();
                return new List<Vmomi.Profile.Profile>(pArray.ToArray());
            }
            catch (Exception exp)
            {
                Globals.LogException(exp);
                return null;
            }
        }
        /// <summary>
        /// Keys profiles by Guid. A duplicate Guid makes Add throw, which, like any other failure,
        /// is logged and turns the result into null.
        /// </summary>
        public Dictionary<String, Vmomi.Profile.Profile> getHostProfiles()
        {
            try
            {
                Dictionary<String, Vmomi.Profile.Profile> hostProfilesDictionary = new Dictionary<String, Vmomi.Profile.Profile>();
                Vmomi.Profile.ProfileArray profArray = serviceInstanceContent.HostProfileManager.GetProfile();

                foreach (Vmomi.Profile.Profile prof in profArray)
                {
                    hostProfilesDictionary.Add(prof.Guid, prof);
                }
                return hostProfilesDictionary;
            }
            catch (Exception exp)
            {
                Globals.LogException(exp);
                return null;
            }
        }

        /// <summary>
        /// Takes every rule the client reports and marks active those whose Uid appears in the live
        /// rule set. For example, with rules A, B and C and a live set holding A and C, A and C
        /// come back active, while B keeps whatever active value the client gave it. Only the live
        /// rule set is ever placed in allRuleSet.
        /// </summary>
        protected List<DeployRule> getDeployRules()
        {
            // create list with all rules
            List<DeployRule> deployRuleList = new List<DeployRule>();
            // add all existing rule set to this list 
            List<DeployRuleSet> allRuleSet = new List<DeployRuleSet>();
            allRuleSet.Add(rbdClient.GetLiveRuleSet());
            // add all available rules to this list
            deployRuleList.AddRange(rbdClient.GetDeployRule(null));
            // mark all active rues
            for (int ruleSetIdx = 0; ruleSetIdx < allRuleSet.Count; ruleSetIdx++)
                for (int rulesIdx = 0; rulesIdx < allRuleSet[ruleSetIdx].RuleList.Length; rulesIdx++)
                    for (int ruleListIdx = 0; ruleListIdx < deployRuleList.Count; ruleListIdx++)
                        if (deployRuleList[ruleListIdx].Uid == allRuleSet[ruleSetIdx].RuleList[rulesIdx].Uid)
                            deployRuleList[ruleListIdx].active = true;
            return deployRuleList;
        }
        /// <summary>
        /// If getDeployRules throws, the field stays null, so the next read of deployRules tries
        /// again.
        /// </summary>
        public void refreshDeployRules()
        {
            _deployRules = null;
            _deployRules = getDeployRules();
        }
        /// <summary>
        /// Clears the host list so getHostsData builds it again from scratch, then reloads the
        /// rules. Host loading errors are shown and logged inside getHostsData, while rule loading
        /// errors reach the caller.
        /// </summary>
        public void refresh()
        {
            _hosts = null;
            getHostsData();
            refreshDeployRules();
        }
        /// <summary>
        /// Drops the connection objects; after this, getHostsData does nothing because
        /// serviceInstanceContent is null.
        /// </summary>
        public void clearVMOMIData()
        {
            this.serviceInstance = null;
            this.Service = null;
            this.serviceInstanceContent = null;
        }
        /// <summary>
        /// Each step has its own try, so one failure does not skip the later ones. The monitor
        /// thread is aborted before its collector is destroyed, and the client is released last,
        /// after InstanceName has been logged while it is still available.
        /// </summary>
        public void Disconnect()
        {
            Globals.log.InfoFormat("Dispose VCenter {0}", InstanceName);
            try
            {
                this.thCheckVC.Abort();
                this.thCheckVC = null;
            }
            catch { }
            try
            {
                this.propertyCollector.Destroy();
            }
            catch
            {
            }
            try
            {
                Globals.log.InfoFormat("VCenter {0} disconnected", InstanceName);
                EvteTo.net.RBDAutomation.RbdClientManager.DisposeRbdClient(rbdClient);
            }
            catch (Exception exp)
            {
                Globals.LogException(exp);
            }
        }

        /// <summary>
        /// Loaded on first read and kept until refreshDeployRules. A failure reaches the caller and
        /// leaves the field null, so the next read tries again.
        /// </summary>
        public List<DeployRule> deployRules
        {
            get
            {
                if (_deployRules == null)
                    _deployRules = getDeployRules();
                return _deployRules;
            }
        }
        /// <summary>
        /// The hosts are loaded lazily. This can still return null when serviceInstanceContent or
        /// rbdClient is null.
        /// </summary>
        public List<pxeHostSystem> hosts
        {
            get
            {
                if (_hosts == null)
                    getHostsData();
                return _hosts;
            }
        }
        /// <summary>
        /// Returns what the host's firmware system gives for a configuration backup, or an empty
        /// string when the host has no firmware system.
        /// </summary>
        public string DownloadFirmware(Vmomi.Host.ConfigManager ConfManager)
        {
            Vmomi.Host.FirmwareSystem fmwSystem = ConfManager.FirmwareSystem;
            if (fmwSystem != null)
            {
                return ConfManager.FirmwareSystem.BackupConfiguration();
            }
            return string.Empty;
        }
        public bool GetFolder()
        {
            bool retval = false;
                try
                {
                    retval = true;
                }
                catch (System.Net.WebException webex)
                {
                    Dialogs.ShowException(webex, "Error");
                    Globals.LogException(webex);
                    retval = false;
                }
                catch (Exception exp)
                {
                    Globals.LogException(exp);
                    Dialogs.ShowException(exp, "Error");
                    retval = false;
                }
                return retval;
        }
        
        /// <summary>
        /// Replaces _hosts with a new list only when both the service content and the client exist;
        /// otherwise _hosts keeps its old value, which may be null. The cast relies on the property
        /// spec naming only HostSystem. Each host is wrapped in a one-element array for
        /// AddChildHosts. An exception from any host ends the loop, keeping the hosts added so far,
        /// and is shown in a dialog and logged.
        /// </summary>
        public void getHostsData()
        {
            try
            {
                loadingHosts = true;
                if (this.serviceInstanceContent != null && rbdClient != null)
                {
                    _hosts = new List<pxeHostSystem>();
                    ObjectContentArray ocArray = propertyCollector.RetrieveContents(new PropertyCollector.FilterSpec[] { pfspec });
                    foreach (ObjectContent objC in ocArray)
                    {
                        HostSystem host = (HostSystem)objC.Obj;
                        AddChildHosts(new Vmomi.HostSystemArray(new HostSystem[] { host }), rbdClient);
                    }
                }
            }
            catch (System.Net.WebException webex)
            {
                Dialogs.ShowException(webex, "Error");
                Globals.LogException(webex);
            }
            catch (Exception exp)
            {
                Dialogs.ShowException(exp, "Error");
                Globals.LogException(exp);
            }
            finally
            {
                // Reports 0 when no list exists.
                Globals.log.InfoFormat("vCenter:{0} Loaded {1} hosts", InstanceName, _hosts != null ? _hosts.Count : 0);  
                loadingHosts = false;
            }
        }
        /// <summary>
        /// For each host, the first option keyed UserVars.PXEBootEnabled decides the outcome: value
        /// 1 adds the host, any other value skips it, and a host without that option is skipped. A
        /// non-numeric value makes Convert.ToInt16 throw, and the exception reaches the caller.
        /// </summary>
        void AddChildHosts(Vmomi.HostSystemArray hsArray, RbdClient _rbdClient)
        {
            for (int i = 0; i < hsArray.Count; i++)
            {
                var hostConfigInfo = hsArray[i].GetConfig();
                Vmomi.Option.OptionValueArray options = hostConfigInfo.Option;
                foreach (Vmomi.Option.OptionValue optValue in options)
                {
                    if (optValue.Key == "UserVars.PXEBootEnabled")
                    {
                        if (Convert.ToInt16(optValue.Value) == 1)
                        {
                            pxeHostSystem newHost = new pxeHostSystem(hsArray[i], _rbdClient);
                            lock (hostListLock)
                            {
                                _hosts.Add(newHost);
                            }
                            Globals.log.InfoFormat("vCenter:{0} found host {1}",InstanceName,newHost.GetName());
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Walks an entity tree depth first: clusters and compute resources through their hosts,
        /// folders through their children, and datacenters through the children of their host
        /// folder. Unlike the other overload, a host is added whenever it has the
        /// UserVars.PXEBootEnabled option, whatever its value. Entities of any other type are
        /// skipped.
        /// </summary>
        void AddChildHosts(Vmomi.ManagedEntityArray meArray, EvteTo.net.RBDAutomation.RbdClient _rbdClient)
        {
            foreach (Vmomi.ManagedEntity me in meArray)
            {
                if (me is Vmomi.HostSystem)
                {
                    Vmomi.Option.OptionValueArray options = (me as Vmomi.HostSystem).GetConfig().Option;
                    foreach (Vmomi.Option.OptionValue optValue in options)
                    {
                        if (optValue.Key == "UserVars.PXEBootEnabled")
                        {
                            pxeHostSystem newHost = new pxeHostSystem(me as Vmomi.HostSystem, _rbdClient);
                            lock (hostListLock)
                            {
                                _hosts.Add(newHost);
                            }
                            Globals.log.InfoFormat("vCenter:{0} found host {1}", InstanceName, newHost.GetName());
                            break;
                        }
                    }
                }

                else if (me is Vmomi.ClusterComputeResource)
                {
                    AddChildHosts((me as Vmomi.ClusterComputeResource).GetHost(), _rbdClient);
                }
                else if (me is Vmomi.ComputeResource)
                {
                    AddChildHosts((me as Vmomi.ComputeResource).GetHost(), _rbdClient);
                }
                else if (me is Vmomi.Folder)
                {
                    AddChildHosts((me as Vmomi.Folder).GetChildEntity(), _rbdClient);
                }
                else if (me is Vmomi.Datacenter)
                {
                    AddChildHosts((me as Vmomi.Datacenter).GetHostFolder().GetChildEntity(), _rbdClient);
                }
            }
        }
    }
}
