// The example host standing in for the desktop management client: starts the stand-in servers and loads the plug-in.
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using EvteTo.VIClient.Plugins2;
using VmomiSupport;

namespace VpxClient
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string description = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "servers.xml");
            Application.EnableVisualStyles();
            Application.Run(new MainForm(StartServers(description)));
        }

        /// <summary>
        /// Starts the servers of every &lt;server&gt; of the description file and returns the
        /// application object that lists them, as the client hands it to a plug-in.
        /// </summary>
        public static VIAppImpl StartServers(string descriptionPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(descriptionPath);
            VIAppImpl app = new VIAppImpl();
            foreach (XmlElement server in doc.DocumentElement.SelectNodes("server"))
            {
                StartServer(app, server);
            }
            return app;
        }

        /// <summary>
        /// Starts the management server of a &lt;server&gt; element and, when it describes one,
        /// its Auto Deploy server (web endpoint on 127.0.0.1), and lists it in app.ServerList.
        /// </summary>
        public static ServerInfo StartServer(VIAppImpl app, XmlElement server)
        {
            Service service = Service.Load(server);
            string url = "https://" + service.Name + "/sdk";
            ServiceManager.Register(url, service);
            if (server["autodeploy"] != null)
            {
                new RbdApi.RbdServer(server["autodeploy"], service);
            }
            ServerInfo info = new ServerInfo
            {
                ServiceUrl = url,
                ServiceInstance = new autodeploy.ManagedObjectReferenceImpl { Id = "ServiceInstance", WsdlTypeName = "ServiceInstance", ServerUuid = service.Uuid },
                UserSession = new UserSession { SessionCookie = Guid.NewGuid().ToString(), Key = Guid.NewGuid().ToString(), UserName = server.GetAttribute("user") }
            };
            app.ServerList.Add(info);
            return info;
        }
    }
}
