/*
 * Holds the id, server uuid and WSDL type name that identify a server-side managed object, and
 * converts between this plugin-side reference and a VirtualInfrastructure ManagedObject. Both
 * static converters use those same three fields.
 */
using System;
using EvteTo.VIClient.Plugins2;
using VirtualInfrastructure;
using VmomiSupport;

namespace autodeploy
{
   public class ManagedObjectReferenceImpl: EvteTo.VIClient.Plugins2.ManagedObjectReference
   {
      private string mId;
      private string mServerUuid;
      private string mWsdlTypeName;

      /// <summary>
      /// Takes the host's Suid as the server uuid; Id and WsdlTypeName are copied under the same
      /// names.
      /// </summary>
      public ManagedObjectReferenceImpl(Vmomi.HostSystem mHost)
      {
         this.mId = mHost.Id;
         this.mServerUuid = mHost.Suid;
         this.mWsdlTypeName = mHost.WsdlTypeName;
      }

      public ManagedObjectReferenceImpl()
      {
      }

      public string Id
      {
         get
         {
            return this.mId;
         }
         set
         {
            this.mId = value;
         }
      }

      public string ServerUuid
      {
         get
         {
            return this.mServerUuid;
         }
         set
         {
            this.mServerUuid = value;
         }
      }

      public string WsdlTypeName
      {
         get
         {
            return this.mWsdlTypeName;
         }
         set
         {
            this.mWsdlTypeName = value;
         }
      }

      /// <summary>
      /// Builds the lookup key with ManagedObject.ToGuid from the server uuid, type name and id,
      /// then indexes service.ManagedObjects. Any exception from the lookup is logged and null is
      /// returned, so callers must check for null.
      /// </summary>
      public static VirtualInfrastructure.ManagedObject ToManagedObject(EvteTo.VIClient.Plugins2.ManagedObjectReference mor, global::VmomiSupport.Service service)
      {
         var moid = ManagedObject.ToGuid(mor.ServerUuid, mor.WsdlTypeName, mor.Id);
         VirtualInfrastructure.ManagedObject vimManaged = null;
         try
         {
            vimManaged = service.ManagedObjects[moid];
         }
         catch (Exception ex)
         {
            Globals.LogException(ex);
         }

         return vimManaged;
      }

      /// <summary>
      /// Copies the three identifying fields of an existing managed object into a new reference; it
      /// does no lookup.
      /// </summary>
      public static EvteTo.VIClient.Plugins2.ManagedObjectReference
              ToManagedObjectReference(ManagedObject managedEntity)
      {
         return new ManagedObjectReferenceImpl()
         {
            Id = managedEntity.Id,
            WsdlTypeName = managedEntity.WsdlTypeName,
            ServerUuid = managedEntity.ServerUuid
         };
      }
   }
}
