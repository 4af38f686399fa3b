using System;

namespace EvteTo.net.RBDAutomation.Types
{
   /// <summary>
   /// The result of a compliance test of one host against the active rule set.
   /// </summary>
   [Serializable]
   public class TestResult
   {
      internal readonly RbdApi.ManagedObjectReference host;

      /// <summary>
      /// An empty (compliant) result.
      /// </summary>
      public TestResult(RbdClient client, Vmomi.HostSystem host)
      {
         this.host = RbdHelper.ConvertToRbdMoRef(client, host);
         ItemList = new object[0];
      }

      /// <summary>
      /// The non-compliant items (RbdApi.HostComplianceItem: what the host has and what the
      /// rules expect); empty when the host complies.
      /// </summary>
      public object[] ItemList { get; internal set; }
   }
}
