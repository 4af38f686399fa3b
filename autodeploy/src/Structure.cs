/*
 * Describes a vCenter location chosen in the wizard. wizardFolders pairs a pxevCenterFolder
 * description with an optional ManagedEntity, and pxevCenterFolderType tells which kind of node
 * the folder is.
 */
using System;
using EvteTo.net.RBDAutomation.Types;
using EvteTo.net.ImageBuilder.Types;
using Vmomi;
using Vmomi.Host;
using Vmomi.Profile;


namespace autodeploy
{
   public class wizardFolders
   {

      public pxevCenterFolder folder;
      public ManagedEntity me;

    public string vCenterGuid { get; set; }
  

       /// <summary>
       /// The folder gets default values, so its Type is host, the first enum member, until it is
       /// set.
       /// </summary>
       public wizardFolders(ManagedEntity _me)
       {
           folder = new pxevCenterFolder();
           me = _me;
       }

       /// <summary>
       /// me stays null here, so users must not expect an entity with this form.
       /// </summary>
       public wizardFolders(pxevCenterFolder _folder)
       {
           folder = _folder;
           me = null;
       }
   }

   public class pxevCenterFolder
    {
        public string datacenterName { get; set; }
        public string Name { get; set; }
        public string path { get; set; }
        public pxevCenterFolderType Type { get; set; }
        
    }

    public enum pxevCenterFolderType
    {
        host,
        vCenter,
        ClusterComputeResource,
        Folder,
        Datacenter
    }

 
}
