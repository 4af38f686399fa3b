/*
 * Base for objects backed by an RbdClient: the required client is kept for the object's lifetime,
 * its VimClient and rule web service are exposed, and a settable uid is carried for subclasses to
 * fill in.
 */
using System;
using EvteTo.net.RBDAutomation.Interop;

namespace EvteTo.net.RBDAutomation {
   public abstract class RbdObjectCore :  VIObjectCoreInterop, VIObjectCore, VersionedObjectInterop {
      protected readonly RbdClient _rbdClient;
      protected string _uid;

      public RbdObjectCore(RbdClient rbdClient) {
         if ( rbdClient == null ) {
            throw new ArgumentNullException("rbdClient");
         }
         _rbdClient = rbdClient;
      }
      VIAutomation VIObjectCoreInterop.Client => _rbdClient.VimClient;

      protected RbdApi.RbdService RuleService { get { return _rbdClient.RbdConnectivityService.WebService; } }

      public string Uid {
         get { return _uid; }
         set { _uid = value; }
      }

      /// <summary>
      /// Plain cast of this object; it throws InvalidCastException if T is not a type the object
      /// implements, so check IsConvertableTo first.
      /// </summary>
      public T ConvertToVersion<T>() {
         return (T)(Object)this;
      }

      public Boolean IsConvertableTo(Type toType) {
         return toType.IsInstanceOfType(this);
      }

      public RbdClient rbdClient {
         get {
            return _rbdClient;
         }

      }
   }
}
