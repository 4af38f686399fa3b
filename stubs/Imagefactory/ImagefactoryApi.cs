// Stand-in for the image factory service (ImagefactoryApi): the service's data types as the project uses them.
using System;

namespace ImagefactoryApi
{
   [Serializable]
   public class ManagedObjectReference
   {
      public string type;
      public string Value;
   }

   [Serializable]
   public class LocalizedMethodFault
   {
      public string localizedMessage;
   }

   [Serializable]
   public class ImagefactoryPkgImageProfileProfileRule
   {
      public string key;
      public string[] values;
   }

   /// <summary>
   /// A software package of a depot. sourceUrls name its payload: the depot's location, "!/", the entry.
   /// </summary>
   [Serializable]
   public class ImagefactoryPkgSoftwarePackage
   {
      public string guid;
      public string name;
      public string description;
      public bool statelessReady;
      public string[] sourceUrls;
   }

   /// <summary>
   /// An image profile with its packages; XmlSerializer-friendly, so it travels as a PXE profile's userdata.
   /// </summary>
   [Serializable]
   public class ImagefactoryPkgImageProfile
   {
      public string profileID;
      public string name;
      public string vendor;
      public string description;
      public string acceptanceLevel;
      public bool readOnly;
      public DateTime modifiedTime;
      public ImagefactoryPkgSoftwarePackage[] vibList;
   }
}
