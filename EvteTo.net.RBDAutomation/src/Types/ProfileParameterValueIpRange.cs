/*
 * Holds the first IPv4 address of a range and derives the address for each host from its index.
 */
using System;

namespace EvteTo.net.RBDAutomation.Types
{
    [Serializable]
    public class ProfileParameterValueIpRange : ProfileParameterValue
    {
        public const string key = "address";
        public string startingAddress = string.Empty;
        /// <summary>
        /// The starting address with index added to its last octet, without carry (the UI limits
        /// the range to 100).
        /// </summary>
        public string getNext(int index)
        {
            // The address must split into at least four dot-separated parts with a numeric fourth
            // one; otherwise indexing or Convert throws.
            string[] octets = startingAddress.Split('.');
            octets[3] = (Convert.ToInt32(octets[3]) + index).ToString();
            return string.Join(".", octets);
        }
        public string getRange(int max)
        {
            return string.Format("From:{0}  To:{1}", startingAddress, getNext(max));
        }
        public ProfileParameterValueIpRange(string _startingAddress)
        {
            startingAddress = _startingAddress;
        }
        public ProfileParameterValueIpRange()
        {
        }
        public override string ToString()
        {
            return startingAddress;
        }
    }
}
