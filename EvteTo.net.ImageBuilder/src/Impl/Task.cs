/*
 * Follows one remote task through its object reference. Callers block with WaitUntilDone, then
 * read Done, Error or Result. Each read runs a fresh service query and caches nothing.
 */
using ImagefactoryApi;

namespace EvteTo.net.ImageBuilder.Impl
{
   public class Task : MoWrapper
   {
      public Task(ImagefactoryApi.ImagefactoryService webService,
         ImagefactoryApi.ManagedObjectReference moref)
         : base(webService, moref)
      {
      }

      /// <summary>
      /// Sends a zero timeout with the flag false, while the overload below sends true with the
      /// caller's timeout.
      /// </summary>
      public void WaitUntilDone()
      {
         _webservice.WaitUntilDone(_moref, 0, false);
      }
      public void WaitUntilDone(int timeout)
      {
         _webservice.WaitUntilDone(_moref, timeout, true);
      }

      public bool Done
      {
         get
         {
            return _webservice.QueryDone(_moref);
         }
      }

      public ImagefactoryApi.LocalizedMethodFault Error
      {
         get
         {
            return _webservice.QueryError(_moref);
         }
      }

      public object Result
      {
         get
         {
            return _webservice.QueryResult(_moref);
         }
      }
   }
}
