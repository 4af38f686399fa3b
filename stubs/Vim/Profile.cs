// Stand-in for the management server's API (Vmomi.Profile): host profiles with user-input policies, their execution and application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using Vmomi.Profile.Host;
using VmomiSupport;

namespace Vmomi.Profile
{
    /// <summary>
    /// Serialized as its identity only; deserializing gives the live object of a registered server.
    /// </summary>
    [Serializable]
    public class Profile : VirtualInfrastructure.ManagedObject, ISerializable
    {
        public class ConfigInfo
        {
            public string Annotation { get; set; }
        }

        public string Name { get; internal set; }
        public ConfigInfo Config { get; internal set; }
        public DateTime CreatedTime { get; internal set; }
        public DateTime ModifiedTime { get; internal set; }
        public string GetName() { return Name; }
        public ConfigInfo GetConfig() { return Config; }
        public DateTime GetCreatedTime() { return CreatedTime; }
        public DateTime GetModifiedTime() { return ModifiedTime; }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.SetType(typeof(Reference));
            info.AddValue("uuid", ServerUuid);
            info.AddValue("type", WsdlTypeName);
            info.AddValue("id", Id);
            info.AddValue("name", Name);
        }

        [Serializable]
        private class Reference : IObjectReference
        {
            private string uuid = null, type = null, id = null, name = null;

            public object GetRealObject(StreamingContext context)
            {
                Service s = ServiceManager.Find(uuid);
                VirtualInfrastructure.ManagedObject live = null;
                if (s != null)
                    s.ManagedObjects.TryGetValue(ToGuid(uuid, type, id), out live);
                // A profile deleted meanwhile comes back detached, with its identity only.
                return live ?? new HostProfile { ServerUuid = uuid, WsdlTypeName = type, Id = id, Name = name };
            }
        }
    }

    public class ProfileArray : VmomiArray<Profile>
    {
        public ProfileArray() { }
        public ProfileArray(IEnumerable<Profile> values) : base(values) { }
    }

    public class PolicyOption
    {
        public string Id { get; set; }
    }

    public class Policy
    {
        public string Id { get; set; }
        public PolicyOption PolicyOption { get; set; }
    }

    public class PolicyArray : VmomiArray<Policy>
    {
    }

    public class ApplyProfile
    {
        public PolicyArray Policy { get; set; } = new PolicyArray();

        internal T Load<T>(XmlElement e) where T : ApplyProfile
        {
            foreach (XmlElement p in Service.Children(e, "policy"))
                Policy.Add(new Policy { Id = p.GetAttribute("id"), PolicyOption = new PolicyOption { Id = p.GetAttribute("option") } });
            return (T)this;
        }
    }

    public class ProfilePropertyPath
    {
        public class PathElement
        {
            public string ArrayKey { get; set; }
            public PathElement Super { get; set; }
        }

        public PathElement ProfilePath { get; set; }
        public string PolicyId { get; set; }
    }

    public class DeferredPolicyOptionParameter
    {
        public ProfilePropertyPath InputPath { get; set; }
        public KeyAnyValueArray Parameter { get; set; }

        // "<array key>-<policy id>", the array key falling back to the parent's.
        internal string Key
        {
            get { return (InputPath.ProfilePath.ArrayKey ?? InputPath.ProfilePath.Super.ArrayKey) + "-" + InputPath.PolicyId; }
        }
    }

    public class DeferredPolicyOptionParameterArray : VmomiArray<DeferredPolicyOptionParameter>
    {
        // Each parameter value keyed "<array key>-<policy id>/<parameter key>".
        internal static Dictionary<string, object> Values(DeferredPolicyOptionParameterArray input)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (DeferredPolicyOptionParameter d in input ?? new DeferredPolicyOptionParameterArray())
                foreach (KeyAnyValue kv in d.Parameter)
                    values[d.Key + "/" + kv.Key] = kv.Value;
            return values;
        }
    }
}

namespace Vmomi.Profile.Host
{
    public class IpAddressProfile : ApplyProfile
    {
    }

    public class HostPortGroupProfile : ApplyProfile
    {
        public string Key { get; set; }
        public IpAddressProfile IpConfig { get; set; }
    }

    public class HostPortGroupProfileArray : VmomiArray<HostPortGroupProfile>
    {
    }

    public class NetworkProfile : ApplyProfile
    {
        public class DnsConfigProfile : ApplyProfile
        {
        }

        public DnsConfigProfile DnsConfig { get; set; }
        public HostPortGroupProfileArray HostPortGroup { get; set; }
    }

    public class ActiveDirectoryProfile : ApplyProfile
    {
    }

    public class AuthenticationProfile : ApplyProfile
    {
        public ActiveDirectoryProfile ActiveDirectory { get; set; }
    }

    public class HostApplyProfile : ApplyProfile
    {
        public NetworkProfile Network { get; set; }
        public AuthenticationProfile Authentication { get; set; }
    }

