using EvteTo.net.RBDAutomation.Types;

namespace EvteTo.net.RBDAutomation
{
   /// <summary>
   /// The connection to the Auto Deploy server that the management server's com.evteto.rbd
   /// extension names.
   /// </summary>
   public class RbdConnectivityService : RbdBaseManager
   {
      public RbdConnectivityService(RbdClient client) : base(client)
      {
      }

      public RbdApi.RbdService WebService { get; private set; }
      public RbdApi.ServiceContent ServiceContent { get; private set; }

      /// <summary>
      /// Throws when the extension names no Auto Deploy server or the server does not answer.
      /// </summary>
      public void Connect()
      {
         RbdApi.RbdService service = new RbdApi.RbdService();
         service.Url = FindServerAddress("www") + "rbd/sdk";
         ServiceContent = service.RetrieveServiceContent(new RbdApi.ManagedObjectReference { type = "RbdServiceInstance", Value = "ServiceInstance" });
         WebService = service;
      }

      public void Disconnect(bool force)
      {
         if (WebService != null)
            WebService.Dispose();
         WebService = null;
         ServiceContent = null;
      }

      /// <summary>
      /// The URL, ending in "/", of the extension's server of the given type.
      /// </summary>
      public string FindServerAddress(string serverType)
      {
         Vmomi.Extension extension = _rbdClient.VimClient.rbdSrvExtension;
         if (extension != null && extension.Server != null)
            foreach (Vmomi.ExtensionServerInfo server in extension.Server)
               if (server.Type == serverType && !string.IsNullOrEmpty(server.Url))
                  return server.Url.EndsWith("/") ? server.Url : server.Url + "/";
         throw new DeployAutomationError("No Auto Deploy server of type " + serverType + " is registered");
      }
   }
}
