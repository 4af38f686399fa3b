// Stand-in for the management server's API (Vmomi): inventory objects, extensions and tasks of the in-memory server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VmomiSupport;

namespace Vmomi
{
    public class ManagedEntity : VirtualInfrastructure.ManagedObject
    {
        public string Name { get; internal set; }
        public ManagedEntity Parent { get; internal set; }
        public string GetName() { return Name; }
        public ManagedEntity GetParent() { return Parent; }

        internal virtual IEnumerable<ManagedEntity> Children() { return Enumerable.Empty<ManagedEntity>(); }

        internal IEnumerable<ManagedEntity> Tree()
        {
            return new[] { this }.Concat(Children().SelectMany(c => c.Tree()));
        }
    }

    public class ManagedEntityArray : VmomiArray<ManagedEntity>
    {
        public ManagedEntityArray() { }
        public ManagedEntityArray(IEnumerable<ManagedEntity> values) : base(values) { }
    }

    public class Folder : ManagedEntity
    {
        public ManagedEntityArray ChildEntity { get; internal set; } = new ManagedEntityArray();
        public ManagedEntityArray GetChildEntity() { return ChildEntity; }
        internal override IEnumerable<ManagedEntity> Children() { return ChildEntity; }
    }

    public class Datacenter : ManagedEntity
    {
        public Folder HostFolder { get; internal set; }
        public Folder GetHostFolder() { return HostFolder; }
        /// <summary>
        /// Only the host folder is walked; a real datacenter also has folders for virtual machines,
        /// datastores and networks, which this stub does not model.
        /// </summary>
        internal override IEnumerable<ManagedEntity> Children() { return new[] { HostFolder }; }
    }

    public class ComputeResource : ManagedEntity
    {
        public HostSystemArray Host { get; internal set; } = new HostSystemArray();
        public HostSystemArray GetHost() { return Host; }
        internal override IEnumerable<ManagedEntity> Children() { return Host; }
    }

    public class ClusterComputeResource : ComputeResource
    {
    }

    public class HostSystem : ManagedEntity
    {
        public enum ConnectionState { connected, notResponding, disconnected }
        public enum PowerState { poweredOn, poweredOff, standBy, unknown }

        public Vmomi.Host.ConfigInfo Config { get; internal set; }
        public Vmomi.Host.RuntimeInfo Runtime { get; internal set; }
        public Vmomi.Host.ConfigInfo GetConfig() { return Config; }
        public Vmomi.Host.RuntimeInfo GetRuntime() { return Runtime; }

        /// <summary>Hardware attributes that Auto Deploy rules match on.</summary>
        internal readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
        /// <summary>Counts runtime changes, so the property collector can report them.</summary>
        internal int Version;
        internal Vmomi.Profile.Host.AnswerFileStatusResult AnswerFileStatus;

        /// <summary>The profile last applied by ApplyHostConfiguration.</summary>
        public Vmomi.Profile.Host.HostProfile AppliedProfile { get; internal set; }
        /// <summary>The user input last applied, keyed "&lt;path key&gt;-&lt;policy id&gt;/&lt;parameter&gt;".</summary>
        public Dictionary<string, object> AppliedInput { get; internal set; } = new Dictionary<string, object>();

        public void SetRuntime(ConnectionState connectionState, bool inMaintenanceMode, PowerState powerState)
        {
            lock (Service.Sync)
            {
                Runtime = new Vmomi.Host.RuntimeInfo { ConnectionState = connectionState, InMaintenanceMode = inMaintenanceMode, PowerState = powerState };
                Version++;
                Monitor.PulseAll(Service.Sync);
            }
        }
    }

    public class HostSystemArray : VmomiArray<HostSystem>
    {
        public HostSystemArray() { }
        public HostSystemArray(IEnumerable<HostSystem> values) : base(values) { }
    }

    public class AboutInfo
    {
    }

    public class ExtensionServerInfo
    {
        public string Url { get; set; }
        public string Type { get; set; }
    }

    public class Extension
    {
        public string Key { get; set; }
        public ExtensionServerInfo[] Server { get; set; }
        public static Extension NewInstance() { return new Extension(); }
    }

    public class ExtensionManager : VirtualInfrastructure.ManagedObject
    {
        internal readonly List<Extension> Extensions = new List<Extension>();

