using System.IO;

namespace EvteTo.net.RBDAutomation
{
   /// <summary>
   /// The Auto Deploy server's content cache (packages by GUID).
   /// </summary>
   public class WaiterManager : RbdBaseManager
   {
      public WaiterManager(RbdClient client) : base(client)
      {
      }

      private RbdApi.ManagedObjectReference Waiter { get { return _rbdClient.RbdConnectivityService.ServiceContent.waiter; } }

      /// <summary>
      /// The address the cached content is served at; null when it is not in the cache.
      /// </summary>
      public string CacheContentBaseUrl(string contentType, string guid)
      {
         return _rbdClient.RbdConnectivityService.WebService.CacheContentBaseUrl(Waiter, contentType, guid);
      }

      public void InjectIntoCache(string contentType, string guid, string fileName)
      {
         _rbdClient.RbdConnectivityService.WebService.InjectIntoCache(Waiter, contentType, guid, File.ReadAllBytes(fileName));
      }
   }
}
