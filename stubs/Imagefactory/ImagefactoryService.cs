// Stand-in for the image factory service (ImagefactoryApi): an in-process service that reads depot zips
// (format in README), keeps its profiles and packages, copies package payloads and runs its jobs as tasks.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Web.Services.Protocols;
using System.Xml;

namespace ImagefactoryApi
{
   /// <summary>
   /// All state lives in this instance. Manager calls ignore _this; task calls look the task up by
   /// _this.Value. A task that ended in error makes WaitUntilDone raise its fault as a SoapException.
   /// (Mono's SoapHttpClientProtocol requires the binding attribute.)
   /// </summary>
   [System.Web.Services.WebServiceBinding(Name = "ImagefactoryBinding", Namespace = "urn:imagefactory")]
   public class ImagefactoryService : SoapHttpClientProtocol
   {
      private class Depot
      {
         public string Url;
         public string Zip;
         public List<ImagefactoryPkgImageProfile> Profiles = new List<ImagefactoryPkgImageProfile>();
         public Dictionary<string, string> Payloads = new Dictionary<string, string>();
      }

      private readonly object sync = new object();
      private readonly List<Depot> depots = new List<Depot>();
      private readonly List<ImagefactoryPkgImageProfile> added = new List<ImagefactoryPkgImageProfile>();
      private readonly Dictionary<string, System.Threading.Tasks.Task<object>> tasks =
         new Dictionary<string, System.Threading.Tasks.Task<object>>();
      /// <summary>
      /// These three settings belong to this stub and only Fetch reads them. No method here calls
      /// the base class's Invoke, so the inherited Url, Proxy and Timeout properties of
      /// SoapHttpClientProtocol have no effect. A generated SOAP proxy would instead send every
      /// call to Url.
      /// </summary>
      private string proxy = "";
      private int retries = 3;
      private int timeout = 30;

      /// <summary>
      /// Reads the depot zip at a path, a file URL or an http(s) URL; the task's result is the depot's
      /// name as given. Connecting a depot again replaces it in place.
      /// </summary>
      public ManagedObjectReference ConnectDepot(ManagedObjectReference _this, string url)
      {
         return StartTask(delegate
         {
            Depot depot = Read(url);
            lock (sync)
            {
               int i = depots.FindIndex(d => d.Url == url);
               if (i < 0)
                  depots.Add(depot);
               else
                  depots[i] = depot;
            }
            return url;
         });
      }

      public string[] QueryDepots(ManagedObjectReference _this)
      {
         lock (sync)
            return depots.ConvertAll(d => d.Url).ToArray();
      }

      /// <summary>
      /// The profiles of every connected depot, in connect order, then the added ones.
      /// </summary>
      public ImagefactoryPkgImageProfile[] QueryProfiles(ManagedObjectReference _this)
      {
         lock (sync)
         {
            List<ImagefactoryPkgImageProfile> all = new List<ImagefactoryPkgImageProfile>();
            foreach (Depot d in depots)
               all.AddRange(d.Profiles);
            all.AddRange(added);
            return all.ToArray();
         }
      }

      public void AddProfile(ManagedObjectReference _this, ImagefactoryPkgImageProfile profile)
      {
         lock (sync)
            added.Add(profile);
      }

      /// <summary>
      /// Copies the package's payload from its depot zip into localFile; the task's result is localFile.
      /// The payload always comes from the depot, so urlPreferred changes nothing.
      /// </summary>
      public ManagedObjectReference DownloadPackage(ManagedObjectReference _this, string guid,
         string localFile, bool urlPreferred)
      {
         return StartTask(delegate
         {
            Depot depot;
            lock (sync)
               depot = depots.Find(d => d.Payloads.ContainsKey(guid));
            if (depot == null)
               throw new ArgumentException("No connected depot holds the software package " + guid);
            using (ZipArchive zip = ZipFile.OpenRead(depot.Zip))
            using (Stream s = zip.GetEntry(depot.Payloads[guid]).Open())
            using (FileStream f = File.Create(localFile))
               s.CopyTo(f);
            return localFile;
         });
      }

      /// <summary>
      /// Waits for the task, at most timeout seconds when timeoutSpecified.
      /// </summary>
      public void WaitUntilDone(ManagedObjectReference _this, int timeout, bool timeoutSpecified)
      {
         System.Threading.Tasks.Task<object> task = Find(_this);
         ((IAsyncResult)task).AsyncWaitHandle.WaitOne(timeoutSpecified ? timeout * 1000 : System.Threading.Timeout.Infinite);
         if (task.IsFaulted)
            throw new SoapException(task.Exception.InnerException.Message, SoapException.ServerFaultCode);
      }

      public bool QueryDone(ManagedObjectReference _this)
      {
         return Find(_this).IsCompleted;
      }

      public LocalizedMethodFault QueryError(ManagedObjectReference _this)
      {
         System.Threading.Tasks.Task<object> task = Find(_this);
         if (!task.IsFaulted)
            return null;
         LocalizedMethodFault fault = new LocalizedMethodFault();
         fault.localizedMessage = task.Exception.InnerException.Message;
         return fault;
      }

