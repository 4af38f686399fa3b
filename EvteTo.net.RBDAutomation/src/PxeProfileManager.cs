/*
 * Lists PXE profiles from the RBD web service. Each returned reference is wrapped in a PxeProfile,
 * which is kept when its name matches any of the given wildcard patterns. The manager reference is
 * read from the connectivity service's content on every access.
 */
using System.Collections.Generic;
using EvteTo.net.RBDAutomation.Types;
using EvteTo.net.RBDAutomation.Utility;

namespace EvteTo.net.RBDAutomation
{
   public class PxeProfileManager : RbdBaseManager
   {

      public PxeProfileManager(RbdClient client) : base(client)
      {
      }

      public RbdApi.ManagedObjectReference PxeProfileManagerRef
      {
         get
         {
            return _rbdClient.RbdConnectivityService.ServiceContent.pxeManager;
         }
      }

      public ICollection<PxeProfile> GetProfilesByName(string[] name)
      {
         RbdApi.RbdService service = _rbdClient.RbdConnectivityService.WebService;
         ICollection<PxeProfile> ret = new List<PxeProfile>();
         List<WildcardPattern> matcherList = CommonUtil.CreateMatcher(name);

         foreach (RbdApi.ManagedObjectReference moRef in service.RetrievePxeProfileList(this.PxeProfileManagerRef))
         {
            PxeProfile profile = new PxeProfile(_rbdClient, moRef);
            // A null name array keeps every profile. Otherwise a profile with a null Name is
            // dropped before matching, so an unnamed profile never matches any pattern.
            if (name == null || (profile.Name != null && CommonUtil.MatchAny(matcherList, profile.Name)))
            {
               ret.Add(profile);
            }
         }

         return ret;
      }
   }
}
