using System;
using System.Collections;
using System.Collections.Generic;
using EvteTo.net.ImageBuilder.Impl;
using EvteTo.net.ImageBuilder.Types;

namespace EvteTo.net.ImageBuilder
{
   /// <summary>
   /// The plug-in's access to the depots, through the process's image factory service.
   /// </summary>
   public class ImageBuilder
   {
      private DepotManager depotManager = IfServer.Instance.DepotManager;

      /// <summary>
      /// vcServiceContents: the servers' service contents by server GUID. A depot that a server hosts
      /// is connected by its URL like any other, so they are not needed here.
      /// </summary>
      public ImageBuilder(IDictionary vcServiceContents)
      {
      }

      /// <summary>
      /// Connects the depot at a file path or URL again (the service replaces one it already has)
      /// and waits for it; a depot that cannot be read raises DepotConnectError.
      /// </summary>
      public void ReConnectDepot(string depotFileOrUrl)
      {
         try
         {
            depotManager.ConnectDepot(depotFileOrUrl).WaitUntilDone();
         }
         catch (Exception e)
         {
            throw new DepotConnectError(String.Format("Cannot read depot {0}: {1}", depotFileOrUrl, e.Message), e);
         }
      }

      /// <summary>
      /// The connected depots, in connect order.
      /// </summary>
      public List<string> GetDepots()
      {
         return new List<string>(depotManager.QueryDepots());
      }

      /// <summary>
      /// The profiles of every connected depot, then the clones.
      /// </summary>
      public List<ImageProfile> GetProfiles()
      {
         List<ImageProfile> profiles = new List<ImageProfile>();
         foreach (ImagefactoryApi.ImagefactoryPkgImageProfile p in depotManager.QueryProfiles())
            profiles.Add(new ImageProfile(p));
         return profiles;
      }

      /// <summary>
      /// Adds to the service a new profile with the given values, a new ProfileId and the source's
      /// packages; GetProfiles lists it from then on.
      /// </summary>
      public ImageProfile CloneProfile(ImageProfile source, string name, string vendor, string description,
         AcceptanceLevels acceptanceLevel, bool readOnly)
      {
         ImagefactoryApi.ImagefactoryPkgImageProfile clone = new ImagefactoryApi.ImagefactoryPkgImageProfile();
         clone.profileID = Guid.NewGuid().ToString();
         clone.name = name;
         clone.vendor = vendor;
         clone.description = description;
         clone.acceptanceLevel = acceptanceLevel.ToString();
         clone.readOnly = readOnly;
         clone.modifiedTime = DateTime.Now;
         clone.vibList = (ImagefactoryApi.ImagefactoryPkgSoftwarePackage[])source.ToWsdlImageProfile().vibList.Clone();
         depotManager.AddProfile(clone);
         return new ImageProfile(clone);
      }
   }
}
