// Stand-in for the Auto Deploy server's service: its proxy types, and the calls, answered by the in-process RbdServer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Protocols;

namespace RbdApi
{
   [Serializable]
   public class ManagedObjectReference
   {
      public string type;
      public string Value;
   }

   [Serializable]
   public class RulePattern
   {
      public string attribute;
      public string pattern;
      public string type;
   }

   [Serializable]
   public class RuleRuleSpec
   {
      public ManagedObjectReference[] itemList;
      public RulePattern[] patternList;
   }

   [Serializable]
   public class RuleRuleMetadata
   {
      public string name;
   }

   [Serializable]
   public class RuleSetRuleSetSpec
   {
      public string name;
      public ManagedObjectReference parent;
      public ManagedObjectReference[] ruleList;
   }

   [Serializable]
   public class PxeProfilePxeProfileMetadata
   {
      public string name;
   }

   [Serializable]
   public class PxeProfilePxeProfileConfig
   {
      public string[] packages;
      public string userdata;
   }

   /// <summary>
   /// One package of a PXE profile that is not in the cache.
   /// </summary>
   [Serializable]
   public class PxeProfilePxeProfileProblem
   {
   }

   [Serializable]
   public class ServiceContent
   {
      public ManagedObjectReference pxeManager;
      public ManagedObjectReference ruleManager;
      public ManagedObjectReference waiter;
   }

   /// <summary>
   /// An item (image, host profile or location) where what the host has differs from what the
   /// active rules expect. currentItem is null when the host has none of that kind.
   /// </summary>
   [Serializable]
   public class HostComplianceItem
   {
      public ManagedObjectReference currentItem;
      public ManagedObjectReference expectedItem;
   }

   /// <summary>
   /// The service of the RbdServer registered for Url. Hosts are referred to as
   /// {type="HostSystem", Value=host id} of the management server.
   /// </summary>
   [System.Web.Services.WebServiceBinding(Name = "RbdBinding", Namespace = "urn:rbd")]
   public class RbdService : SoapHttpClientProtocol
   {
      private RbdServer Server { get { return RbdServer.Find(Url); } }

      public ServiceContent RetrieveServiceContent(ManagedObjectReference _this)
      {
         Server.Check(_this, "RbdServiceInstance");
         return new ServiceContent
         {
            pxeManager = RbdServer.Mo("PxeProfileManager", "pxe"),
            ruleManager = RbdServer.Mo("RuleManager", "rules"),
            waiter = RbdServer.Mo("Waiter", "waiter")
         };
      }

      #region Rules and rule sets
      public ManagedObjectReference[] RetrieveRuleList(ManagedObjectReference _this)
      {
         RbdServer s = Server;
         lock (s)
            return s.Check(_this, "RuleManager").rules.Keys.Select(v => RbdServer.Mo("Rule", v)).ToArray();
      }

      public ManagedObjectReference CreateRule(ManagedObjectReference _this, RuleRuleMetadata metadata, RuleRuleSpec spec)
      {
         RbdServer s = Server;
         lock (s)
         {
            s.Check(_this, "RuleManager");
            if (string.IsNullOrEmpty(metadata.name) || s.rules.Keys.Any(v => s.names[v] == metadata.name))
               throw RbdServer.Fault("A rule needs a new name: " + metadata.name);
            string value = s.NewValue("rule");
            s.names[value] = metadata.name;
            s.rules[value] = s.CheckSpec(spec);
            return RbdServer.Mo("Rule", value);
         }
      }

      public void UpdateRule(ManagedObjectReference _this, RuleRuleSpec spec)
      {
         RbdServer s = Server;
         lock (s)
         {
            s.Get(s.rules, _this, "Rule");
            s.rules[_this.Value] = s.CheckSpec(spec);
         }
      }

      public RuleRuleSpec RetrieveRuleSpec(ManagedObjectReference _this)
      {
         RbdServer s = Server;
         lock (s)
            return s.Get(s.rules, _this, "Rule");
      }

