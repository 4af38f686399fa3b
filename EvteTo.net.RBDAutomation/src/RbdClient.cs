using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvteTo.VIClient.Plugins2;
using EvteTo.net.RBDAutomation.Interop;
using EvteTo.net.RBDAutomation.Types;
using EvteTo.net.RBDAutomation.Utility;

namespace EvteTo.net.RBDAutomation
{
   /// <summary>
   /// The Auto Deploy client of one management server session: its managers, the deploy rules and
   /// rule sets, and each host's rules, image profile and compliance. It is connected by
   /// RbdClientManager right after it is built.
   /// </summary>
   public class RbdClient
   {
      private readonly string testResultFile;

      /// <summary>
      /// path is the folder the saved test results are kept in; null keeps them in memory only.
      /// </summary>
      public RbdClient(VIAutomation vimClient, string path)
      {
         VimClient = vimClient;
         valid = true;
         RbdConnectivityService = new RbdConnectivityService(this);
         PxeProfileManager = new PxeProfileManager(this);
         WaiterManager = new WaiterManager(this);
         configurationManager = new ConfigurationManager(this);
         savedTestResult = new Dictionary<string, TestResult>();
         if (path != null)
         {
            testResultFile = Path.Combine(path, "TestResult-" + vCenterGuid);
            try
            {
               savedTestResult = (Dictionary<string, TestResult>)FileObject.FileToObject(testResultFile);
            }
            catch { }
         }
      }

      public static event UploadMessageEventHandler UploadMessage;

      public VIAutomation VimClient { get; private set; }
      public string ConnectionId { get { return VimClient.ConnectionId; } }
      public string vCenterGuid { get { return VimClient.vCenterGuid; } }
      public bool valid { get; set; }
      public RbdConnectivityService RbdConnectivityService { get; private set; }
      public PxeProfileManager PxeProfileManager { get; private set; }
      public WaiterManager WaiterManager { get; private set; }
      public ConfigurationManager configurationManager { get; private set; }

      /// <summary>
      /// The last compliance test result of each host, by host Id.
      /// </summary>
      public Dictionary<string, TestResult> savedTestResult { get; private set; }

      /// <summary>
      /// The management server's name: the host part of its service URL.
      /// </summary>
      public string InstanceName
      {
         get
         {
            foreach (ServerInfo srv in VimClient.ConnectivityService.ServerList)
               if (srv.ServiceInstance.ServerUuid == vCenterGuid)
                  return new Uri(srv.ServiceUrl).Host;
            return null;
         }
      }

      private RbdApi.RbdService Service { get { return RbdConnectivityService.WebService; } }
      private RbdApi.ManagedObjectReference RuleManager { get { return RbdConnectivityService.ServiceContent.ruleManager; } }

      public void saveTestResult(pxeHostSystem host)
      {
         lock (savedTestResult)
         {
            savedTestResult[host.Id] = host.testResult;
            if (testResultFile != null)
               FileObject.ObjectToFile(savedTestResult, testResultFile);
         }
      }

      /// <summary>
      /// Hands a progress or error message to the UploadMessage listeners, if any.
      /// </summary>
      public static void uploadMessage(string message)
      {
         UploadMessageEventHandler handler = UploadMessage;
         if (handler != null)
            handler(message);
      }

      public Vmomi.TaskInfo createTaskInfo(VIAutomation vimClient, string taskTypeId)
      {
         return createTaskInfo(vimClient, vimClient.serviceInstanceContent.RootFolder, taskTypeId);
      }

      /// <summary>
      /// A queued task of the given type on the entity.
      /// </summary>
      public Vmomi.TaskInfo createTaskInfo(VIAutomation vimClient, Vmomi.ManagedEntity entity, string taskTypeId)
      {
         return vimClient.service.CreateTask(entity, taskTypeId);
      }

      public void setTaskError(Vmomi.TaskInfo taskInfo, string message)
      {
         taskInfo.Task.SetState(Vmomi.TaskInfo.State.error, null, new Vmomi.LocalizedMethodFault { LocalizedMessage = message });
      }

      public DeployRuleSet GetLiveRuleSet()
      {
         return new DeployRuleSet(this, Service.RetrieveActiveRuleSet(RuleManager));
      }

      /// <summary>
      /// The rules whose name matches any of the wildcard names; all rules when names is null.
      /// </summary>
      public List<DeployRule> GetDeployRule(string[] names)
      {
         List<WildcardPattern> matcherList = CommonUtil.CreateMatcher(names);
         List<DeployRule> ret = new List<DeployRule>();
         foreach (RbdApi.ManagedObjectReference moRef in Service.RetrieveRuleList(RuleManager))
         {
            DeployRule rule = new DeployRule(this, moRef);
            if (names == null || CommonUtil.MatchAny(matcherList, rule.Name))
               ret.Add(rule);
         }
         return ret;
      }

