/*
 * Builds an object core from any of three managed-object reference types. Each constructor copies
 * the server UUID, WSDL type name and Id, and composes the Uid from the vCenter client's
 * connection id with an RDN of the type name and "type-Id". Apart from the source type, the three
 * constructors are identical.
 */
using EvteTo.VIClient.Plugins2;
using EvteTo.net.RBDAutomation.Interop;
using EvteTo.net.RBDAutomation.Utility;

namespace EvteTo.net.RBDAutomation.Types
{
   public class ObjectCore : ManagedObjectReferenceImpl, VIObjectCore
   {

      public ObjectCore(RbdClient rbdClient, EvteTo.VIClient.Plugins2.ManagedObjectReference MOREF)
         : base(rbdClient)
      {
         // For example, type "HostSystem" with Id "host-12" gives the RDN value
         // "HostSystem-host-12". RbdHelper later checks and parses this value.
         _uid = DistinguishedName.AppendRdn(rbdClient.VimClient.ConnectionId, MOREF.WsdlTypeName, MOREF.WsdlTypeName + "-" + MOREF.Id);
         ServerUuid = MOREF.ServerUuid;
         WsdlTypeName = MOREF.WsdlTypeName;
         Id = MOREF.Id;
      }

      public ObjectCore(RbdClient rbdClient, VirtualInfrastructure.ManagedObject MOREF)
         : base(rbdClient)
      {
         _uid = DistinguishedName.AppendRdn(rbdClient.VimClient.ConnectionId, MOREF.WsdlTypeName, MOREF.WsdlTypeName + "-" + MOREF.Id);
         ServerUuid = MOREF.ServerUuid;
         WsdlTypeName = MOREF.WsdlTypeName;
         Id = MOREF.Id;
      }

      public ObjectCore(RbdClient rbdClient, Vmomi.ManagedEntity MOREF)
        : base(rbdClient)
      {
         _uid = DistinguishedName.AppendRdn(rbdClient.VimClient.ConnectionId, MOREF.WsdlTypeName, MOREF.WsdlTypeName + "-" + MOREF.Id);
         ServerUuid = MOREF.ServerUuid;
         WsdlTypeName = MOREF.WsdlTypeName;
         Id = MOREF.Id;
      }
   }
}
