/*
 * Fills the blank deferred parameters of a host profile answer file with per-host values. A host's
 * index is its IPv4 last-octet offset from a starting address, bounded by size. For each deferred
 * parameter whose "arrayKey-policyId" key is in profilePath, blank string values and zero integer
 * values are replaced from that path's parameter value for the index. getXML writes the stored
 * paths out as an ArrayOfProfileDeferredPolicyOptionParameter document.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VirtualInfrastructure;
using VmomiSupport;

namespace EvteTo.net.RBDAutomation.Types
{
    [Serializable]
    public class HostProfileAnswerTemplate
    {
        public Vmomi.Profile.Profile hostProfile;
        /// <summary>
        /// Keyed by "arrayKey-policyId", the same form getAnswerFile builds from each deferred
        /// parameter's input path.
        /// </summary>
        public Dictionary<string, ProfilePath> profilePath;
        public String startingIp;
        /// <summary>
        /// Largest accepted host index; an offset equal to size is still valid.
        /// </summary>
        public int size;

        public HostProfileAnswerTemplate(Vmomi.Profile.Profile _hostProfile, String _startingIp, int _size)
        {
            hostProfile = _hostProfile;
            startingIp = _startingIp;
            size = _size;
            // The path map starts empty and is filled by callers; until then getAnswerFile fills
            // nothing and getXML emits an empty obj element.
            profilePath = new Dictionary<string, ProfilePath>();
        }

        public int getHostIndex(String ip)
        {
            string[] startingAddr = this.startingIp.Split('.');
            string[] addr = ip.Split('.');

            int index = Convert.ToInt32(addr[3])
               - Convert.ToInt32(startingAddr[3]);
            // With size 4, an index of 4 is kept while 5 or -1 becomes -1. Differences in the
            // first three octets are not detected.
            if (index > size || index < 0)
                index = -1;
            return (index);
        }

        public Vmomi.Profile.Host.AnswerFile getAnswerFile(String ip, Vmomi.Profile.DeferredPolicyOptionParameterArray deferredPolicyOptionParameters)
        {
            // The IP is turned into an index first, so an out-of-range address passes -1 to the
            // index overload.
            return (getAnswerFile(getHostIndex(ip), deferredPolicyOptionParameters));
        }

        /// <summary>
        /// Mutates the given parameter array in place and returns a new answer file that points at
        /// that same array.
        /// </summary>
        public Vmomi.Profile.Host.AnswerFile getAnswerFile(int index, Vmomi.Profile.DeferredPolicyOptionParameterArray deferredPolicyOptionParameters)
        {
            string profilePathKey = string.Empty;
            Vmomi.Profile.Host.AnswerFile ret = Vmomi.Profile.Host.AnswerFile.NewInstance();

            foreach (Vmomi.Profile.DeferredPolicyOptionParameter param in deferredPolicyOptionParameters)
            {
                // When the path has no ArrayKey, the parent path's ArrayKey is used. For example,
                // "Management Network" with policy "IpAddressPolicy" gives the key "Management
                // Network-IpAddressPolicy".
                if (param.InputPath.ProfilePath.ArrayKey == null)
                    profilePathKey = param.InputPath.ProfilePath.Super.ArrayKey + "-" + param.InputPath.PolicyId;
                else
                    profilePathKey = param.InputPath.ProfilePath.ArrayKey + "-" + param.InputPath.PolicyId;

                //Skip this answerfile if its not one of those in the template
                if (!this.profilePath.ContainsKey(profilePathKey))
                {
                    foreach (Vmomi.KeyAnyValue parameter in param.Parameter)
                    {
                        if ((parameter.Value.GetType() == typeof(System.String) && ((String)parameter.Value).ToString() == String.Empty) ||
                        (parameter.Value.GetType() == typeof(System.Int32) && Convert.ToInt32(parameter.Value) == 0))
                        {
                        }
                    }
                    // Parameters of paths outside the template are left as received and still end
                    // up in the answer file.
                    continue;
                }

                /*Find the profile path in the data structure used to
                 * map the parameters under different policies to the host.
                 */
                ProfilePath path = this.profilePath[profilePathKey];

                // Each blank parameter's Key must exist in the path's parameters, otherwise the
                // dictionary indexer throws. The replacement value comes from that parameter for
                // this host index.
                foreach (Vmomi.KeyAnyValue parameter in param.Parameter)
                {
                    /*We check for empty parameters. Reason is that some parameters
                     * reside in XML attributes (not elements) and hence are not
                     * shown in the Answer File.
                     * The empty parameters are the attributes which are missing in
                     * the answer file but are in the host profile. Both of this
                     * together result into a failure in plan application.
                     * We fill with thiese values in those parameters to avoid the error.
                     */
                    if (parameter.Value.GetType() == typeof(System.String) && ((String)parameter.Value).ToString() == String.Empty)
                        parameter.Value = path.parameters[parameter.Key].value.getNext(index);
                    else if (parameter.Value.GetType() == typeof(System.Int32) && Convert.ToInt32(parameter.Value) == 0)
                        parameter.Value = path.parameters[parameter.Key].value.getNext(index);
                }
            }

            // The answer file carries every deferred parameter, including the ones skipped above.
            ret.UserInput = deferredPolicyOptionParameters;
            return ret;

        }

        /// <summary>
        /// Builds the XML by string concatenation, one element per profile path that has at least
        /// one parameter.
        /// </summary>
        public String getXML()
        {
            String line = "<ProfileDeferredPolicyOptionParameter xsi:type=\"ProfileDeferredPolicyOptionParameter\">\n";
            StringBuilder ret = new StringBuilder("<?xml version=\"1.0\"?>");
            ret.AppendLine("<obj xsi:type=\"ArrayOfProfileDeferredPolicyOptionParameter\" versionId=\"5.0\" xmlns=\"urn:vim25\" " +
               "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" " +
               "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");

            foreach (ProfilePath profpath in profilePath.Values)
            {
                String InputProfile = String.Empty;
                StringBuilder para = null;

                // Both IP policies map to the port group's ipConfig, MAC to the port group itself
                // and host name to dnsConfig. Any other policyId leaves the profilePath element
                // out.
                switch (profpath.policyId)
                {
                    case "Ip6AddressPolicy":
                        InputProfile = String.Format(
                           "<profilePath>network.hostPortGroup[\"{0}\"].ipConfig</profilePath>\n",
                           profpath.profilePath);
                        break;
                    case "IpAddressPolicy":
                        InputProfile = String.Format(
                              "<profilePath>network.hostPortGroup[\"{0}\"].ipConfig</profilePath>\n",
                              profpath.profilePath);
                        break;
                    case "MacAddressPolicy":
                        InputProfile = String.Format(
                              "<profilePath>network.hostPortGroup[\"{0}\"]</profilePath>\n",
                              profpath.profilePath);
                        break;
                    case "HostNamePolicy":
                        InputProfile = "<profilePath>network.dnsConfig</profilePath>\n";
                        break;
                }
                String head = "<inputPath>\n" + String.Format("<policyId>{0}</policyId>\n",
                   profpath.policyId) + InputProfile + "</inputPath>\n";
                // A path with no parameters is skipped entirely, including its inputPath.
                if (profpath.parameters.Count > 0)
                {
                    para = new StringBuilder();
                    foreach (ProfileParameter parameter in profpath.parameters.Values)
                    {
                        // Every value is typed as xsd:string, whatever the parameter's kind.
                        para.AppendFormat("<parameter>\n<key>{0}</key>\n<value xsi:type=\"xsd:string\">{1}</value></parameter>\n",
                           parameter.name, parameter.value.ToString());
                    }

                    ret.AppendLine(line + head + para.ToString());
                    ret.AppendLine("</ProfileDeferredPolicyOptionParameter>");
                }
            }
            ret.AppendLine("</obj>");
            return ret.ToString();
        }

    }
}
