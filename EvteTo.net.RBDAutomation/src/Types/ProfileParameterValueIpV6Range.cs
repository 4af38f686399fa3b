/*
 * Holds the first IPv6 address of a range and derives each host's address by adding its index to
 * the text after the last colon.
 */
using System;

namespace EvteTo.net.RBDAutomation.Types
{
    [Serializable]
    public class ProfileParameterValueIpV6Range : ProfileParameterValue
    {
        public const string key = "address";
        public string startingAddress = string.Empty;
        /// <summary>
        /// The starting address with index added to its last 16-bit group, without carry.
        /// </summary>
        public string getNext(int index)
        {
            // Everything up to and including the last colon is kept as is.
            int last = startingAddress.LastIndexOf(':');
            string group = startingAddress.Substring(last + 1);
            // An empty last group, as in "fe80::", counts as 0. The sum is written in lowercase
            // hex without leading zeros. For example, "fe80::a" with index 7 gives 10 + 7 = 17,
            // written "fe80::11".
            return startingAddress.Substring(0, last + 1) + (Convert.ToInt32(group == string.Empty ? "0" : group, 16) + index).ToString("x");
        }
        public string getRange(int max)
        {
            // The range runs from the starting address itself to the address at index max.
            return string.Format("From:{0}  To:{1}", startingAddress, getNext(max));
        }
        public ProfileParameterValueIpV6Range(string _startingAddress)
        {
            startingAddress = _startingAddress;
        }
        public ProfileParameterValueIpV6Range()
        {
        }
        public override string ToString()
        {
            return startingAddress;
        }
    }
}
