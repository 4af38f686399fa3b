namespace autodeploy.Properties
{
   using System.Drawing;
   using System.Resources;

   /// <summary>
   /// Strongly-typed access to the images of Resources.resx.
   /// </summary>
   internal class Resources
   {
      private static ResourceManager resourceMan;

      internal static ResourceManager ResourceManager
      {
         get
         {
            if (resourceMan == null)
               resourceMan = new ResourceManager("autodeploy.Properties.Resources", typeof(Resources).Assembly);
            return resourceMan;
         }
      }

      internal static Bitmap autodeploy16
      {
         get { return (Bitmap)ResourceManager.GetObject("autodeploy16"); }
      }

      internal static Bitmap autodeploy32
      {
         get { return (Bitmap)ResourceManager.GetObject("autodeploy32"); }
      }

      internal static Bitmap scan
      {
         get { return (Bitmap)ResourceManager.GetObject("scan"); }
      }

      internal static Bitmap selected
      {
         get { return (Bitmap)ResourceManager.GetObject("selected"); }
      }
   }
}
