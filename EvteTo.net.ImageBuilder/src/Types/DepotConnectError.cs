using System;

namespace EvteTo.net.ImageBuilder.Types
{
   /// <summary>
   /// A depot could not be read; the inner exception tells why.
   /// </summary>
   [Serializable]
   public class DepotConnectError : Exception
   {
      public DepotConnectError(string message, Exception inner)
         : base(message, inner)
      {
      }
   }
}
