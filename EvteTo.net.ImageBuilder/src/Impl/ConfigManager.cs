/*
 * Exposes the proxy URL, retry count and timeout of one server-side object as getter and setter
 * pairs. Each call forwards to the web service with the object reference that is stored in the
 * base class.
 */
using ImagefactoryApi;

namespace EvteTo.net.ImageBuilder.Impl
{
   public class ConfigManager : MoWrapper
   {
      public ConfigManager(ImagefactoryApi.ImagefactoryService webService,
         ImagefactoryApi.ManagedObjectReference moref)
         : base(webService, moref)
      {
      }

      public string GetProxy()
      {
         return _webservice.GetProxy(_moref);
      }
      public int GetRetries()
      {
         return _webservice.GetRetries(_moref);
      }
      public int GetTimeout()
      {
         return _webservice.GetTimeout(_moref);
      }
      /// <summary>
      /// Nothing is validated here: the URL and the integers reach the service exactly as given.
      /// </summary>
      public void SetProxy(string url)
      {
         _webservice.SetProxy(_moref, url);
      }
      public void SetRetries(int retries)
      {
         _webservice.SetRetries(_moref, retries);
      }
      public void SetTimeout(int timeout)
      {
         _webservice.SetTimeout(_moref, timeout);
      }
   }
}
