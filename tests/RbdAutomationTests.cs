using System;
using System.Collections.Generic;
using System.Linq;
using EvteTo.net.RBDAutomation;
using EvteTo.net.RBDAutomation.Types;
using Xunit;

namespace AutoDeploy.Tests
{
   /// <summary>
   /// The Auto Deploy library (003) against the stand-in servers, through the calls the plug-in makes.
   /// </summary>
   public class RbdAutomationTests : IDisposable
   {
      /// <summary>
      /// The profile path key of the management network port group, used by both the MAC path and
      /// the IP path of the template.
      /// </summary>
      private const string ManagementNetwork = "key-vim-profile-host-HostPortgroupProfile-ManagementNetwork";
      /// <summary>
      /// xUnit creates a new instance for each test, so every test gets its own servers and
      /// settings folder.
      /// </summary>
      private readonly StandInServers servers = new StandInServers();

      public void Dispose()
      {
         servers.Dispose();
      }

      internal static RbdApi.RulePattern[] Patterns(params string[] attributesAndPatterns)
      {
         // Arguments are read in pairs, so ("vendor", "HP", "model", "X") gives two patterns; an
         // odd trailing argument is dropped by the integer division. Every pattern gets type
         // "none".
         return Enumerable.Range(0, attributesAndPatterns.Length / 2).Select(i =>
            new RbdApi.RulePattern { attribute = attributesAndPatterns[2 * i], pattern = attributesAndPatterns[2 * i + 1], type = "none" }).ToArray();
      }

      private static ProfilePath Path(ProfilePathType type, string profilePath, string policyId, params ProfileParameter[] parameters)
      {
         ProfilePath path = new ProfilePath(type, profilePath, policyId, true);
         foreach (ProfileParameter parameter in parameters)
            path.parameters.Add(parameter.name, parameter);
         return path;
      }

      /// <summary>
      /// Host name, MAC and IPv4 address for hosts .11 to .13 of the management network, as the
      /// answer template form builds it.
      /// </summary>
      internal static HostProfileAnswerTemplate Template(Vmomi.Profile.Profile profile)
      {
         HostProfileAnswerTemplate template = new HostProfileAnswerTemplate(profile, "192.168.10.11", 2);
         foreach (ProfilePath path in new[] {
            Path(ProfilePathType.hostname, "network.dnsConfig", "HostNamePolicy",
               new ProfileParameter("hostName", new ProfileParameterValueHostName { prefix = "esx", startingNumber = 1 })),
            Path(ProfilePathType.mac, ManagementNetwork, "MacAddressPolicy",
               new ProfileParameter("mac", new ProfileParameterValueMacRange("00:50:56:0b:00:11"))),
            Path(ProfilePathType.ip, ManagementNetwork, "IpAddressPolicy",
               new ProfileParameter("address", new ProfileParameterValueIpRange("192.168.10.111")),
               new ProfileParameter("subnetmask", new ProfileParameterValueIpMask("255.255.255.0"))) })
            template.profilePath.Add(path.getKey(), path);
         return template;
      }