    public class ExecuteResult
    {
        public class ExecuteError
        {
            public LocalizableMessage Message { get; set; }
        }

        public class ExecuteErrorArray : VmomiArray<ExecuteError>
        {
        }

        public string Status_ { get; set; }
        public global::Vmomi.Host.ConfigSpec ConfigSpec { get; set; }
        public DeferredPolicyOptionParameterArray RequireInput { get; set; }
        public ExecuteErrorArray Error { get; set; }
    }

    [Serializable]
    public class HostProfile : global::Vmomi.Profile.Profile
    {
        public new class ConfigInfo : global::Vmomi.Profile.Profile.ConfigInfo
        {
            public HostApplyProfile ApplyProfile { get; set; }
        }

        // The parameters each user-input policy asks for.
        private static readonly Dictionary<string, string[]> inputs = new Dictionary<string, string[]>
        {
            { "HostNamePolicy", new[] { "hostName" } },
            { "MacAddressPolicy", new[] { "mac" } },
            { "IpAddressPolicy", new[] { "address", "subnetmask" } },
            { "Ip6AddressPolicy", new[] { "address", "prefixlen" } }
        };

        /// <summary>
        /// "needInput" with every user-input parameter while a required one is empty ("" or 0),
        /// else "success" with the filled parameters.
        /// </summary>
        public ExecuteResult Execute(HostSystem host, DeferredPolicyOptionParameterArray deferredParam)
        {
            return Run(host, DeferredPolicyOptionParameterArray.Values(deferredParam));
        }

        internal ExecuteResult Run(HostSystem host, Dictionary<string, object> values)
        {
            ExecuteResult r = new ExecuteResult { Error = new ExecuteResult.ExecuteErrorArray(), RequireInput = new DeferredPolicyOptionParameterArray() };
            if (host.GetRuntime().ConnectionState != HostSystem.ConnectionState.connected)
                r.Error.Add(new ExecuteResult.ExecuteError { Message = new LocalizableMessage { Key = host.Name, Message = "Host is not connected" } });
            // Only the DNS configuration and the port groups with their IP settings are scanned,
            // and only the four policy ids in inputs count as user input, whereas the real
            // execution evaluates every subprofile of the host profile.
            NetworkProfile network = ((ConfigInfo)Config).ApplyProfile.Network;
            List<KeyValuePair<ProfilePropertyPath.PathElement, ApplyProfile>> paths = new List<KeyValuePair<ProfilePropertyPath.PathElement, ApplyProfile>>();
            if (network.DnsConfig != null)
                paths.Add(new KeyValuePair<ProfilePropertyPath.PathElement, ApplyProfile>(new ProfilePropertyPath.PathElement { ArrayKey = "network.dnsConfig" }, network.DnsConfig));
            foreach (HostPortGroupProfile pg in network.HostPortGroup)
            {
                ProfilePropertyPath.PathElement path = new ProfilePropertyPath.PathElement { ArrayKey = pg.Key };
                paths.Add(new KeyValuePair<ProfilePropertyPath.PathElement, ApplyProfile>(path, pg));
                paths.Add(new KeyValuePair<ProfilePropertyPath.PathElement, ApplyProfile>(new ProfilePropertyPath.PathElement { Super = path }, pg.IpConfig));
            }
            bool missing = false;
            foreach (KeyValuePair<ProfilePropertyPath.PathElement, ApplyProfile> p in paths)
                foreach (Policy policy in p.Value.Policy)
                {
                    string[] keys;
                    if (!policy.PolicyOption.Id.StartsWith("UserInput") || !inputs.TryGetValue(policy.Id, out keys))
                        continue;
                    DeferredPolicyOptionParameter d = new DeferredPolicyOptionParameter { InputPath = new ProfilePropertyPath { ProfilePath = p.Key, PolicyId = policy.Id }, Parameter = new KeyAnyValueArray() };
                    foreach (string key in keys)
                    {
                        object v;
                        if (!values.TryGetValue(d.Key + "/" + key, out v) || v == null)
                            v = key == "prefixlen" ? (object)0 : "";
                        // An option "..._UseDefault" falls back to its default value when left empty.
                        if ((v.Equals("") || v.Equals(0)) && !policy.PolicyOption.Id.EndsWith("_UseDefault"))
                            missing = true;
                        d.Parameter.Add(new KeyAnyValue { Key = key, Value = v });
                    }
                    r.RequireInput.Add(d);
                }
            r.Status_ = r.Error.Count > 0 ? "error" : missing ? "needInput" : "success";
            if (r.Status_ == "success")
                r.ConfigSpec = new global::Vmomi.Host.ConfigSpec { Profile = this };
            return r;
        }