        public Extension FindExtension(string key)
        {
            return Extensions.FirstOrDefault(e => e.Key == key);
        }
    }

    public class ServiceInstanceContent
    {
        public Folder RootFolder { get; internal set; }
        public PropertyCollector PropertyCollector { get; internal set; }
        public ExtensionManager ExtensionManager { get; internal set; }
        public Vmomi.Profile.Host.ProfileManager HostProfileManager { get; internal set; }
        public Vmomi.Profile.Cluster.ProfileManager ClusterProfileManager { get; internal set; }
        public AboutInfo About { get; internal set; }
    }

    public class ServiceInstance : VirtualInfrastructure.ManagedObject
    {
        internal ServiceInstanceContent Content;
        public ServiceInstanceContent RetrieveContent() { return Content; }
    }

    public class LocalizableMessage
    {
        public string Key { get; set; }
        public string Message { get; set; }
    }

    public class LocalizedMethodFault
    {
        public string LocalizedMessage { get; set; }
    }

    public class KeyAnyValue
    {
        public string Key { get; set; }
        public object Value { get; set; }
    }

    public class KeyAnyValueArray : VmomiArray<KeyAnyValue>
    {
    }

    public class TaskInfo
    {
        public enum State { queued, running, success, error }
        public State State_ { get; internal set; }
        public Task Task { get; internal set; }
    }

    public class Task : VirtualInfrastructure.ManagedObject
    {
        private readonly TaskInfo info;

        internal Task()
        {
            info = new TaskInfo { Task = this };
        }

        public TaskInfo GetInfo() { return info; }

        public void SetState(TaskInfo.State state)
        {
            SetState(state, null, null);
        }

        /// <summary>
        /// The result and fault arguments are ignored and only the state is stored, whereas the
        /// real API's task state call also records the result or the fault in the task info.
        /// </summary>
        public void SetState(TaskInfo.State state, object result, LocalizedMethodFault fault)
        {
            info.State_ = state;
        }

        /// <summary>
        /// The empty body means the task info never carries progress, whereas the real API sets the
        /// task's percentage done here.
        /// </summary>
        public void UpdateProgress(int percentDone) { }
    }
}

namespace Vmomi.Fault
{
    public class RequestCanceled : Exception
    {
    }
}

namespace Vmomi.Option
{
    public class OptionValue
    {
        public string Key { get; set; }
        public object Value { get; set; }
    }

    public class OptionValueArray : VmomiArray<OptionValue>
    {
    }
}

namespace Vmomi.Host
{
    public class ConfigInfo
    {
        public Vmomi.Option.OptionValueArray Option { get; set; }
        public NetworkInfo Network { get; set; }
    }

    public class RuntimeInfo
    {
        public global::Vmomi.HostSystem.ConnectionState ConnectionState { get; set; }
        public bool InMaintenanceMode { get; set; }
        public global::Vmomi.HostSystem.PowerState PowerState { get; set; }
    }

    public class NetworkInfo
    {
        public VirtualNicArray Vnic { get; set; }
    }

    public class IpConfig
    {
        public string IpAddress { get; set; }
    }

    public class VirtualNic
    {
        public class Specification
        {
            public IpConfig Ip { get; set; }
            public string Mac { get; set; }
        }

        public string Portgroup { get; set; }
        public Specification Spec { get; set; }
    }

    public class VirtualNicArray : VmomiArray<VirtualNic>
    {
    }

    public class ConfigManager
    {
        public FirmwareSystem FirmwareSystem { get; set; }
    }

    /// <summary>The stand-in's hosts have no firmware system; nothing creates one.</summary>
    public class FirmwareSystem : VirtualInfrastructure.ManagedObject
    {
        /// <summary>
        /// This always throws, whereas the real firmware system's backup returns a URL from which
        /// the host's configuration bundle can be downloaded.
        /// </summary>
        public string BackupConfiguration() { throw new NotSupportedException("No firmware backup on this server"); }
    }

    /// <summary>What a successful host profile execution hands to ApplyHostConfiguration.</summary>
    public class ConfigSpec
    {
        internal global::Vmomi.Profile.Host.HostProfile Profile;
    }
}
