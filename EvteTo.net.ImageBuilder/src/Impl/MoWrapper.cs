using ImagefactoryApi;

namespace EvteTo.net.ImageBuilder.Impl
{
   /// <summary>
   /// Base of the wrappers of the service's managed objects: every call goes to the service with the
   /// wrapped object's reference.
   /// </summary>
   public abstract class MoWrapper
   {
      protected ImagefactoryApi.ImagefactoryService _webservice;
      protected ImagefactoryApi.ManagedObjectReference _moref;

      protected MoWrapper(ImagefactoryApi.ImagefactoryService webService,
         ImagefactoryApi.ManagedObjectReference moref)
      {
         _webservice = webService;
         _moref = moref;
      }
   }
}
