using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using EvteTo.VIClient.Plugins2;
using EvteTo.net.RBDAutomation;
using EvteTo.net.RBDAutomation.Types;

namespace AutoDeploy.Tests
{
   /// <summary>
   /// The stand-in servers of servers.xml, started as the example host starts them, the host
   /// client's application listing them, and a settings folder. The Auto Deploy servers run until
   /// the process ends, since hosts refresh their rules on pool threads.
   /// </summary>
   public class StandInServers : IDisposable
   {
      public readonly VIAppImpl App = new VIAppImpl();
      public readonly XmlDocument Description = new XmlDocument();
      public readonly string CfgDir = Path.Combine(Path.GetTempPath(), "autodeploy-tests-" + Guid.NewGuid());

      public StandInServers()
      {
         Directory.CreateDirectory(CfgDir);
         Description.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "servers.xml"));
         foreach (XmlElement server in Description.DocumentElement.GetElementsByTagName("server"))
            Start(server);
      }

      /// <summary>
      /// Starts the management server of a server element and, when it describes one, its Auto
      /// Deploy server, and lists it in App.ServerList.
      /// </summary>
      public ServerInfo Start(XmlElement server)
      {
         return VpxClient.Program.StartServer(App, server);
      }

      /// <summary>
      /// Opens the session to a listed server as the plug-in's VCenter does, and gets its Auto
      /// Deploy client, which keeps its saved test results in CfgDir.
      /// </summary>
      public RbdClient Connect(ServerInfo srv)
      {
         VmomiSupport.Service service = VmomiSupport.ServiceManager.GetService(new Uri(srv.ServiceUrl), srv.UserSession.SessionCookie);
         string guid = VirtualInfrastructure.ManagedObject.ToGuid(srv.ServiceInstance.ServerUuid, srv.ServiceInstance.WsdlTypeName, srv.ServiceInstance.Id);
         Vmomi.ServiceInstanceContent content = ((Vmomi.ServiceInstance)service.ManagedObjects[guid]).RetrieveContent();
         VIAutomation vimClient = new VIAutomation(App, service, content, srv,
            content.ExtensionManager.FindExtension("com.evteto.rbd.gui"), content.ExtensionManager.FindExtension("com.evteto.rbd"));
         return RbdClientManager.GetRbdClient(vimClient, CfgDir);
      }

      public RbdClient Connect()
      {
         return Connect(App.ServerList[0]);
      }

      /// <summary>
      /// The client's inventory object of that type and name (hosts, folders, clusters, host profiles).
      /// </summary>
      public static T Find<T>(RbdClient client, string name) where T : VirtualInfrastructure.ManagedObject
      {
         return client.VimClient.service.ManagedObjects.Values.OfType<T>().Single(mo =>
            (mo is Vmomi.ManagedEntity ? (mo as Vmomi.ManagedEntity).GetName() : (mo as Vmomi.Profile.Profile).GetName()) == name);
      }

      /// <summary>
      /// An image profile of the sample depot, as the plug-in's wizards hand it to the client.
      /// </summary>
      public static RemoteImageProfile ImageProfile(string name)
      {
         EvteTo.net.ImageBuilder.ImageBuilder imageBuilder = new EvteTo.net.ImageBuilder.ImageBuilder(new Hashtable());
         imageBuilder.ReConnectDepot(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleDepot.zip"));
         return new RemoteImageProfile(imageBuilder.GetProfiles().First(p => p.Name == name).ToWsdlImageProfile());
      }

      public void Dispose()
      {
         Directory.Delete(CfgDir, true);
      }
   }
}
