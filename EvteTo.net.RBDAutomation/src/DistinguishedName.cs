using System;
using EvteTo.net.RBDAutomation.Resources;

namespace EvteTo.net.RBDAutomation
{
   /// <summary>
   /// Uids of the form "/root/type=value/type=value/": an object's Uid is one RDN below the Uid
   /// of its connection.
   /// </summary>
   public static class DistinguishedName
   {
      public static string AppendRdn(string dn, string rdnType, string rdnValue)
      {
         if (string.IsNullOrEmpty(rdnType) || rdnType.IndexOf('=') >= 0 || (rdnType + rdnValue).IndexOf('/') >= 0)
            throw new ArgumentException(Strings.Sdk_Types_10_DistinguishedName_BadRdn);
         return dn.TrimEnd('/') + "/" + rdnType + "=" + rdnValue + "/";
      }

      /// <summary>
      /// The DN without its last RDN.
      /// </summary>
      public static string GetConnectionDn(string dn)
      {
         string trimmed = dn.TrimEnd('/');
         return trimmed.Substring(0, trimmed.LastIndexOf('/') + 1);
      }

      /// <summary>
      /// The value of the last RDN, e.g. "HostSystem-host-12".
      /// </summary>
      public static string GetRdnValue(string dn)
      {
         string trimmed = dn.TrimEnd('/');
         string rdn = trimmed.Substring(trimmed.LastIndexOf('/') + 1);
         if (rdn.IndexOf('=') <= 0)
            throw new ArgumentException(Strings.Sdk_Types_10_DistinguishedName_BadRdn);
         return rdn.Substring(rdn.IndexOf('=') + 1);
      }
   }
}
