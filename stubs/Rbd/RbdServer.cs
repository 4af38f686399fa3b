// Stand-in for the Auto Deploy server's service: one in-memory server per management server and its loopback web endpoint.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;

namespace RbdApi
{
   /// <summary>
   /// Rules, rule sets, PXE profiles, the package cache and the hosts' associations of one Auto
   /// Deploy server. Its web endpoint on 127.0.0.1 serves rbd/extension-info, and its
   /// address becomes the "www" server of the management server's com.evteto.rbd extension.
   /// </summary>
   public class RbdServer
   {
      private static readonly Dictionary<string, RbdServer> servers = new Dictionary<string, RbdServer>();

      internal readonly Dictionary<string, string> names = new Dictionary<string, string>();
      internal readonly Dictionary<string, RuleRuleSpec> rules = new Dictionary<string, RuleRuleSpec>();
      internal readonly Dictionary<string, List<ManagedObjectReference>> ruleSets = new Dictionary<string, List<ManagedObjectReference>>
      {
         { "working", new List<ManagedObjectReference>() }, { "active", new List<ManagedObjectReference>() }
      };
      internal readonly Dictionary<string, PxeProfilePxeProfileConfig> pxeProfiles = new Dictionary<string, PxeProfilePxeProfileConfig>();
      internal readonly Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();
      private readonly Dictionary<string, Dictionary<string, ManagedObjectReference>> hosts = new Dictionary<string, Dictionary<string, ManagedObjectReference>>();
      private readonly VmomiSupport.Service vim;
      private readonly TcpListener listener;
      private readonly string info;
      private int lastValue;

      /// <summary>
      /// autodeployElement is the &lt;autodeploy&gt; element of the server description; vim is
      /// the management server it belongs to.
      /// </summary>
      public RbdServer(XmlElement autodeployElement, VmomiSupport.Service vim)
      {
         this.vim = vim;
         StringBuilder page = new StringBuilder("<html><body><table>");
         foreach (string[] row in new[] { new[] { "BIOS DHCP File Name:", "biosDhcpFileName" }, new[] { "EFI DHCP File Name:", "efiDhcpFileName" },
            new[] { "iPXE Boot URL:", "bootUrl" }, new[] { "Cache Size:", "cacheSize" }, new[] { "Cache Space In-Use:", "cacheSpaceInUse" } })
            page.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>", row[0], autodeployElement.GetAttribute(row[1]).Replace("<", "&lt;"));
         info = page.Append("</table></body></html>").ToString();

         listener = new TcpListener(IPAddress.Loopback, 0);
         listener.Start();
         Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
         lock (servers)
            servers[Url] = this;
         new Thread(Serve) { IsBackground = true, Name = "RbdServer " + Url }.Start();

         vim.Content.ExtensionManager.FindExtension("com.evteto.rbd").Server.First(server => server.Type == "www").Url = Url;
      }

      /// <summary>
      /// The web endpoint's address, e.g. "http://127.0.0.1:41234/".
      /// </summary>
      public string Url { get; private set; }

      /// <summary>
      /// The running server whose endpoint address starts the given service URL.
      /// </summary>
      internal static RbdServer Find(string url)
      {
         lock (servers)
            foreach (KeyValuePair<string, RbdServer> server in servers)
               if (url != null && url.StartsWith(server.Key))
                  return server.Value;
         throw new WebException("Unable to connect to the Auto Deploy server at " + url, WebExceptionStatus.ConnectFailure);
      }

      internal static ManagedObjectReference Mo(string type, string value)
      {
         return new ManagedObjectReference { type = type, Value = value };
      }

      internal static SoapException Fault(string message)
      {
         return new SoapException(message, SoapException.ClientFaultCode);
      }

      /// <summary>
      /// Image profiles are PXE profiles, host profiles are host profiles, and anything else
      /// (folder, cluster, datacenter) is the host's location.
      /// </summary>
      internal static string Kind(ManagedObjectReference item)
      {
         return item.type == "PxeProfile" || item.type == "HostProfile" ? item.type : "location";
      }

