// Stand-in for the management server's API (VmomiSupport, VirtualInfrastructure): one server's in-memory inventory read from the server description, and the service registry.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using Vmomi;
using Vmomi.Host;
using Vmomi.Option;
using Vmomi.Profile;
using Vmomi.Profile.Host;

namespace VirtualInfrastructure
{
    public class ManagedObject
    {
        public string Id { get; internal set; }
        public string ServerUuid { get; internal set; }
        public string WsdlTypeName { get; internal set; }
        public VmomiSupport.Service Service { get; internal set; }
        public string Suid { get { return ServerUuid + "/" + Id; } }
        public string Guid { get { return ToGuid(ServerUuid, WsdlTypeName, Id); } }

        public static string ToGuid(string serverUuid, string wsdlTypeName, string id)
        {
            return serverUuid + ":" + wsdlTypeName + ":" + id;
        }
    }
}

namespace VirtualInfrastructure.Exceptions
{
    public class RequestTimedOut : Exception
    {
    }
}

namespace VmomiSupport
{
    public class VmomiArray<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();

        public VmomiArray()
        {
        }

        public VmomiArray(IEnumerable<T> values)
        {
            items.AddRange(values);
        }

        public int Count { get { return items.Count; } }
        public T this[int index] { get { return items[index]; } }
        public void Append(T value) { items.Add(value); }
        internal void Add(T value) { items.Add(value); }
        public T[] ToArray() { return items.ToArray(); }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public class UpdatesManager
    {
        public PropertyCollector PropertyCollector { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// One management server. Every change to the inventory happens under Sync and wakes the
    /// property collectors waiting on it.
    /// </summary>
    public class Service
    {
        internal readonly object Sync = new object();
        private int lastId;

        public ConcurrentDictionary<string, VirtualInfrastructure.ManagedObject> ManagedObjects { get; } = new ConcurrentDictionary<string, VirtualInfrastructure.ManagedObject>();
        public UpdatesManager UpdatesManager { get; } = new UpdatesManager();
        public string Name { get; private set; }
        public string Uuid { get; private set; }
        public ServiceInstanceContent Content { get; private set; }

        /// <summary>
        /// Builds a server from a &lt;server&gt; element of the description file (format in README).
        /// </summary>
        public static Service Load(XmlElement server)
        {
            Service s = new Service { Name = server.GetAttribute("name"), Uuid = server.GetAttribute("uuid") };
            s.Content = new ServiceInstanceContent
            {
                RootFolder = s.Add(new Folder(), "Datacenters", null, null),
                PropertyCollector = s.Add(new PropertyCollector(), null),
                ExtensionManager = s.Add(new ExtensionManager(), null),
                HostProfileManager = s.Add(new Vmomi.Profile.Host.ProfileManager(), null),
                ClusterProfileManager = s.Add(new Vmomi.Profile.Cluster.ProfileManager(), null),
                About = new AboutInfo()
            };
            s.Add(new ServiceInstance { Content = s.Content }, "ServiceInstance");
            s.Build(server, s.Content.RootFolder);
            foreach (XmlElement e in Children(server, "hostprofile"))
                s.Content.HostProfileManager.Profiles.Add(s.Add(HostProfile.Load(e), e.GetAttribute("id")));
            foreach (XmlElement e in Children(server, "association"))
                s.Content.HostProfileManager.Associations.Add(new KeyValuePair<ManagedEntity, Profile>(
                    s.Content.RootFolder.Tree().First(me => me.Name == e.GetAttribute("entity")),
                    s.Content.HostProfileManager.Profiles.First(p => p.Name == e.GetAttribute("profile"))));
            if (server["autodeploy"] != null)
            {
                // The Auto Deploy server registers its extension; the stand-in for it sets the "www" URL.
                s.Content.ExtensionManager.Extensions.Add(new Extension { Key = "com.evteto.rbd", Server = new[] { new ExtensionServerInfo { Type = "www" } } });
                s.Content.ExtensionManager.Extensions.Add(new Extension { Key = "com.evteto.rbd.gui", Server = new ExtensionServerInfo[0] });
            }
            return s;
        }

        /// <summary>
        /// Adds a host described by a &lt;host&gt; element to a cluster, or as a stand-alone host
        /// (in its own compute resource) to a folder or datacenter.
        /// </summary>
        public HostSystem AddHost(ManagedEntity parent, XmlElement e)
        {
            lock (Sync)
            {
                if (parent is Datacenter)
                    parent = ((Datacenter)parent).HostFolder;
                if (!(parent is ClusterComputeResource))
                    parent = Add(new ComputeResource(), e.GetAttribute("name"), null, parent);
                string ip = e.GetAttribute("ip"), mac = e.GetAttribute("mac");
                OptionValueArray options = new OptionValueArray();
                if (e.HasAttribute("pxe"))
                    options.Add(new OptionValue { Key = "UserVars.PXEBootEnabled", Value = e.GetAttribute("pxe") });
                HostSystem h = new HostSystem
                {
                    Config = new ConfigInfo
                    {
                        Option = options,
                        Network = new NetworkInfo { Vnic = new VirtualNicArray { new VirtualNic { Portgroup = "Management Network", Spec = new VirtualNic.Specification { Ip = new IpConfig { IpAddress = ip }, Mac = mac } } } }
                    },
                    Runtime = new RuntimeInfo
                    {
                        ConnectionState = Parse(e, "state", HostSystem.ConnectionState.connected),
                        PowerState = Parse(e, "power", HostSystem.PowerState.poweredOn),
                        InMaintenanceMode = e.GetAttribute("maintenance") == "true"
                    }
                };
                foreach (string key in new[] { "vendor", "model", "serial", "uuid", "asset", "domain", "oemstring" })
                    h.Attributes[key] = e.GetAttribute(key);
                h.Attributes["hostname"] = e.GetAttribute("name");
                h.Attributes["ipv4"] = ip;
                h.Attributes["mac"] = mac;
                Add(h, e.GetAttribute("name"), e.GetAttribute("id"), parent);
                Monitor.PulseAll(Sync);
                return h;
            }
        }

        /// <summary>
        /// Removes a host from the inventory, with its compute resource when it stood alone.
        /// </summary>
        public void RemoveHost(HostSystem host)
        {
            lock (Sync)
            {
                Remove(host);
                if (!(host.Parent is ClusterComputeResource))
                    Remove(host.Parent);
                Monitor.PulseAll(Sync);
            }
        }

        /// <summary>
        /// Creates a queued task on the server, e.g. for an extension's own work.
        /// </summary>
        public TaskInfo CreateTask(VirtualInfrastructure.ManagedObject entity, string descriptionId)
        {
            // entity and descriptionId are ignored, so the task names no entity and no
            // description, where the server's task records both.
            return Add(new Task(), null).GetInfo();
        }

        internal T Add<T>(T mo, string id) where T : VirtualInfrastructure.ManagedObject
        {
            mo.Service = this;
            mo.ServerUuid = Uuid;
            mo.WsdlTypeName = mo.GetType().Name;
            mo.Id = string.IsNullOrEmpty(id) ? mo.WsdlTypeName.ToLowerInvariant() + "-" + Interlocked.Increment(ref lastId) : id;
            ManagedObjects[mo.Guid] = mo;
            return mo;
        }

        private T Add<T>(T me, string name, string id, ManagedEntity parent) where T : ManagedEntity
        {
            me.Name = name;
            me.Parent = parent;
            if (parent is Folder)
                ((Folder)parent).ChildEntity = new ManagedEntityArray(((Folder)parent).ChildEntity.Concat(new[] { me }));
            else if (parent is ComputeResource)
                ((ComputeResource)parent).Host = new HostSystemArray(((ComputeResource)parent).Host.Concat(new[] { me as HostSystem }));
            return Add(me, id);
        }

        private void Remove(ManagedEntity me)
        {
            if (me.Parent is Folder)
                ((Folder)me.Parent).ChildEntity = new ManagedEntityArray(((Folder)me.Parent).ChildEntity.Where(c => c != me));
            else if (me.Parent is ComputeResource)
                ((ComputeResource)me.Parent).Host = new HostSystemArray(((ComputeResource)me.Parent).Host.Where(c => c != me));
            VirtualInfrastructure.ManagedObject removed;
            ManagedObjects.TryRemove(me.Guid, out removed);
        }

        private void Build(XmlElement e, ManagedEntity parent)
        {
            foreach (XmlElement c in e.ChildNodes.OfType<XmlElement>())
            {
                switch (c.Name)
                {
                    case "datacenter":
                        Datacenter dc = Add(new Datacenter(), c.GetAttribute("name"), c.GetAttribute("id"), parent);
                        dc.HostFolder = Add(new Folder(), "host", null, dc);
                        Build(c, dc.HostFolder);
                        break;
                    case "folder":
                        Build(c, Add(new Folder(), c.GetAttribute("name"), c.GetAttribute("id"), parent));
                        break;
                    case "cluster":
                        Build(c, Add(new ClusterComputeResource(), c.GetAttribute("name"), c.GetAttribute("id"), parent));
                        break;
                    case "host":
                        AddHost(parent, c);
                        break;
                }
            }
        }

        internal static IEnumerable<XmlElement> Children(XmlElement e, string name)
        {
            return e == null ? Enumerable.Empty<XmlElement>() : e.ChildNodes.OfType<XmlElement>().Where(c => c.Name == name);
        }

        internal static DateTime Date(XmlElement e, string name)
        {
            return DateTime.Parse(e.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        private static T Parse<T>(XmlElement e, string name, T absent)
        {
            return e.HasAttribute(name) ? (T)Enum.Parse(typeof(T), e.GetAttribute(name)) : absent;
        }
    }

    public static class ServiceManager
    {
        private static readonly Dictionary<string, Service> services = new Dictionary<string, Service>();

        public static void Register(string url, Service service)
        {
            lock (services)
                services[new Uri(url).AbsoluteUri] = service;
        }

        /// <summary>
        /// sessionCookie is ignored: any registered URL gives its service with no session check,
        /// unlike the server, which rejects a request without a valid session.
        /// </summary>
        public static Service GetService(Uri url, string sessionCookie)
        {
            lock (services)
            {
                Service s;
                if (services.TryGetValue(url.AbsoluteUri, out s))
                    return s;
            }
            throw new System.Net.WebException("No management server at " + url);
        }

        internal static Service Find(string uuid)
        {
            lock (services)
                return services.Values.FirstOrDefault(s => s.Uuid == uuid);
        }
    }
}
