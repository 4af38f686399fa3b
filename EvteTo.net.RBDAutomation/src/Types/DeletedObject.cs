namespace EvteTo.net.RBDAutomation.Types
{
   /// <summary>
   /// Stands for a rule item whose object is gone from the management server.
   /// </summary>
   public class DeletedObject : RbdObjectCore
   {
      public DeletedObject(RbdClient client, string id) : base(client)
      {
         Id = id;
      }

      /// <summary>
      /// "&lt;type&gt;-&lt;value&gt;" of the missing object.
      /// </summary>
      public string Id { get; private set; }

      public override string ToString()
      {
         return "Deleted: " + Id;
      }
   }
}