      internal RbdServer Check(ManagedObjectReference mo, string type)
      {
         if (mo == null || mo.type != type)
            throw Fault("Not a " + type + ": " + (mo == null ? "null" : mo.type));
         return this;
      }

      internal T Get<T>(Dictionary<string, T> objects, ManagedObjectReference mo, string type)
      {
         T ret;
         Check(mo, type);
         if (!objects.TryGetValue(mo.Value ?? "", out ret))
            throw Fault("No " + type + " " + mo.Value);
         return ret;
      }

      internal string NewValue(string prefix)
      {
         return prefix + "-" + ++lastValue;
      }

      private VirtualInfrastructure.ManagedObject VimObject(ManagedObjectReference mo)
      {
         try
         {
            return vim.ManagedObjects[VirtualInfrastructure.ManagedObject.ToGuid(vim.Uuid, mo.type, mo.Value)];
         }
         catch (KeyNotFoundException)
         {
            return null;
         }
      }

      /// <summary>
      /// Each item must be a PXE profile of this server or an object of the management server.
      /// </summary>
      internal RuleRuleSpec CheckSpec(RuleRuleSpec spec)
      {
         spec.itemList = spec.itemList ?? new ManagedObjectReference[0];
         foreach (ManagedObjectReference item in spec.itemList)
            if (item.type == "PxeProfile")
               Get(pxeProfiles, item, "PxeProfile");
            else if (VimObject(item) == null)
               throw Fault("No " + item.type + " " + item.Value + " on the management server");
         return spec;
      }

      internal Dictionary<string, ManagedObjectReference> Association(ManagedObjectReference host)
      {
         Check(host, "HostSystem");
         if (!(VimObject(host) is Vmomi.HostSystem))
            throw Fault("No host " + host.Value);
         if (!hosts.ContainsKey(host.Value))
            hosts[host.Value] = new Dictionary<string, ManagedObjectReference>();
         return hosts[host.Value];
      }

      /// <summary>
      /// A rule matches when every attribute it names has a value on the host equal (ignoring
      /// case) to one of its patterns for that attribute; a rule without patterns matches all.
      /// </summary>
      internal IEnumerable<ManagedObjectReference> Matching(ManagedObjectReference host)
      {
         Association(host);
         Dictionary<string, string> attributes = ((Vmomi.HostSystem)VimObject(host)).Attributes;
         return ruleSets["active"].Where(rule => (rules[rule.Value].patternList ?? new RulePattern[0]).GroupBy(p => p.attribute).All(patterns =>
            attributes.ContainsKey(patterns.Key) && patterns.Any(p => string.Equals(p.pattern, attributes[patterns.Key], StringComparison.OrdinalIgnoreCase)))).ToList();
      }

      /// <summary>
      /// Per kind, the item of the first matching active rule that names one.
      /// </summary>
      internal IEnumerable<ManagedObjectReference> Expected(ManagedObjectReference host)
      {
         Dictionary<string, ManagedObjectReference> expected = new Dictionary<string, ManagedObjectReference>();
         foreach (ManagedObjectReference rule in Matching(host))
            foreach (ManagedObjectReference item in rules[rule.Value].itemList)
               if (!expected.ContainsKey(Kind(item)))
                  expected[Kind(item)] = item;
         return expected.Values;
      }

      private void Serve()
      {
         while (true)
         {
            try
            {
               using (TcpClient client = listener.AcceptTcpClient())
               using (NetworkStream stream = client.GetStream())
               {
                  StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                  string[] request = (reader.ReadLine() ?? "").Split(' ');
                  while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                  string path = request.Length > 1 ? request[1] : "";
                  byte[] body = path.StartsWith("/rbd/extension-info") ? Encoding.ASCII.GetBytes(info) : null;
                  byte[] head = Encoding.ASCII.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") +
                     "\r\nContent-Type: text/html" +
                     "\r\nContent-Length: " + (body ?? new byte[0]).Length + "\r\nConnection: close\r\n\r\n");
                  stream.Write(head, 0, head.Length);
                  stream.Write(body ?? new byte[0], 0, (body ?? new byte[0]).Length);
               }
            }
            catch (SocketException)
            {
               return;
            }
            catch (IOException)
            {
            }
         }
      }
   }
}
