/*
 * Interfaces for objects that carry a Uid, extended with an Id and, through NamedObject, a Name.
 */
using System;
using EvteTo.VIClient.Plugins2;
using EvteTo.net.RBDAutomation.Utility;

namespace EvteTo.net.RBDAutomation.Interop
{
   public interface VIObjectCore
   {
      String Uid { get; }
   }

   public interface VIObject : VIObjectCore, NamedObject
   {
      String Id { get; }
   }

}
