/*
 * Kinds of profile path, and the interface for values that yield a string per host index or a
 * range up to a maximum.
 */
using EvteTo.net.RBDAutomation.Interop;
using VmomiSupport;

namespace EvteTo.net.RBDAutomation.Types
{
   public enum ProfilePathType
   {
      mac,
      ip,
      ipv6,
      iscsi,
      hostname,
      auhentication
   }
   public interface ProfileParameterValue
   {
      string getNext(int index);

      string getRange(int max);

   }
}
