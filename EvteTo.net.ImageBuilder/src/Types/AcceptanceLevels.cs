/*
 * Names the acceptance levels, with none as the enum's zero default.
 */
namespace EvteTo.net.ImageBuilder.Types
{
   public enum AcceptanceLevels
   {
      none,
      EvteToCertified,
      EvteToAccepted,
      PartnerSupported,
      CommunitySupported
   }
}
