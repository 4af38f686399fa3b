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
      public void SampleDepotListsItsProfilesWithTheirPackages()
      {
         ImageBuilder builder = Connected();
         builder.ReConnectDepot(SampleDepot);
         Assert.Equal(1, builder.GetDepots().Count(d => d == SampleDepot));

         ImageProfile standard = Profile(builder, "Lab-5.0.0-standard");
         Assert.Equal("EvteTo", standard.Vendor);
         Assert.Equal("b5c3f0a2-0001-4c6e-9a57-5a0d00000001", standard.ProfileId);
         Assert.Equal("Base system with network and storage drivers", standard.Description);
         Assert.Equal(AcceptanceLevels.PartnerSupported, standard.AcceptanceLevel);
         Assert.True(standard.ReadOnly);
         Assert.Equal(new DateTime(2012, 3, 15, 10, 0, 0), standard.ModifiedTime);
         Assert.True(standard.StatelessReady);
         Assert.Equal(new[] { "base-system", "net-driver", "scsi-driver" }, standard.VibList.Select(v => v.Name));
         SoftwarePackage net = standard.VibList[1];
         Assert.Equal("EvteTo_bootbank_net-driver_1.2-1", net.Guid);
         Assert.Equal("Network adapter driver", net.Description);
         // The plug-in's tests connect a copy of the depot too, under another path.
         Assert.EndsWith("SampleDepot.zip!/payloads/net-driver.vib", net.SourceUrls.Single());

         ImageProfile agent = Profile(builder, "Lab-5.0.0-agent");
         Assert.False(agent.StatelessReady);
         Assert.Equal(4, agent.VibList.Length);
         Assert.False(Profile(builder, "Lab-5.0.0-no-storage").ReadOnly);

         // The service's profile goes through XmlSerializer (as PXE profile userdata) and back.
         XmlSerializer serializer = new XmlSerializer(typeof(ImagefactoryPkgImageProfile));
         StringWriter text = new StringWriter();
         serializer.Serialize(text, agent.ToWsdlImageProfile());
         ImageProfile back = new ImageProfile((ImagefactoryPkgImageProfile)serializer.Deserialize(new StringReader(text.ToString())));
         Assert.Equal(agent.VibList.Select(v => v.Guid), back.VibList.Select(v => v.Guid));
         Assert.False(back.StatelessReady);
      }

      [Fact]
      public void MissingOrUnreadableDepotRaisesDepotConnectError()
      {
         ImageBuilder builder = new ImageBuilder(new System.Collections.Hashtable());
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
         SoftwarePackage package = Profile(builder, "Lab-5.0.0-agent").VibList[3];
         string file = Path.GetTempFileName();
         Task task = IfServer.Instance.DepotManager.DownloadPackage(file, package.Guid, true);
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

      [Fact]
      public void ConfigManagerReadsBackWhatWasSet()
      {
         ConfigManager config = IfServer.Instance.ConfigManager;
         config.SetProxy("http://127.0.0.1:3128");
         config.SetRetries(5);
         config.SetTimeout(12);
         Assert.Equal("http://127.0.0.1:3128", config.GetProxy());
         Assert.Equal(5, config.GetRetries());
         Assert.Equal(12, config.GetTimeout());
      }

      [Fact]
      public void CloneHasTheNewValuesAndTheSourcesPackages()
      {
         ImageBuilder builder = Connected();
         ImageProfile source = Profile(builder, "Lab-5.0.0-agent");
         ImageProfile clone = builder.CloneProfile(source, "Lab-clone", "Me", "cloned", AcceptanceLevels.EvteToAccepted, true);

         ImageProfile listed = Profile(builder, "Lab-clone");
         Assert.Equal(clone.ProfileId, listed.ProfileId);
         Assert.NotEqual(source.ProfileId, listed.ProfileId);
         Assert.Equal("Me", listed.Vendor);
         Assert.Equal("cloned", listed.Description);
         Assert.Equal(AcceptanceLevels.EvteToAccepted, listed.AcceptanceLevel);
         Assert.True(listed.ReadOnly);
         Assert.False(listed.StatelessReady);
         Assert.Equal(source.VibList.Select(v => v.Guid), listed.VibList.Select(v => v.Guid));
         Assert.Equal("Partner", Profile(builder, "Lab-5.0.0-agent").Vendor);
      }

      [Fact]
      public void ProfileRuleToStringListsItsValues()
      {
         ImagefactoryPkgImageProfileProfileRule rule = new ImagefactoryPkgImageProfileProfileRule();
         rule.key = "vendor";
         rule.values = new[] { "a", "b" };
         Assert.Equal("vendor: [a, b]", new ProfileRule(rule).ToString());
      }
   }
}
