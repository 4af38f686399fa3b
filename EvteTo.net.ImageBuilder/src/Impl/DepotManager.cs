using ImagefactoryApi;

namespace EvteTo.net.ImageBuilder.Impl
{
   /// <summary>
   /// The service's depots: connecting them, their profiles and downloading their packages.
   /// </summary>
   public class DepotManager : MoWrapper
   {
      public DepotManager(ImagefactoryApi.ImagefactoryService webService,
         ImagefactoryApi.ManagedObjectReference moref)
         : base(webService, moref)
      {
      }

      public Task ConnectDepot(string depotFileOrUrl)
      {
         return new Task(_webservice, _webservice.ConnectDepot(_moref, depotFileOrUrl));
      }
      public string[] QueryDepots()
      {
         return _webservice.QueryDepots(_moref);
      }
      public ImagefactoryApi.ImagefactoryPkgImageProfile[] QueryProfiles()
      {
         return _webservice.QueryProfiles(_moref);
      }
      public void AddProfile(ImagefactoryApi.ImagefactoryPkgImageProfile profile)
      {
         _webservice.AddProfile(_moref, profile);
      }
      /// <summary>
      /// Starts copying the package's payload into localFileName; the task's result is that file.
      /// </summary>
      public Task DownloadPackage(string localFileName, string packageGuid, bool urlPreferred)
      {
         return new Task(_webservice,
            _webservice.DownloadPackage(_moref, packageGuid, localFileName, urlPreferred));
      }
   }
}
