/*
 * Wraps one package record from the image factory service. Every property and ToString read that
 * record directly, so a change made to the record shows through here.
 */
using System;
using ImagefactoryApi;

namespace EvteTo.net.ImageBuilder.Types
{
   [Serializable]
   public class SoftwarePackage
   {
      private ImagefactoryApi.ImagefactoryPkgSoftwarePackage package;
      public SoftwarePackage(ImagefactoryApi.ImagefactoryPkgSoftwarePackage package)
      {
         this.package = package;
      }

      /// <summary>
      /// Returns the package name, so a package shown as text appears by name.
      /// </summary>
      public override String ToString()
      {
         return package.name;
      }

      /// <summary>
      /// The package's id in its depot, also its key in the Auto Deploy cache.
      /// </summary>
      public String Guid
      {
         get { return package.guid; }
      }
      public String Name
      {
         get { return package.name; }
      }
      public String Description
      {
         get { return package.description; }
      }
      public String[] SourceUrls
      {
         get { return package.sourceUrls; }
      }
   }
}
