/*
 * Wraps one deployment rule, identified by a managed object reference, and lazily fetches and
 * caches its spec and metadata from the rule service under a lock on the instance. Name, ItemList
 * and the pattern formatters read through those caches, and Invalidate clears them so the next
 * access refetches. Equality and hashing depend only on the reference.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EvteTo.net.RBDAutomation.Interop;

namespace EvteTo.net.RBDAutomation.Types {
   public class DeployRule : RbdObjectCore, NamedObject, DeployRuleWrapper {

      internal readonly RbdApi.ManagedObjectReference moref;
      public bool active { get; set; }
      public bool loading { get; set; }
      public List<pxeHostSystem> hosts { get; set; }

      private Boolean? _editable = null;
      private RbdApi.RuleRuleMetadata _metadata;
      private RbdApi.RuleRuleSpec _spec;
      private Object[] _itemList;
      
      internal DeployRule(RbdClient client, RbdApi.ManagedObjectReference rule)
         : base(client) {

         // The uid combines the connection id with a DeployRule RDN made from the reference value.
         _uid = DistinguishedName.AppendRdn(client.ConnectionId, "DeployRule", "Rule-" + rule.Value);
         moref = rule;
         hosts = new List<pxeHostSystem>();
         active = false;
         loading = false;
   }

      /// <summary>
      /// Checks the connection of the given client and returns this rule.
      /// </summary>
      public DeployRule Resolve(RbdClient client) {
         RbdHelper.CheckConnection(client, this);
         return this;
      }

      /// <summary>
      /// Invalidates the item's cache causing it to then be reloaded from the service.
      /// </summary>
      internal void Invalidate() {
         // Clearing under the same lock the getters use keeps a reader from seeing a half-cleared
         // cache; the next read of Spec, Metadata or ItemList refetches.
         lock (this) {
            _spec = null;
            _metadata = null;
            _itemList = null;
         }
      }

      internal RbdApi.RuleRuleSpec Spec {
         get {
            lock (this) {
               // C# monitors are reentrant, so callers already holding the lock, such as ItemList
               // and the pattern formatters, can read this without deadlock.
               if (_spec == null)
                  _spec = RuleService.RetrieveRuleSpec(moref);
               return _spec;
            }
         }
      }

      internal RbdApi.RuleRuleMetadata Metadata {
         get {
            lock (this) {
               if (_metadata == null)
                  _metadata = RuleService.RetrieveRuleMetadata(moref);
               return _metadata;
            }
         }
      }

      public override bool Equals(Object obj) {
         if (!(obj is DeployRule))
            return false;

         DeployRule p = (DeployRule)obj;
         // A null or non-DeployRule argument returns false above; otherwise rules match when both
         // the reference type and value agree.
         return (this.moref.type == p.moref.type) && (this.moref.Value == p.moref.Value);
      }

      public override int GetHashCode() {
         return moref.Value.GetHashCode();
      }

      /// <summary>
      /// Gets the rule's name.
      /// </summary>
      public String Name {
         get {
            return Metadata.name;
         }
      }

      /// <summary>
      /// Gets if rule is editable.
      /// </summary>
      public Boolean Editable {
         get{
            lock ( this ) {
               Boolean isEditable;
               Boolean canActivate;
               // Not cached: every read asks the service, only the editable flag is kept, and
               // canActivate is discarded.
               RuleService.RetrieveRuleEditable(moref, out isEditable, out canActivate);
               _editable = isEditable;
               return _editable.Value;
            }
         }
      }

      /// <summary>
      /// Gets the itemList.
      /// </summary>
      public Object[] ItemList {
            get {
               lock(this) {
                  if (_itemList == null) {
                     // The array is sized from the spec, and each entry is converted once. Any
                     // conversion failure surfaces as DeployAutomationError, and the array is
                     // cached only once every entry is converted.
                     Object[] itemList = new Object[Spec.itemList.Length];
                     for (int i = 0; i < itemList.Length; i++) {
                        try {
                           itemList[i] = RbdHelper.ConvertToVIObject(_rbdClient, Spec.itemList[i]);
                        } catch (Exception e) {
                           throw new DeployAutomationError(String.Format("Failed to convert ItemList to VI Object: {0}", e));
                        }
                     }
                     _itemList = itemList;
                  }
                  return _itemList;
               }
         }
      }

      public string PatternListToString() {

         StringBuilder patternString = new StringBuilder();

         lock (this) {
            try {
               // A null or empty list yields an empty string rather than an error.
               if (Spec.patternList == null || PatternList.Length == 0)
                  return String.Empty;

               String currAttribute = Spec.patternList[0].attribute;
               // Commas inside a pattern are escaped as \, so they are not confused with the
               // commas that separate values.
               patternString.AppendFormat("{0}={1}", currAttribute, Spec.patternList[0].pattern.Replace(",", "\\,"));

               for (int i = 1; i < Spec.patternList.Length; i++) {
                  // Consecutive patterns with the same attribute share one attribute= prefix; for
                  // (vendor,a), (vendor,b,c), (model,x) the result is vendor=a,b\,c ,model=x. A
                  // repeat that is not adjacent starts a new attribute= segment.
                  if (currAttribute == Spec.patternList[i].attribute)
                     patternString.AppendFormat(",{0}", Spec.patternList[i].pattern.Replace(",", "\\,"));
                  else {
                     currAttribute = Spec.patternList[i].attribute;
                     patternString.AppendFormat(" ,{0}={1}", currAttribute, Spec.patternList[i].pattern.Replace(",", "\\,"));
                  }
               }
            } catch (Exception e) {
               // Any failure, including a service error while fetching the spec, is rethrown
               // wrapped as DeployAutomationError.
               throw new DeployAutomationError(e);
            }
         }

         return patternString.ToString();
      }

      public string PatternListToRtf() {

         StringBuilder patternString = new StringBuilder();

         lock (this) {
            try {
               if (Spec.patternList == null || PatternList.Length == 0)
                  return String.Empty;

               patternString.AppendFormat("{0}={1}", Spec.patternList[0].attribute, Spec.patternList[0].pattern);

               for (int i = 1; i < Spec.patternList.Length; i++) {
                  // Each further pattern goes on its own RTF paragraph, indented by two tabs and
                  // spaces; unlike the plain form, commas are not escaped and attributes are not
                  // grouped.
                  patternString.AppendFormat(" \\par \\tab \\tab     {0}={1}", Spec.patternList[i].attribute, Spec.patternList[i].pattern);
               }
            } catch (Exception e) {
               throw new DeployAutomationError(e);
            }
         }

         return patternString.ToString();

      }

      public RbdApi.RulePattern[] PatternList {
         get {
            return Spec.patternList;
         }
      }
   }
}
