/*
 * Static helpers that translate between client-side objects and RBD managed-object references.
 * ConvertToPxeProfile makes sure an image profile exists on the server: it downloads and injects
 * each VIB missing from the server cache, finds or creates a PXE profile named by the profile's
 * Uid, and returns a PxeProfile wrapper. ConvertToRbdMoRef runs that conversion for
 * RemoteImageProfile inputs, then checks that the object belongs to this client's connection
 * before splitting its Uid into a reference type and value. ConvertToVIObject goes the other way,
 * turning a reference back into a profile, a managed object or a DeletedObject placeholder.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;
using EvteTo.net.ImageBuilder.Impl;
using EvteTo.net.ImageBuilder.Types;
using Vmomi;
using EvteTo.net.ImageBuilder;
using System.Threading;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using EvteTo.net.RBDAutomation.Interop;
using VirtualInfrastructure;
using EvteTo.net.RBDAutomation.Utility;
using VmomiSupport;

namespace EvteTo.net.RBDAutomation
{
    public class RbdHelper
    {
        /// <summary>
        /// Key under which each per-VIB cache-injection task is created in ConvertToPxeProfile.
        /// </summary>
        public const String com_evteto_rbd_injectIntoCache = "com.evteto.rbd.guiinjectIntoCache";

        // Publicly we expose RemoteImageProfile instead, but internally (e.g. in uploading) we need to see if this is
        // a PxeProfile or RemoteImageProfile.  We need to convert to a PxeProfile, which represents the metadata we're
        // sending over to the server.

        public static VIObjectCore ConvertToPxeProfile(RbdClient rbdClient, Types.RemoteImageProfile profileWrapper)
        {
            PxeProfileManager mgr = rbdClient.PxeProfileManager;
            RbdApi.ManagedObjectReference mgrMoRef = mgr.PxeProfileManagerRef;

            RbdApi.RbdService service = rbdClient.RbdConnectivityService.WebService;
            WaiterManager waiterManager = rbdClient.WaiterManager;
            RbdApi.ManagedObjectReference moRef;
            string vibUrl;

            // 1.  Upload any VIBs that did not already exist
            foreach (SoftwarePackage vib in profileWrapper.VibList)
            {
                // A null base URL is treated as the VIB being absent from the server cache, which
                // triggers a download and injection. A non-null URL means the VIB is skipped
                // entirely.
                vibUrl = waiterManager.CacheContentBaseUrl("vib", vib.Guid);
                if (vibUrl == null)
                {
                    // A VIB with no source URLs cannot be downloaded, so the whole conversion
                    // stops here, before any profile is looked up or created.
                    if (vib.SourceUrls == null || vib.SourceUrls.Length == 0)
                        throw new Exception("VIB has no source URLs");

                    // VIB didn't exist, check if it was cached
                    string tempFileName = Path.GetTempFileName();

                    DepotManager dm = IfServer.Instance.DepotManager;
                    bool urlPreferred = true;

                    // One task is created per missing VIB and marked running before the download
                    // starts. Its progress goes to 30 after the download, to 90 after injection,
                    // and ends as success or as an error.
                    TaskInfo taskInfo = rbdClient.createTaskInfo(rbdClient.VimClient, com_evteto_rbd_injectIntoCache);
                    taskInfo.Task.SetState(TaskInfo.State.running, null, null);

                    RbdClient.uploadMessage(String.Format("Downloading {0}", vib));

                    try
                    {
                        // The package is downloaded by Guid into the temp file, with urlPreferred
                        // passed as true.
                        EvteTo.net.ImageBuilder.Impl.Task ibTask = dm.DownloadPackage(tempFileName,
                            vib.Guid, urlPreferred);
                        FileInfo fi = new FileInfo(tempFileName);
                        // The loop polls the download every 100 ms, refreshing the FileInfo so
                        // that the byte count reported afterwards reflects the file as written.
                        // WaitUntilDone then follows it.
                        while (!ibTask.Done)
                        {
                            System.Threading.Thread.Sleep(100);
                            fi.Refresh();
                        }
                        RbdClient.uploadMessage(String.Format("Downloaded {0:N0} bytes...",
                            fi.Length));
                        ibTask.WaitUntilDone();
                        RbdClient.uploadMessage("Download finished, uploading to AutoDeploy...");
                        taskInfo.Task.UpdateProgress(30);
                        // Pushes the downloaded file into the server cache under the "vib" kind
                        // and the VIB's Guid. This is the same key pair that CacheContentBaseUrl
                        // is asked about above.
                        waiterManager.InjectIntoCache("vib", vib.Guid, tempFileName);
                        taskInfo.Task.UpdateProgress(90);
                        RbdClient.uploadMessage(String.Format("Uploaded {0:N0} bytes...",
                            fi.Length));
                        RbdClient.uploadMessage(String.Format("Upload {0} finished.",
                            tempFileName));
                        taskInfo.Task.SetState(TaskInfo.State.success, null, null);
                    }
                    catch (Exception ex)
                    {
                        // A failure is reported to the message stream and recorded on the task,
                        // but it is not rethrown, so the loop continues with the next VIB.
                        RbdClient.uploadMessage(ex.Message);
                        rbdClient.setTaskError(taskInfo, ex.Message);

                    }
                    finally
                    {
                        // Regardless of success or failure at upload, delete the local temp file
                        try
                        {
                            // This runs after both success and failure, and a failed delete is
                            // only reported, so cleanup never aborts the conversion.
                            File.Delete((tempFileName));
                        }
                        catch (Exception ex)
                        {
                            RbdClient.uploadMessage(String.Format("Unable to delete temporary file {0}: {1}",
                                tempFileName, ex));
                        }
                    }
                }
            }
                
            // The server profile is looked up by the image profile's Uid. That Uid is also the
            // name given at creation, so a profile created earlier is reused rather than created
            // again.
            moRef = service.FindPxeProfile(mgrMoRef, profileWrapper.Uid);
            if (moRef == null)
            {
                // 2.  Convert profile to PxeProfileMetadata and create profile
                try
                {
                    RbdApi.PxeProfilePxeProfileMetadata metadata = new RbdApi.PxeProfilePxeProfileMetadata();
                    RbdApi.PxeProfilePxeProfileConfig config = new RbdApi.PxeProfilePxeProfileConfig();

                    ImagefactoryApi.ImagefactoryPkgImageProfile ifObject =
                       profileWrapper.ToWsdlImageProfile();

                    XmlSerializer serializer = new XmlSerializer(ifObject.GetType());
                    MemoryStream stream = new MemoryStream();
                    metadata.name = profileWrapper.Uid;
                    // The package list holds each VIB Guid in VibList order. The full image
                    // profile travels separately as XML in userdata.
                    config.packages = new string[profileWrapper.VibList.Length];
                    for (int i = 0; i < profileWrapper.VibList.Length; i++)
                    {
                        config.packages[i] = profileWrapper.VibList[i].Guid;
                    }
                    serializer.Serialize(stream, ifObject);
                    // GetBuffer returns the stream's whole internal buffer, which can be longer
                    // than the data written, so only the first Length bytes are decoded.
                    config.userdata = Encoding.UTF8.GetString(stream.GetBuffer(), 0, (int)stream.Length);
                    moRef = service.CreatePxeProfile(mgrMoRef, metadata, config);
                }
                catch (Exception ex)
                {
                    // If creation throws, the exception is discarded and the profile is looked up
                    // by Uid once more. Only when that lookup also returns null does the method
                    // fail below.
                    moRef = service.FindPxeProfile(mgrMoRef, profileWrapper.Uid);
                }

                if (moRef == null)
                {
                    throw new Exception("Unable to convert image profile");
                }
            }
            // print a warning message for the non-stateless-ready
            if (!profileWrapper.StatelessReady)
            {
                // The warning is only reported; a profile that is not stateless-ready is still
                // converted and returned.
                RbdClient.uploadMessage(String.Format(
                    "Warning: Image Profile {0} contains one or more software packages that are not stateless-ready.  You may experience problems when using this profile with Auto Deploy.", profileWrapper.Name));
            }
            // check for problems
            try
            {
                // A SoapException from this call is ignored, so a server without problem checking
                // still yields the profile.
                RbdApi.PxeProfilePxeProfileProblem[] problems = service.CheckPxeProfileForProblems(moRef);
                foreach (RbdApi.PxeProfilePxeProfileProblem problem in problems)
                {
                }
            }
            catch (SoapException)
            {
                // checking for problem not supported. 
            }

            // the following code will always create a new PxeProfile, which is what we want
            return new Types.PxeProfile(rbdClient, moRef);
        }

        /// <summary>
        /// Compares the connection part of the object's Uid with the client's ConnectionId as exact
        /// strings, and throws if they differ.
        /// </summary>
        public static void CheckConnection(RbdClient client, VIObjectCore obj)
        {
            string objCnxId = DistinguishedName.GetConnectionDn(obj.Uid);
            if (objCnxId != client.ConnectionId)
            {
                throw new Exception("Object is on a different server: " + obj);
            }
        }

        /// <summary>
        /// Wraps the entity in an ObjectCore so that its Uid is built from the connection id, then
        /// takes the VIObjectCore path.
        /// </summary>
        public static RbdApi.ManagedObjectReference ConvertToRbdMoRef(RbdClient rbdClient, Vmomi.ManagedEntity obj)
        {
            return ConvertToRbdMoRef(rbdClient, new Types.ObjectCore(rbdClient, obj));
        }

        /// <summary>
        /// Same as the ManagedEntity overload, for a VirtualInfrastructure.ManagedObject.
        /// </summary>
        public static RbdApi.ManagedObjectReference ConvertToRbdMoRef(RbdClient rbdClient, VirtualInfrastructure.ManagedObject obj)
        {
            return ConvertToRbdMoRef(rbdClient, new Types.ObjectCore(rbdClient, obj));
        }

        public static RbdApi.ManagedObjectReference ConvertToRbdMoRef(RbdClient rbdClient, VIObjectCore obj)
        {
            // A null object maps to a null reference without any connection check.
            if (obj == null) { return null; }

            // An image profile is first made to exist on the server, which may download and upload
            // VIBs. It is then replaced by its PxeProfile, so the checks below use the server-side
            // Uid.
            if (obj is Types.RemoteImageProfile)
            {
                Types.RemoteImageProfile profileWrapper = (Types.RemoteImageProfile)obj;
                obj = ConvertToPxeProfile(rbdClient, profileWrapper);
            }

            // Make sure this is the same connection
            CheckConnection(rbdClient, obj);

            // The last RDN value of the Uid is split into the reference's type and value.
            string rdnValue = DistinguishedName.GetRdnValue(obj.Uid);
            string type, value;
            MoHelper.GetTypeAndValueById(rdnValue, out type, out value);

            RbdApi.ManagedObjectReference moRef = new RbdApi.ManagedObjectReference();
            moRef.type = type;
            moRef.Value = value;
            return moRef;
        }

        /// <summary>
        /// Returns null for a null reference. For a PxeProfile it returns the attached image
        /// profile when there is one, otherwise the PxeProfile itself. For other references it
        /// returns the resolved managed object, or a DeletedObject when resolution throws.
        /// </summary>
        public static object ConvertToVIObject(RbdClient client, RbdApi.ManagedObjectReference moref)
        {
            if (moref == null) { return null; }

            if (moref.type == "PxeProfile")
            {
                Types.PxeProfile pxe = new Types.PxeProfile(client, moref);
                Types.RemoteImageProfile ret = pxe.ImageProfile;
                if (ret != null) { return ret; }

                return pxe;
            }

            // The Uid uses the same layout as ObjectCore: the connection id plus an RDN whose
            // value is type and Value joined by a hyphen.
            Types.ManagedObjectReferenceImpl objectRef = new Types.ManagedObjectReferenceImpl(client)
            {
                Id = moref.Value,
                WsdlTypeName = moref.type,
                ServerUuid = client.vCenterGuid,
                Uid = DistinguishedName.AppendRdn(client.ConnectionId, moref.type, moref.type + "-" + moref.Value)
            };

            // For example, type "HostSystem" with Value "host-12" gives "HostSystem-host-12".
            String uid = moref.type + "-" + moref.Value;

            object result;

            try
            {
                result = Types.ManagedObjectReferenceImpl.ToManagedObject(objectRef, client.VimClient.service);
            }
            catch (Exception e)
            {
                // Any resolution failure is turned into a placeholder keyed by that type-value
                // string, so callers get an object instead of an exception.
                result = new Types.DeletedObject(client, uid);
            }

            return result;

        }
    }
}
