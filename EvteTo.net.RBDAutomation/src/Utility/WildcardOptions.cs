/*
 * Bit flags for wildcard matching; None is zero and the others combine.
 */
using System;

namespace EvteTo.net.RBDAutomation.Utility
{
   [Flags]
   public enum WildcardOptions
   {
      None = 0,
      Compiled = 1,
      IgnoreCase = 2,
      CultureInvariant = 4
   }
}
