namespace EvteTo.net.RBDAutomation
{
   /// <summary>
   /// Base of the managers that reach the Auto Deploy server through their client.
   /// </summary>
   public abstract class RbdBaseManager
   {
      protected readonly RbdClient _rbdClient;

      protected RbdBaseManager(RbdClient client)
      {
         _rbdClient = client;
      }
   }
}