        internal static HostProfile Load(XmlElement e)
        {
            HostPortGroupProfileArray groups = new HostPortGroupProfileArray();
            foreach (XmlElement pg in Service.Children(e, "portgroup"))
                groups.Add(new HostPortGroupProfile { Key = pg.GetAttribute("key"), IpConfig = new IpAddressProfile().Load<IpAddressProfile>(pg["ipConfig"]) }.Load<HostPortGroupProfile>(pg));
            return new HostProfile
            {
                Name = e.GetAttribute("name"),
                CreatedTime = Service.Date(e, "created"),
                ModifiedTime = Service.Date(e, "modified"),
                Config = new ConfigInfo
                {
                    Annotation = e.GetAttribute("annotation"),
                    ApplyProfile = new HostApplyProfile
                    {
                        Network = new NetworkProfile
                        {
                            DnsConfig = e["dnsConfig"] == null ? null : new NetworkProfile.DnsConfigProfile().Load<NetworkProfile.DnsConfigProfile>(e["dnsConfig"]),
                            HostPortGroup = groups
                        },
                        Authentication = new AuthenticationProfile { ActiveDirectory = new ActiveDirectoryProfile().Load<ActiveDirectoryProfile>(e["activeDirectory"]) }
                    }
                }
            };
        }
    }

    public class AnswerFile
    {
        public DeferredPolicyOptionParameterArray UserInput { get; set; }
        public static AnswerFile NewInstance() { return new AnswerFile(); }
    }

    public class AnswerFileStatusResult
    {
        public HostSystem Host { get; set; }
        public string Status { get; set; }
    }

    public class AnswerFileStatusResultArray : VmomiArray<AnswerFileStatusResult>
    {
        public AnswerFileStatusResultArray(IEnumerable<AnswerFileStatusResult> values) : base(values) { }
    }

    public class ProfileManager : VirtualInfrastructure.ManagedObject
    {
        internal readonly List<Profile> Profiles = new List<Profile>();
        internal readonly List<KeyValuePair<ManagedEntity, Profile>> Associations = new List<KeyValuePair<ManagedEntity, Profile>>();

        public ProfileArray GetProfile()
        {
            lock (Service.Sync)
                return new ProfileArray(Profiles.ToArray());
        }

        /// <summary>
        /// The profiles associated with the entity, else those its nearest parent inherits.
        /// </summary>
        public ProfileArray FindAssociatedProfile(ManagedEntity entity)
        {
            lock (Service.Sync)
                for (ManagedEntity e = entity; e != null; e = e.Parent)
                {
                    Profile[] found = Associations.Where(a => a.Key == e).Select(a => a.Value).ToArray();
                    if (found.Length > 0)
                        return new ProfileArray(found);
                }
            return new ProfileArray();
        }

        /// <summary>
        /// Checks whether each host's applied user input satisfies its associated profile.
        /// </summary>
        public Task CheckAnswerFileStatus(HostSystemArray hosts)
        {
            // The check runs against the input last applied by ApplyHostConfiguration and the
            // first associated profile, whereas the real check validates each host's stored answer
            // file.
            return RunTask(this, "CheckAnswerFileStatus", () =>
            {
                foreach (HostSystem h in hosts)
                {
                    ProfileArray p = FindAssociatedProfile(h);
                    h.AnswerFileStatus = new AnswerFileStatusResult
                    {
                        Host = h,
                        Status = p.Count == 0 ? "unknown" : ((HostProfile)p[0]).Run(h, h.AppliedInput).Status_ == "success" ? "valid" : "invalid"
                    };
                }
            });
        }

        public Task ApplyHostConfiguration(HostSystem host, global::Vmomi.Host.ConfigSpec configSpec, DeferredPolicyOptionParameterArray userInput)
        {
            // Only the profile and the input are recorded on the host, and no host setting
            // changes, whereas the real call applies the config spec to the host.
            return RunTask(host, "ApplyHostConfiguration", () =>
            {
                if (configSpec == null || host.GetRuntime().ConnectionState != HostSystem.ConnectionState.connected)
                    throw new InvalidOperationException("Cannot apply a configuration to " + host.Name);
                host.AppliedProfile = configSpec.Profile;
                host.AppliedInput = DeferredPolicyOptionParameterArray.Values(userInput);
            });
        }

        public AnswerFileStatusResultArray QueryAnswerFileStatus(HostSystem[] hosts)
        {
            return new AnswerFileStatusResultArray(hosts.Select(h => h.AnswerFileStatus ?? new AnswerFileStatusResult { Host = h, Status = "unknown" }));
        }

        /// <summary>
        /// The work runs synchronously, so the returned task is already in the success or error
        /// state, whereas the real API returns the task at once and runs the work on the server.
        /// The caught exception is discarded, so the task info never carries the fault.
        /// </summary>
        private Task RunTask(VirtualInfrastructure.ManagedObject entity, string name, Action work)
        {
            Task task = Service.CreateTask(entity, name).Task;
            task.SetState(TaskInfo.State.running);
            try
            {
                work();
                task.SetState(TaskInfo.State.success);
            }
            catch (Exception)
            {
                task.SetState(TaskInfo.State.error);
            }
            return task;
        }
    }
}

namespace Vmomi.Profile.Cluster
{
    public class ProfileManager : VirtualInfrastructure.ManagedObject
    {
    }
}
