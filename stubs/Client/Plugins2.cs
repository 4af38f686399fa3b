// Stand-in for the host client's plug-in API: extensions per extension point, the server list and inventory navigation.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace EvteTo.VIClient.Plugins2
{
    public interface Plugin
    {
        void Load(VIApp viApp);
        void Unload();
    }

    public interface ManagedObjectReference
    {
        string Id { get; }
        string ServerUuid { get; }
        string WsdlTypeName { get; }
    }

    public enum NavigationKeys
    {
        Hosts
    }

    public static class ExtensionPoints
    {
        public static class Views
        {
            public static class Home
            {
                public const string Applications = "Views.Home.Applications";
            }
        }
    }

    public class UserSession
    {
        public string SessionCookie { get; set; }
        public string Key { get; set; }
        public string UserName { get; set; }
    }

    public class ServerInfo
    {
        public string ServiceUrl { get; set; }
        public ManagedObjectReference ServiceInstance { get; set; }
        public UserSession UserSession { get; set; }
    }

    /// <summary>
    /// The host's inventory: NavigateTo raises Navigated, which the host window handles by selecting the object.
    /// </summary>
    public class Inventory
    {
        public event Action<ManagedObjectReference, NavigationKeys> Navigated;

        public void NavigateTo(ManagedObjectReference moref, NavigationKeys key)
        {
            var handler = Navigated;
            if (handler != null)
            {
                handler(moref, key);
            }
        }
    }

    public class ExtensionContext
    {
        public object Object { get; set; }
    }

    public delegate void ExtensionEvent(Extension sender);

    public interface Extension
    {
        string Id { get; set; }
        string Name { get; set; }
        Image Image { get; set; }
        Image SmallImage { get; set; }
        object Content { get; set; }
        ExtensionContext Context { get; }
        event ExtensionEvent Activated;
        event ExtensionEvent ContextChanged;
    }

    public interface VIApp
    {
        IList<ServerInfo> ServerList { get; }
        Inventory Inventory { get; }
        Extension NewExtension();
        void AddExtension(string extensionPoint, Extension extension);
        void Unload(IList<ServerInfo> serverList);
    }

    /// <summary>
    /// The host's side of an extension: the host calls Activate and SetContext, the plug-in handles the events.
    /// </summary>
    public class ExtensionImpl : Extension
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Image Image { get; set; }
        public Image SmallImage { get; set; }
        public object Content { get; set; }
        public ExtensionContext Context { get; private set; }
        public event ExtensionEvent Activated;
        public event ExtensionEvent ContextChanged;

        public ExtensionImpl()
        {
            Context = new ExtensionContext();
        }

        public void Activate()
        {
            var handler = Activated;
            if (handler != null)
            {
                handler(this);
            }
        }

        public void SetContext(object obj)
        {
            Context.Object = obj;
            var handler = ContextChanged;
            if (handler != null)
            {
                handler(this);
            }
        }
    }

    /// <summary>
    /// The host's application object handed to Plugin.Load.
    /// </summary>
    public class VIAppImpl : VIApp
    {
        private readonly Dictionary<string, List<Extension>> mExtensions = new Dictionary<string, List<Extension>>();

        public VIAppImpl()
        {
            ServerList = new List<ServerInfo>();
            Inventory = new Inventory();
        }

        public IList<ServerInfo> ServerList { get; private set; }
        public Inventory Inventory { get; private set; }

        public event EventHandler Unloading;

        public Extension NewExtension()
        {
            return new ExtensionImpl();
        }

        public void AddExtension(string extensionPoint, Extension extension)
        {
            lock (mExtensions)
            {
                if (!mExtensions.ContainsKey(extensionPoint))
                {
                    mExtensions[extensionPoint] = new List<Extension>();
                }
                mExtensions[extensionPoint].Add(extension);
            }
        }

        public List<Extension> GetExtensions(string extensionPoint)
        {
            lock (mExtensions)
            {
                List<Extension> list;
                return mExtensions.TryGetValue(extensionPoint, out list) ? new List<Extension>(list) : new List<Extension>();
            }
        }

        public void Unload(IList<ServerInfo> serverList)
        {
            var handler = Unloading;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