      /// <summary>
      /// The active rules that match the host, in rule set order.
      /// </summary>
      public List<DeployRule> GetVMHostMatchingRules(Vmomi.HostSystem host)
      {
         return Service.RetrieveHostMatchingRules(RbdHelper.ConvertToRbdMoRef(this, host)).Select(moRef => new DeployRule(this, moRef)).ToList();
      }

      /// <summary>
      /// The image profile the host is associated with; null when it has none.
      /// </summary>
      public RemoteImageProfile GetVMHostImageProfile(Vmomi.HostSystem host)
      {
         foreach (RbdApi.ManagedObjectReference item in Service.RetrieveHostAssociation(RbdHelper.ConvertToRbdMoRef(this, host)))
            if (item.type == "PxeProfile")
               return RbdHelper.ConvertToVIObject(this, item) as RemoteImageProfile;
         return null;
      }

      public TestResult TestDeployRuleSetCompliance(Vmomi.HostSystem host)
      {
         TestResult result = new TestResult(this, host);
         result.ItemList = Service.TestHostCompliance(result.host);
         return result;
      }

      /// <summary>
      /// Associates the host with the expected item of each non-compliant item of the result.
      /// </summary>
      public void RepairDeployRuleSetCompliance(TestResult result)
      {
         try
         {
            Service.UpdateHostAssociation(result.host, result.ItemList.Cast<RbdApi.HostComplianceItem>().Select(item => item.expectedItem).ToArray());
         }
         catch (Exception ex)
         {
            throw new DeployAutomationError(ex);
         }
      }

      /// <summary>
      /// Uploads the profile's missing packages, finds or creates its PXE profile and associates
      /// the host with it.
      /// </summary>
      public void ApplyESXImageProfile(Vmomi.HostSystem host, RemoteImageProfile profile)
      {
         Service.UpdateHostAssociation(RbdHelper.ConvertToRbdMoRef(this, host), new RbdApi.ManagedObjectReference[] { RbdHelper.ConvertToRbdMoRef(this, profile) });
      }

      /// <summary>
      /// patterns null: the rule matches all hosts. items: image profiles, host profiles and
      /// inventory locations; null entries are skipped.
      /// </summary>
      public DeployRule CreateDeployRule(string name, ICollection<RbdApi.RulePattern> patterns, object[] items)
      {
         return new DeployRule(this, Service.CreateRule(RuleManager, new RbdApi.RuleRuleMetadata { name = name }, ToSpec(patterns, items)));
      }

      public DeployRule UpdateDeployRule(DeployRule rule, ICollection<RbdApi.RulePattern> patterns, object[] items)
      {
         Service.UpdateRule(rule.moref, ToSpec(patterns, items));
         rule.Invalidate();
         return rule;
      }

      /// <summary>
      /// Adds the rule at the end of the active rule set; an active rule keeps its place.
      /// </summary>
      public void ActivateDeployRule(DeployRule rule)
      {
         SetActive(rule, true);
      }

      public void DeactivateDeployRule(DeployRule rule)
      {
         SetActive(rule, false);
      }

      private void SetActive(DeployRule rule, bool active)
      {
         List<RbdApi.ManagedObjectReference> ruleList = new List<RbdApi.ManagedObjectReference>();
         foreach (DeployRule liveRule in GetLiveRuleSet().RuleList)
            if (active || !liveRule.Equals(rule))
               ruleList.Add(liveRule.moref);
         if (active && !ruleList.Any(moRef => moRef.Value == rule.moref.Value))
            ruleList.Add(rule.moref);
         RbdApi.ManagedObjectReference working = Service.RetrieveWorkingRuleSet(RuleManager);
         Service.UpdateRuleSet(working, ruleList.ToArray());
         Service.ActivateRuleSet(working);
         rule.active = active;
      }

      private RbdApi.RuleRuleSpec ToSpec(ICollection<RbdApi.RulePattern> patterns, object[] items)
      {
         List<RbdApi.ManagedObjectReference> itemList = new List<RbdApi.ManagedObjectReference>();
         foreach (object item in items ?? new object[0])
            if (item is VirtualInfrastructure.ManagedObject)
               itemList.Add(RbdHelper.ConvertToRbdMoRef(this, (VirtualInfrastructure.ManagedObject)item));
            else if (item != null)
               itemList.Add(RbdHelper.ConvertToRbdMoRef(this, (VIObjectCore)item));
         return new RbdApi.RuleRuleSpec { patternList = patterns == null ? null : patterns.ToArray(), itemList = itemList.ToArray() };
      }
   }
}
