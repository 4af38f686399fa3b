/*
 * Builds the process's one image factory service proxy and wraps its depot and configuration
 * managers. Both wrappers share that proxy, and each is addressed by a reference named after its
 * manager. Callers reach them only through Instance and its two properties.
 */
using ImagefactoryApi;

namespace EvteTo.net.ImageBuilder.Impl
{
   /// <summary>
   /// The one image factory service of the process and the wrappers of its managers.
   /// </summary>
   public class IfServer
   {
      /// <summary>
      /// The static initializer runs the private constructor once, when the type is first used, so
      /// every caller gets the same proxy and wrappers.
      /// </summary>
      private static readonly IfServer _instance = new IfServer();
      private readonly DepotManager _depotManager;
      private readonly ConfigManager _configManager;

      private IfServer()
      {
         ImagefactoryApi.ImagefactoryService webService = new ImagefactoryApi.ImagefactoryService();
         _depotManager = new DepotManager(webService, Ref("DepotManager"));
         _configManager = new ConfigManager(webService, Ref("ConfigManager"));
      }

      /// <summary>
      /// For example, Ref("DepotManager") gives a reference whose type and Value are both
      /// "DepotManager".
      /// </summary>
      private static ImagefactoryApi.ManagedObjectReference Ref(string type)
      {
         ImagefactoryApi.ManagedObjectReference moref = new ImagefactoryApi.ManagedObjectReference();
         moref.type = type;
         moref.Value = type;
         return moref;
      }

      public static IfServer Instance
      {
         get { return _instance; }
      }

      public DepotManager DepotManager
      {
         get { return _depotManager; }
      }

      public ConfigManager ConfigManager
      {
         get { return _configManager; }
      }
   }
}