      public object QueryResult(ManagedObjectReference _this)
      {
         System.Threading.Tasks.Task<object> task = Find(_this);
         return task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion ? task.Result : null;
      }

      public string GetProxy(ManagedObjectReference _this) { return proxy; }
      public int GetRetries(ManagedObjectReference _this) { return retries; }
      /// <summary>Seconds, for each http(s) request.</summary>
      public int GetTimeout(ManagedObjectReference _this) { return timeout; }
      public void SetProxy(ManagedObjectReference _this, string url) { proxy = url; }
      public void SetRetries(ManagedObjectReference _this, int r) { retries = r; }
      public void SetTimeout(ManagedObjectReference _this, int t) { timeout = t; }

      private ManagedObjectReference StartTask(Func<object> job)
      {
         ManagedObjectReference moref = new ManagedObjectReference();
         moref.type = "Task";
         lock (sync)
         {
            moref.Value = "task-" + (tasks.Count + 1);
            tasks[moref.Value] = System.Threading.Tasks.Task.Run(job);
         }
         return moref;
      }

      private System.Threading.Tasks.Task<object> Find(ManagedObjectReference moref)
      {
         lock (sync)
            return tasks[moref.Value];
      }

      private Depot Read(string url)
      {
         Uri uri;
         if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            uri = new Uri(Path.GetFullPath(url));
         Depot depot = new Depot();
         depot.Url = url;
         depot.Zip = uri.IsFile ? uri.LocalPath : Fetch(uri);
         Dictionary<string, ImagefactoryPkgSoftwarePackage> packages =
            new Dictionary<string, ImagefactoryPkgSoftwarePackage>();
         List<XmlElement> profiles = new List<XmlElement>();
         using (ZipArchive zip = ZipFile.OpenRead(depot.Zip))
         {
            foreach (ZipArchiveEntry entry in zip.Entries)
            {
               if (!entry.FullName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                  continue;
               XmlDocument doc = new XmlDocument();
               using (Stream s = entry.Open())
                  doc.Load(s);
               XmlElement x = doc.DocumentElement;
               if (x.Name == "profile")
                  profiles.Add(x);
               else if (x.Name == "package")
               {
                  ImagefactoryPkgSoftwarePackage p = new ImagefactoryPkgSoftwarePackage();
                  p.guid = x.GetAttribute("guid");
                  p.name = x.GetAttribute("name");
                  p.description = x.GetAttribute("description");
                  p.statelessReady = x.GetAttribute("statelessReady") == "true";
                  string payload = x.GetAttribute("payload");
                  if (zip.GetEntry(payload) == null)
                     throw new InvalidDataException(entry.FullName + ": no payload " + payload);
                  p.sourceUrls = new string[] { url + "!/" + payload };
                  packages[p.guid] = p;
                  depot.Payloads[p.guid] = payload;
               }
            }
         }
         foreach (XmlElement x in profiles)
         {
            ImagefactoryPkgImageProfile p = new ImagefactoryPkgImageProfile();
            p.profileID = x.GetAttribute("id");
            p.name = x.GetAttribute("name");
            p.vendor = x.GetAttribute("vendor");
            p.description = x.GetAttribute("description");
            p.acceptanceLevel = x.GetAttribute("acceptanceLevel");
            p.readOnly = x.GetAttribute("readOnly") == "true";
            p.modifiedTime = XmlConvert.ToDateTime(x.GetAttribute("modified"), XmlDateTimeSerializationMode.Local);
            List<ImagefactoryPkgSoftwarePackage> vibs = new List<ImagefactoryPkgSoftwarePackage>();
            foreach (XmlElement vib in x.GetElementsByTagName("vib"))
            {
               ImagefactoryPkgSoftwarePackage package;
               if (!packages.TryGetValue(vib.GetAttribute("guid"), out package))
                  throw new InvalidDataException(p.name + ": no software package " + vib.GetAttribute("guid"));
               vibs.Add(package);
            }
            p.vibList = vibs.ToArray();
            depot.Profiles.Add(p);
         }
         return depot;
      }

      /// <summary>
      /// Downloads a depot into a temporary file through the proxy, trying again up to retries times.
      /// </summary>
      private string Fetch(Uri uri)
      {
         string file = Path.GetTempFileName();
         for (int i = 0; ; i++)
         {
            try
            {
               WebRequest request = WebRequest.Create(uri);
               request.Timeout = timeout * 1000;
               if (!String.IsNullOrEmpty(proxy))
                  request.Proxy = new WebProxy(proxy);
               using (WebResponse response = request.GetResponse())
               using (Stream s = response.GetResponseStream())
               using (FileStream f = File.Create(file))
                  s.CopyTo(f);
               return file;
            }
            catch (WebException)
            {
               if (i >= retries)
                  throw;
            }
         }
      }
   }
}
