using System;
using System.IO;
using System.Xml.Serialization;

namespace EvteTo.net.RBDAutomation.Types
{
   /// <summary>
   /// A PXE profile of the Auto Deploy server: the packages and the image profile a host boots.
   /// </summary>
   public class PxeProfile : RbdObjectCore
   {
      internal readonly RbdApi.ManagedObjectReference moref;

      public PxeProfile(RbdClient client, RbdApi.ManagedObjectReference moref) : base(client)
      {
         this.moref = moref;
         _uid = DistinguishedName.AppendRdn(client.ConnectionId, "PxeProfile", "PxeProfile-" + moref.Value);
      }

      public string Name
      {
         get { return RuleService.RetrievePxeProfileMetadata(moref).name; }
      }

      /// <summary>
      /// The image profile kept in the profile's userdata; null when it holds none.
      /// </summary>
      public RemoteImageProfile ImageProfile
      {
         get
         {
            string userdata = RuleService.RetrievePxeProfileConfig(moref).userdata;
            if (String.IsNullOrEmpty(userdata))
               return null;
            try
            {
               XmlSerializer serializer = new XmlSerializer(typeof(ImagefactoryApi.ImagefactoryPkgImageProfile));
               return new RemoteImageProfile((ImagefactoryApi.ImagefactoryPkgImageProfile)serializer.Deserialize(new StringReader(userdata)));
            }
            catch (InvalidOperationException)
            {
               return null;
            }
         }
      }
   }
}
