/*
 * Copies a key and its values from a service profile rule into a serializable, read-only holder
 * with a readable string form.
 */
using System;
using ImagefactoryApi;

namespace EvteTo.net.ImageBuilder.Types
{
   [Serializable]
   public class ProfileRule
   {
      private string key;
      private string[] values;
      public ProfileRule(ImagefactoryApi.ImagefactoryPkgImageProfileProfileRule rule)
      {
         key = rule.key;
         values = rule.values;
      }

      public override String ToString()
      {
         // A key k with values a and b prints as k: [a, b].
         return String.Format("{0}: [{1}]", key, String.Join(", ", values));
      }

      public String Key
      {
         get { return key; }
      }
      public String[] Values
      {
         get { return values; }
      }
   }
}
