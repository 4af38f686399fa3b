using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace EvteTo.net.RBDAutomation.Utility
{
   /// <summary>
   /// Saves and loads a serializable object graph (generic collections included) to and from a file.
   /// </summary>
   public static class FileObject
   {
      public static void ObjectToFile(object obj, string fileName)
      {
         using (FileStream stream = File.Create(fileName))
            new BinaryFormatter().Serialize(stream, obj);
      }

      public static object FileToObject(string fileName)
      {
         using (FileStream stream = File.OpenRead(fileName))
            return new BinaryFormatter().Deserialize(stream);
      }
   }
}
