namespace EvteTo.net.RBDAutomation.Types
{
   /// <summary>
   /// A reference to a management server object, held by an Auto Deploy client.
   /// </summary>
   public class ManagedObjectReferenceImpl : RbdObjectCore, EvteTo.VIClient.Plugins2.ManagedObjectReference
   {
      public ManagedObjectReferenceImpl(RbdClient client) : base(client)
      {
      }

      public string Id { get; set; }
      public string ServerUuid { get; set; }
      public string WsdlTypeName { get; set; }

      /// <summary>
      /// The live object; throws when the management server holds no such object.
      /// </summary>
      public static object ToManagedObject(EvteTo.VIClient.Plugins2.ManagedObjectReference mor, VmomiSupport.Service service)
      {
         return service.ManagedObjects[VirtualInfrastructure.ManagedObject.ToGuid(mor.ServerUuid, mor.WsdlTypeName, mor.Id)];
      }

      public static EvteTo.VIClient.Plugins2.ManagedObjectReference ToManagedObjectReference(RbdClient client, Vmomi.ManagedEntity entity)
      {
         return new ObjectCore(client, entity);
      }
   }
}
