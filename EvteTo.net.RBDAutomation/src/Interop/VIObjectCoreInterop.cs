/*
 * Interfaces that add version conversion and a VIAutomation client on top of the Uid-bearing core,
 * and NamedObject, which exposes only a Name.
 */
using System;
using EvteTo.net.RBDAutomation.Utility;
using VmomiSupport;
using EvteTo.net.RBDAutomation.Types;

namespace EvteTo.net.RBDAutomation.Interop
{
   public interface VersionedObjectInterop
   {
      T ConvertToVersion<T>();
      Boolean IsConvertableTo(Type type);

   }

   public interface VIObjectCoreInterop : VIObjectCore, VersionedObjectInterop
   {
      VIAutomation Client { get; }

   }
   public interface NamedObject
   {
      String Name { get; }
   }
}