      [Fact]
      public void DeployRulesAndTheLiveRuleSetComeBackWithTheirItemsAndPatterns()
      {
         RbdClient client = servers.Connect();
         Vmomi.Profile.Profile profile = StandInServers.Find<Vmomi.Profile.Profile>(client, "IPv6 profile");
         Vmomi.Folder folder = StandInServers.Find<Vmomi.Folder>(client, "Spare");
         // The null item is not kept: this rule later reads back with the profile as its only
         // item. Only the HP rule is activated.
         client.CreateDeployRule("Dell hosts", Patterns("vendor", "Dell Inc."), new object[] { profile, null });
         DeployRule hp = client.CreateDeployRule("HP hosts", Patterns("vendor", "HP", "model", "ProLiant DL360p Gen8", "model", "DL380,x"), new object[] { folder });
         client.ActivateDeployRule(hp);

         // A null name list returns every rule; the names are sorted because the order is not
         // fixed.
         Assert.Equal(new[] { "Dell hosts", "HP hosts" }, client.GetDeployRule(null).Select(rule => rule.Name).OrderBy(name => name));
         // Name patterns take wildcards and ignore case, so "hp*" finds "HP hosts".
         Assert.Equal(hp.Uid, client.GetDeployRule(new[] { "hp*" }).Single().Uid);
         Assert.Equal(hp.Uid, client.GetLiveRuleSet().RuleList.Single().Uid);
         // Assert.Same shows that ItemList resolves to the same inventory object that Find
         // returned.
         Assert.Same(profile, client.GetDeployRule(new[] { "Dell hosts" }).Single().ItemList.Single());
         Assert.Same(folder, hp.ItemList.Single());
         // Both model patterns are merged into one "model=" entry joined by a comma, and the comma
         // inside "DL380,x" is escaped as "\,".
         Assert.Equal("vendor=HP ,model=ProLiant DL360p Gen8,DL380\\,x", hp.PatternListToString());
         // The RTF form puts each pattern on its own line with \par and \tab, and leaves the comma
         // in "DL380,x" unescaped.
         Assert.Equal("vendor=HP \\par \\tab \\tab     model=ProLiant DL360p Gen8 \\par \\tab \\tab     model=DL380,x", hp.PatternListToRtf());
         Assert.Null(client.GetLiveRuleSet().Parent);

         // Items that failed to convert while the server was away are converted again on the next read.
         RemoteImageProfile image = StandInServers.ImageProfile("Lab-5.0.0-no-storage");
         DeployRule imaged = client.CreateDeployRule("Imaged hosts", Patterns("vendor", "HP"), new object[] { image });
         // Only the pattern list is read before the disconnect, so the item list is first read
         // while the server is away.
         imaged.PatternListToString();
         client.RbdConnectivityService.Disconnect(false);
         Assert.Throws<DeployAutomationError>(() => imaged.ItemList);
         // The second read throws again, so a failed conversion is not kept as a result.
         Assert.Throws<DeployAutomationError>(() => imaged.ItemList);
         client.RbdConnectivityService.Connect();
         // After the reconnect, the same read converts the item and returns the image profile with
         // its Uid.
         Assert.Equal(image.Uid, ((RemoteImageProfile)imaged.ItemList.Single()).Uid);
      }

      [Fact]
      public void HostsAreTestedAndRepairedAgainstTheirMatchingRules()
      {
         RbdClient client = servers.Connect();
         Vmomi.HostSystem esx01 = StandInServers.Find<Vmomi.HostSystem>(client, "esx01.lab.local");
         DeployRule dell = client.CreateDeployRule("Dell hosts", Patterns("vendor", "Dell Inc."), new object[] {
            StandInServers.Find<Vmomi.Profile.Profile>(client, "IPv6 profile"), StandInServers.Find<Vmomi.Folder>(client, "Spare") });
         client.ActivateDeployRule(dell);
         // GetDeployRules(true) then returns the Dell rule for esx01 and no rule for esx03.
         pxeHostSystem dellHost = new pxeHostSystem(esx01, client);
         pxeHostSystem hpHost = new pxeHostSystem(StandInServers.Find<Vmomi.HostSystem>(client, "esx03.lab.local"), client);

         Assert.Equal(dell.Uid, dellHost.GetDeployRules(true).Single().Uid);
         Assert.Empty(hpHost.GetDeployRules(true));
         Assert.Null(dellHost.getImageProfile());
         // esx01 is not compliant; its test result lists two items, as many as the rule has (the
         // profile and the folder).
         Assert.Equal(DeployRuleCheckStatus.NonCompliant, dellHost.TestDeployRuleSetCompliance());
         Assert.Equal(2, dellHost.testResult.ItemList.Length);
         // A host matched by no rule counts as compliant.
         Assert.Equal(DeployRuleCheckStatus.Compliant, hpHost.TestDeployRuleSetCompliance());
         // A new client finds the saved result in the settings folder.
         Assert.Equal(DeployRuleCheckStatus.NonCompliant, new pxeHostSystem(esx01, servers.Connect()).deployRuleCheckStatus);

         Assert.Equal(DeployRuleCheckStatus.Compliant, dellHost.RepairDeployRuleSetCompliance());
         Assert.Equal(DeployRuleCheckStatus.Compliant, dellHost.TestDeployRuleSetCompliance());
      }

