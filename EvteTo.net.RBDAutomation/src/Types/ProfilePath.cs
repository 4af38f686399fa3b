using System;
using System.Collections.Generic;

namespace EvteTo.net.RBDAutomation.Types
{
   [Serializable]
   public class ProfileParameter
   {
      public string name;
      public ProfileParameterValue value;

      public ProfileParameter(string name, ProfileParameterValue value)
      {
         this.name = name;
         this.value = value;
      }
   }

   /// <summary>
   /// One user-input policy of a host profile, and the parameters an answer template fills it with.
   /// </summary>
   [Serializable]
   public class ProfilePath
   {
      public ProfilePathType type;
      public string profilePath;
      public string policyId;
      public bool mandatory;
      public Dictionary<string, ProfileParameter> parameters = new Dictionary<string, ProfileParameter>();

      public ProfilePath(ProfilePathType type, string profilePath, string policyId, bool mandatory)
      {
         this.type = type;
         this.profilePath = profilePath;
         this.policyId = policyId;
         this.mandatory = mandatory;
      }

      /// <summary>
      /// "&lt;profilePath&gt;-&lt;policyId&gt;", the key HostProfileAnswerTemplate.getAnswerFile
      /// looks a requested input up by.
      /// </summary>
      public string getKey()
      {
         return profilePath + "-" + policyId;
      }

      /// <summary>
      /// A path without parameters uses the host profile's default.
      /// </summary>
      public bool isValid()
      {
         return parameters.Count > 0;
      }

      /// <summary>
      /// The port group's name, e.g. "ManagementNetwork" for "...-HostPortgroupProfile-ManagementNetwork".
      /// </summary>
      public string getHostPortGroup()
      {
         const string marker = "HostPortgroupProfile-";
         int index = profilePath.IndexOf(marker);
         return index < 0 ? profilePath : profilePath.Substring(index + marker.Length);
      }
   }
}
