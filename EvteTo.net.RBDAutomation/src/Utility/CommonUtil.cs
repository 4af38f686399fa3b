/*
 * Turns name lists into case-insensitive wildcard matchers and tests values against them, and
 * splits a managed object id at its first dash into type and value.
 */
using System;
using System.Collections.Generic;

namespace EvteTo.net.RBDAutomation.Utility
{
   public static class CommonUtil
   {
      /// <summary>
      /// One case-insensitive wildcard pattern per name; none for null.
      /// </summary>
      public static List<WildcardPattern> CreateMatcher(string[] patterns)
      {
         List<WildcardPattern> ret = new List<WildcardPattern>();
         if (patterns != null)
            foreach (string pattern in patterns)
               ret.Add(new WildcardPattern(pattern, WildcardOptions.IgnoreCase));
         return ret;
      }

      /// <summary>
      /// True at the first pattern that matches; false for an empty list, so the list built from
      /// null patterns matches nothing.
      /// </summary>
      public static bool MatchAny(List<WildcardPattern> matcherList, string value)
      {
         foreach (WildcardPattern matcher in matcherList)
            if (matcher.IsMatch(value))
               return true;
         return false;
      }
   }

   public static class MoHelper
   {
      /// <summary>
      /// Splits an id at its first '-': "HostSystem-host-12" gives "HostSystem" and "host-12".
      /// </summary>
      public static void GetTypeAndValueById(string id, out string type, out string value)
      {
         int dash = id.IndexOf('-');
         // -1 (no dash) and 0 (leading dash, which would give an empty type) are both rejected.
         if (dash <= 0)
            throw new ArgumentException("Not a managed object id: " + id);
         type = id.Substring(0, dash);
         value = id.Substring(dash + 1);
      }
   }
}
