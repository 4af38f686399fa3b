/*
 * Bit flags for API versions; All sets every bit, matching any combination.
 */
using System;

namespace EvteTo.net.RBDAutomation.Interop
{
   [Flags]
   public enum ApiVersion
   {
      All = -1,
      Api20 = 1,
      Api25 = 2,
      Api40 = 4,
      Api41 = 8,
      Api50 = 16
   }
}
