/*
 * Compliance check states, with Compliant implicitly 2, and an interface for wrappers that resolve
 * to a DeployRule through an RbdClient.
 */
using EvteTo.net.RBDAutomation.Interop;
using EvteTo.net.RBDAutomation.Utility;

namespace EvteTo.net.RBDAutomation.Types
{
   public enum DeployRuleCheckStatus
   {
      Unknown = 0, 
      NonCompliant = 1, 
      Compliant
   }

   public interface DeployRuleWrapper
   {
      DeployRule Resolve(RbdClient client);
   }
}
