/*
 * Tests the image builder on the sample depot zip in the output folder: reconnecting, a profile
 * round trip through the service's XML type, connect errors and a package download task. Each test
 * makes its own builder over an empty hashtable, while the download goes through the process-wide
 * IfServer.Instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using EvteTo.net.ImageBuilder;
using EvteTo.net.ImageBuilder.Impl;
using EvteTo.net.ImageBuilder.Types;
using ImagefactoryApi;
using Xunit;

// The stand-ins keep process-wide state (one image factory service, ...): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoDeploy.Tests
{
   public class ImageBuilderTests
   {
      /// <summary>
      /// LoadedPlugin copies this file into each settings folder and lists its URL as a network
      /// depot.
      /// </summary>
      public static readonly string SampleDepot =
         Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleDepot.zip");

      private static ImageBuilder Connected()
      {
         ImageBuilder builder = new ImageBuilder(new System.Collections.Hashtable());
         builder.ReConnectDepot(SampleDepot);
         return builder;
      }

      private static ImageProfile Profile(ImageBuilder builder, string name)
      {
         return builder.GetProfiles().First(p => p.Name == name);
      }

      [Fact]
      public void ReconnectedDepotIsListedOnceAndAProfileSurvivesItsXml()
      {
         ImageBuilder builder = Connected();
         builder.ReConnectDepot(SampleDepot);
         // Reconnecting the same path must not add a second entry to the depot list.
         Assert.Equal(1, builder.GetDepots().Count(d => d == SampleDepot));

         ImageProfile agent = Profile(builder, "Lab-5.0.0-agent");
         // The service's profile goes through XmlSerializer (as PXE profile userdata) and back.
         XmlSerializer serializer = new XmlSerializer(typeof(ImagefactoryPkgImageProfile));
         StringWriter text = new StringWriter();
         serializer.Serialize(text, agent.ToWsdlImageProfile());
         ImageProfile back = new ImageProfile((ImagefactoryPkgImageProfile)serializer.Deserialize(new StringReader(text.ToString())));
         // Package Guids must come back in the same order, and StatelessReady reads false after
         // the round trip.
         Assert.Equal(agent.VibList.Select(v => v.Guid), back.VibList.Select(v => v.Guid));
         Assert.False(back.StatelessReady);
      }

      [Fact]
      public void MissingOrUnreadableDepotRaisesDepotConnectError()
      {
         ImageBuilder builder = new ImageBuilder(new System.Collections.Hashtable());
         // A fresh Guid name gives a path that does not exist; the second file exists but is plain
         // text, and failing to read it keeps it out of the depot list.
         string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
         Assert.Throws<DepotConnectError>(() => builder.ReConnectDepot(missing));
         string unreadable = Path.GetTempFileName();
         File.WriteAllText(unreadable, "not a zip");
         Assert.Throws<DepotConnectError>(() => builder.ReConnectDepot(unreadable));
         Assert.DoesNotContain(unreadable, builder.GetDepots());
      }

      [Fact]
      public void PackageDownloadsIntoAFileAndItsTaskReports()
      {
         ImageBuilder builder = Connected();
         // Index 3 of the agent profile's packages is the one whose payload text is checked below.
         SoftwarePackage package = Profile(builder, "Lab-5.0.0-agent").VibList[3];
         string file = Path.GetTempFileName();
         Task task = IfServer.Instance.DepotManager.DownloadPackage(file, package.Guid, true);
         // WaitUntilDone returns normally on success; on failure it throws, and the task still
         // reports Done, with the error text and no result.
         task.WaitUntilDone();
         Assert.True(task.Done);
         Assert.Null(task.Error);
         Assert.Equal(file, task.Result);
         Assert.Equal("payload of host-agent\n", File.ReadAllText(file));

         Task failed = IfServer.Instance.DepotManager.DownloadPackage(file, "no-such-package", true);
         Assert.ThrowsAny<Exception>(() => failed.WaitUntilDone());
         Assert.True(failed.Done);
         Assert.Contains("no-such-package", failed.Error.localizedMessage);
         Assert.Null(failed.Result);
      }
   }
}
