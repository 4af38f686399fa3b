/*
 * Wraps a rule set reference. It fetches the spec from RuleService on first use and builds
 * DeployRule wrappers from its rule list, which enumeration walks.
 */
using System.Collections;

namespace EvteTo.net.RBDAutomation.Types
{
	public class DeployRuleSet : RbdObjectCore, IEnumerable
	{
		internal readonly RbdApi.ManagedObjectReference moref;

		private RbdApi.RuleSetRuleSetSpec _spec;
		internal DeployRuleSet(RbdClient client, RbdApi.ManagedObjectReference ruleSet)
			: base(client)
		{
			this._uid = DistinguishedName.AppendRdn(client.ConnectionId, "DeployRuleSet", "RuleSet-" + ruleSet.Value);
			this.moref = ruleSet;
		}

		internal RbdApi.RuleSetRuleSetSpec Spec
		{
			get
			{
				// Fetched once per wrapper and not refreshed; Name, Parent and RuleList all read
				// this copy.
				if (_spec == null)
					_spec = RuleService.RetrieveRuleSetSpec(moref);
				return _spec;
			}
		}

		public string Name
		{
			get { return Spec.name; }
		}

		public DeployRuleSet Parent
		{
			// Creates a new wrapper on every read, with its own empty spec cache; null for a rule
			// set without a parent.
			get { return Spec.parent == null ? null : new DeployRuleSet(_rbdClient, Spec.parent); }
		}

		private DeployRule[] _ruleList;
		public DeployRule[] RuleList
		{
			get
			{
				if (this._ruleList == null)
				{
					// A null rule list gives an empty array, so a rule set without rules
					// enumerates nothing; the wrappers are built once and cached.
					if (Spec.ruleList != null)
					{
						this._ruleList = new DeployRule[Spec.ruleList.Length];
					}
					else
					{
						this._ruleList = new DeployRule[0];
					}
					for (int i = 0; i < this._ruleList.Length; i++)
					{
						this._ruleList[i] = new DeployRule(this._rbdClient, Spec.ruleList[i]);
					}
				}
				return this._ruleList;
			}
		}

		public IEnumerator GetEnumerator(){
			// Enumerating triggers the spec fetch and rule build if they have not yet run.
			return RuleList.GetEnumerator();
		}
	}
}