      public RuleRuleMetadata RetrieveRuleMetadata(ManagedObjectReference _this)
      {
         RbdServer s = Server;
         lock (s)
         {
            s.Get(s.rules, _this, "Rule");
            return new RuleRuleMetadata { name = s.names[_this.Value] };
         }
      }

      /// <summary>
      /// Every rule may be edited; it can be activated once it names at least one item.
      /// </summary>
      public void RetrieveRuleEditable(ManagedObjectReference _this, out bool editable, out bool canActivate)
      {
         RuleRuleSpec spec = RetrieveRuleSpec(_this);
         editable = true;
         canActivate = spec.itemList != null && spec.itemList.Length > 0;
      }

      public ManagedObjectReference RetrieveActiveRuleSet(ManagedObjectReference _this)
      {
         Server.Check(_this, "RuleManager");
         return RbdServer.Mo("RuleSet", "active");
      }

      public ManagedObjectReference RetrieveWorkingRuleSet(ManagedObjectReference _this)
      {
         Server.Check(_this, "RuleManager");
         return RbdServer.Mo("RuleSet", "working");
      }

      /// <summary>
      /// The working rule set is edited from the active one, which is its parent.
      /// </summary>
      public RuleSetRuleSetSpec RetrieveRuleSetSpec(ManagedObjectReference _this)
      {
         RbdServer s = Server;
         lock (s)
            return new RuleSetRuleSetSpec
            {
               name = _this.Value,
               parent = _this.Value == "working" ? RbdServer.Mo("RuleSet", "active") : null,
               ruleList = s.Get(s.ruleSets, _this, "RuleSet").ToArray()
            };
      }

      public void UpdateRuleSet(ManagedObjectReference _this, ManagedObjectReference[] ruleList)
      {
         RbdServer s = Server;
         lock (s)
         {
            s.Get(s.ruleSets, _this, "RuleSet");
            foreach (ManagedObjectReference rule in ruleList)
               s.Get(s.rules, rule, "Rule");
            s.ruleSets[_this.Value] = new List<ManagedObjectReference>(ruleList);
         }
      }

      /// <summary>
      /// The rules of the given set become the active ones, in their order.
      /// </summary>
      public void ActivateRuleSet(ManagedObjectReference _this)
      {
         RbdServer s = Server;
         lock (s)
            s.ruleSets["active"] = new List<ManagedObjectReference>(s.Get(s.ruleSets, _this, "RuleSet"));
      }
      #endregion

      #region Hosts
      /// <summary>
      /// The active rules that match the host, in rule set order.
      /// </summary>
      public ManagedObjectReference[] RetrieveHostMatchingRules(ManagedObjectReference _this)
      {
         RbdServer s = Server;
         lock (s)
            return s.Matching(_this).ToArray();
      }

      /// <summary>
      /// What the host is associated with: at most one image (PxeProfile), host profile and
      /// location (folder, cluster or datacenter).
      /// </summary>
      public ManagedObjectReference[] RetrieveHostAssociation(ManagedObjectReference _this)
      {
         RbdServer s = Server;
         lock (s)
            return s.Association(_this).Values.ToArray();
      }

      /// <summary>
      /// Each item replaces the host's association of its kind.
      /// </summary>
      public void UpdateHostAssociation(ManagedObjectReference _this, ManagedObjectReference[] items)
      {
         RbdServer s = Server;
         lock (s)
         {
            Dictionary<string, ManagedObjectReference> association = s.Association(_this);
            foreach (ManagedObjectReference item in s.CheckSpec(new RuleRuleSpec { itemList = items }).itemList)
               association[RbdServer.Kind(item)] = item;
         }
      }