      [Fact]
      public void ApplyingImageProfilesUploadsEachPackageOnce()
      {
         RbdClient client = servers.Connect();
         RemoteImageProfile standard = StandInServers.ImageProfile("Lab-5.0.0-standard");
         RemoteImageProfile noStorage = StandInServers.ImageProfile("Lab-5.0.0-no-storage");
         List<string> uploads = new List<string>();
         // Only messages beginning "Uploaded" are counted. UploadMessage is static, so the handler
         // is removed in finally to keep it out of later tests.
         UploadMessageEventHandler onMessage = message => { if (message.StartsWith("Uploaded")) uploads.Add(message); };
         RbdClient.UploadMessage += onMessage;
         try
         {
            pxeHostSystem esx01 = new pxeHostSystem(StandInServers.Find<Vmomi.HostSystem>(client, "esx01.lab.local"), client);
            esx01.ApplyESXImageProfile(standard);
            // One upload per VIB of the profile.
            Assert.Equal(standard.VibList.Length, uploads.Count);
            Assert.All(standard.VibList, vib => Assert.NotNull(client.WaiterManager.CacheContentBaseUrl("vib", vib.Guid)));

            Vmomi.HostSystem esx02 = StandInServers.Find<Vmomi.HostSystem>(client, "esx02.lab.local");
            new pxeHostSystem(esx02, client).ApplyESXImageProfile(noStorage);
            // The count is unchanged, so no VIB was uploaded again for noStorage.
            Assert.Equal(standard.VibList.Length, uploads.Count);
            Assert.Equal(standard.Uid, esx01.getImageProfile().Uid);
            Assert.Equal(noStorage.Uid, client.GetVMHostImageProfile(esx02).Uid);
         }
         finally
         {
            RbdClient.UploadMessage -= onMessage;
         }
      }

      [Fact]
      public void PxeProfilesAreFoundByNameAndWildcard()
      {
         RbdClient client = servers.Connect();
         RemoteImageProfile standard = StandInServers.ImageProfile("Lab-5.0.0-standard");
         RemoteImageProfile noStorage = StandInServers.ImageProfile("Lab-5.0.0-no-storage");
         // Converting each image profile registers it on the server as a PXE profile.
         RbdHelper.ConvertToRbdMoRef(client, standard);
         RbdHelper.ConvertToRbdMoRef(client, noStorage);

         Assert.Equal(2, client.PxeProfileManager.GetProfilesByName(null).Count);
         Assert.Equal(standard.Name, client.PxeProfileManager.GetProfilesByName(new[] { standard.Uid }).Single().ImageProfile.Name);
         // PXE profile names are the image profile Uids, as the next check shows, so "IP-*"
         // matches both profiles and "*-no-storage-*" matches only one.
         Assert.Equal(2, client.PxeProfileManager.GetProfilesByName(new[] { "IP-*" }).Count);
         Assert.Equal(noStorage.Uid, client.PxeProfileManager.GetProfilesByName(new[] { "*-no-storage-*" }).Single().Name);
      }

      [Fact]
      public void ValueGeneratorsGiveEachHostItsValue()
      {
         // Step 4 from .111 gives .115.
         Assert.Equal("192.168.10.115", new ProfileParameterValueIpRange("192.168.10.111").getNext(4));
         // getRange(2) spans the start and two more values: .111 to .113.
         Assert.Equal("From:192.168.10.111  To:192.168.10.113", new ProfileParameterValueIpRange("192.168.10.111").getRange(2));
         // IPv6 steps count in hexadecimal: ::a is 10, and 10 + 6 = 16, which is ::10.
         Assert.Equal("2001:db8::10", new ProfileParameterValueIpV6Range("2001:db8::a").getNext(6));
         Assert.Equal("From:2001:db8::a  To:2001:db8::c", new ProfileParameterValueIpV6Range("2001:db8::a").getRange(2));
         // The prefix length stays 64 whatever the step.
         Assert.Equal("64", new ProfileParameterValueIpV6Prefixlen(64m).getNext(5));
         // Starting at 7, a range of 2 gives esx7 to esx9.
         Assert.Equal("From:esx7  To:esx9", new ProfileParameterValueHostName { prefix = "esx", startingNumber = 7 }.getRange(2));
         // The step carries across bytes: 0xfa + 10 = 0x104, so the last byte becomes 04 and the
         // fifth goes from 00 to 01.
         Assert.Equal("00:50:56:0b:01:04", new ProfileParameterValueMacRange("00:50:56:0b:00:fa").getNext(10));
      }
   }
}
