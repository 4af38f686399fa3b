/*
 * Builds an image profile whose uid identifies it by vendor, name and the combined GUIDs of its
 * packages, and which displays as its name.
 */
using System;
using System.Text;
using EvteTo.net.ImageBuilder.Types;
using EvteTo.net.RBDAutomation.Interop;

namespace EvteTo.net.RBDAutomation.Types {
   [Serializable]
   public class RemoteImageProfile : ImageProfile, VIObjectCore {

      private string _uid;
      public RemoteImageProfile(ImagefactoryApi.ImagefactoryPkgImageProfile imgProfile)
         : base(imgProfile) {

         string guidString = "";
         // GUIDs are concatenated in list order, so the same packages in another order give a
         // different hash.
         foreach (SoftwarePackage sp in VibList) {
            guidString += sp.Guid;
         }

         System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
         byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(guidString));
         StringBuilder sBuilder = new StringBuilder();

         for (int i = 0; i < hash.Length; i++) {
            // Each byte becomes two lowercase hex digits, giving a 32-character digest in the uid.
            sBuilder.Append(hash[i].ToString("x2"));
         }
         _uid = String.Format("ip-{0}-{1}-{2}", Vendor, Name, sBuilder.ToString());
      }

      public string Uid {
         get { return _uid; }
      }

      public override string ToString() {
         return Name;
      }
   }
}