      /// <summary>
      /// For each kind of item, the first matching active rule naming one sets what the host
      /// should have; every kind where the host has something else is listed.
      /// </summary>
      public HostComplianceItem[] TestHostCompliance(ManagedObjectReference _this)
      {
         RbdServer s = Server;
         lock (s)
         {
            Dictionary<string, ManagedObjectReference> association = s.Association(_this);
            List<HostComplianceItem> ret = new List<HostComplianceItem>();
            foreach (ManagedObjectReference expected in s.Expected(_this))
            {
               ManagedObjectReference current;
               association.TryGetValue(RbdServer.Kind(expected), out current);
               if (current == null || current.type != expected.type || current.Value != expected.Value)
                  ret.Add(new HostComplianceItem { currentItem = current, expectedItem = expected });
            }
            return ret.ToArray();
         }
      }
      #endregion

      #region PXE profiles and cache
      public ManagedObjectReference[] RetrievePxeProfileList(ManagedObjectReference _this)
      {
         RbdServer s = Server;
         lock (s)
            return s.Check(_this, "PxeProfileManager").pxeProfiles.Keys.Select(v => RbdServer.Mo("PxeProfile", v)).ToArray();
      }

      /// <summary>
      /// Null when no profile has that name.
      /// </summary>
      public ManagedObjectReference FindPxeProfile(ManagedObjectReference _this, string name)
      {
         RbdServer s = Server;
         lock (s)
         {
            string value = s.Check(_this, "PxeProfileManager").pxeProfiles.Keys.FirstOrDefault(v => s.names[v] == name);
            return value == null ? null : RbdServer.Mo("PxeProfile", value);
         }
      }

      public ManagedObjectReference CreatePxeProfile(ManagedObjectReference _this, PxeProfilePxeProfileMetadata metadata, PxeProfilePxeProfileConfig config)
      {
         if (FindPxeProfile(_this, metadata.name) != null)
            throw RbdServer.Fault("A PXE profile named " + metadata.name + " exists");
         RbdServer s = Server;
         lock (s)
         {
            string value = s.NewValue("pxe");
            s.names[value] = metadata.name;
            s.pxeProfiles[value] = config;
            return RbdServer.Mo("PxeProfile", value);
         }
      }

      public PxeProfilePxeProfileProblem[] CheckPxeProfileForProblems(ManagedObjectReference _this)
      {
         RbdServer s = Server;
         lock (s)
            return (s.Get(s.pxeProfiles, _this, "PxeProfile").packages ?? new string[0])
               .Where(p => !s.cache.ContainsKey("vib/" + p)).Select(p => new PxeProfilePxeProfileProblem()).ToArray();
      }

      public PxeProfilePxeProfileMetadata RetrievePxeProfileMetadata(ManagedObjectReference _this)
      {
         RbdServer s = Server;
         lock (s)
         {
            s.Get(s.pxeProfiles, _this, "PxeProfile");
            return new PxeProfilePxeProfileMetadata { name = s.names[_this.Value] };
         }
      }

      public PxeProfilePxeProfileConfig RetrievePxeProfileConfig(ManagedObjectReference _this)
      {
         RbdServer s = Server;
         lock (s)
            return s.Get(s.pxeProfiles, _this, "PxeProfile");
      }

      /// <summary>
      /// The address the web endpoint serves the cached content at; null when it is not cached.
      /// </summary>
      public string CacheContentBaseUrl(ManagedObjectReference _this, string type, string guid)
      {
         RbdServer s = Server;
         lock (s)
            return s.Check(_this, "Waiter").cache.ContainsKey(type + "/" + guid) ? s.Url + "rbd/cache/" + type + "/" + guid : null;
      }

      public void InjectIntoCache(ManagedObjectReference _this, string type, string guid, byte[] content)
      {
         if (content == null || content.Length == 0)
            throw RbdServer.Fault("No content for " + type + " " + guid);
         RbdServer s = Server;
         lock (s)
            s.Check(_this, "Waiter").cache[type + "/" + guid] = content;
      }
      #endregion
   }
}
