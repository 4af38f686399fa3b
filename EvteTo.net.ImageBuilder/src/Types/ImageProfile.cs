using System;
using ImagefactoryApi;

namespace EvteTo.net.ImageBuilder.Types
{
   /// <summary>
   /// An image profile as the service describes it; ToWsdlImageProfile hands back that description.
   /// </summary>
   [Serializable]
   public class ImageProfile
   {
      private ImagefactoryApi.ImagefactoryPkgImageProfile profile;
      private SoftwarePackage[] vibList;
      public ImageProfile(ImagefactoryApi.ImagefactoryPkgImageProfile profile)
      {
         this.profile = profile;
         vibList = Array.ConvertAll(profile.vibList, p => new SoftwarePackage(p));
      }

      public ImagefactoryApi.ImagefactoryPkgImageProfile ToWsdlImageProfile()
      {
         return profile;
      }

      public String ProfileId
      {
         get { return profile.profileID; }
      }
      public String Name
      {
         get { return profile.name; }
      }
      public String Vendor
      {
         get { return profile.vendor; }
      }
      public String Description
      {
         get { return profile.description; }
      }
      /// <summary>
      /// A level the enum does not name reads as none.
      /// </summary>
      public AcceptanceLevels AcceptanceLevel
      {
         get
         {
            AcceptanceLevels level;
            Enum.TryParse(profile.acceptanceLevel, true, out level);
            return level;
         }
      }
      public bool ReadOnly
      {
         get { return profile.readOnly; }
      }
      public DateTime ModifiedTime
      {
         get { return profile.modifiedTime; }
      }
      /// <summary>
      /// True only when every package is stateless-ready.
      /// </summary>
      public bool StatelessReady
      {
         get { return Array.TrueForAll(profile.vibList, p => p.statelessReady); }
      }
      public SoftwarePackage[] VibList
      {
         get { return vibList; }
      }
   }
}
