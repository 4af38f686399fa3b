/*
 * Holds one vCenter session's state: the connectivity app, service, service instance content and
 * reference, server UUID, session key and two extensions. The constructor copies them from the
 * given server info. ConnectionId and userName are derived on each read rather than stored.
 * CreateExtension replaces the stored srvExtension with a fresh one under a fixed key.
 */
using System;
using EvteTo.VIClient.Plugins2;
using VmomiSupport;

namespace EvteTo.net.RBDAutomation
{
    public class VIAutomation
    {
        private Vmomi.Extension _srvExtension;
        private Vmomi.Extension _rbdSrvExtension;
        private String _key;
        private Service _service;
        private VIApp _ConnectivityService;
        private Vmomi.ServiceInstanceContent _serviceInstanceContent;
        private ManagedObjectReference _serviceInstance;
        private String _vCenterGuid;

        /// <summary>
        /// The vCenter GUID is the service instance reference's ServerUuid, and the key is the user
        /// session key. Both are read from srv only once, here.
        /// </summary>
        public VIAutomation(VIApp _ConnectivityService, Service _service, Vmomi.ServiceInstanceContent _serviceInstanceContent, ServerInfo srv, Vmomi.Extension _srvExtension, Vmomi.Extension _rbdSrvExtension)
        {
            this.ConnectivityService = _ConnectivityService;
            this.service = _service;
            this.serviceInstanceContent = _serviceInstanceContent;
            this.serviceInstance = srv.ServiceInstance;

            this.vCenterGuid = serviceInstance.ServerUuid;
            this.key = srv.UserSession.Key;

            this.srvExtension = _srvExtension;
            this.rbdSrvExtension = _rbdSrvExtension;
        }

        public String ConnectionId
        {
            get
            {
                // The connection id is rebuilt from the session key on each read. It roots the
                // Uids that ObjectCore and ConvertToVIObject build, and CheckConnection compares
                // against it.
                return DistinguishedName.AppendRdn("/" + key, "RbdServiceInstance", "RbdServiceInstance-ServiceInstance");
            }
        }

        public Vmomi.Extension srvExtension
        {
            get { return _srvExtension; }
            protected set { _srvExtension = value; }
        }
        public Vmomi.Extension rbdSrvExtension
        {
            get { return _rbdSrvExtension; }
            protected set { _rbdSrvExtension = value; }
        }
        /// <summary>
        /// Each call discards any previous srvExtension, replacing it with a new one whose Key is
        /// "com.evteto.rbd.gui".
        /// </summary>
        public Vmomi.Extension CreateExtension()
        {
            this.srvExtension = Vmomi.Extension.NewInstance();
            this.srvExtension.Key = ("com.evteto.rbd.gui");
            return this.srvExtension;
        }
        public String key { get { return _key; } protected set { _key = value; } }
        public Service service { get { return _service; } set { _service = value; } }
        public VIApp ConnectivityService { get { return _ConnectivityService; } set { _ConnectivityService = value; } }
        public Vmomi.ServiceInstanceContent serviceInstanceContent { get { return _serviceInstanceContent; } protected set { _serviceInstanceContent = value; } }
        public ManagedObjectReference serviceInstance { get { return _serviceInstance; } protected set { _serviceInstance = value; } }
        public String vCenterGuid { get { return _vCenterGuid; } protected set { _vCenterGuid = value; } }
        /// <summary>
        /// Reads the user name from the first server in the list only, and returns null when no
        /// connectivity service is set.
        /// </summary>
        public String userName { get { return (ConnectivityService != null) ? ConnectivityService.ServerList[0].UserSession.UserName : null; } }
    }
}
