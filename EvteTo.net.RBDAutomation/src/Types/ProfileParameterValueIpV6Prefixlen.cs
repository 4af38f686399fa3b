using System;

namespace EvteTo.net.RBDAutomation.Types
{
    [Serializable]
    public class ProfileParameterValueIpV6Prefixlen : ProfileParameterValue
    {
        public const string key = "prefixlen";
        public int prefixlen;
        /// <summary>
        /// The prefix length is the same for every host, so index and max are ignored.
        /// </summary>
        public string getNext(int index)
        {
            return prefixlen.ToString();
        }
        public string getRange(int max)
        {
            return prefixlen.ToString();
        }
        public ProfileParameterValueIpV6Prefixlen(decimal _prefixlen)
        {
            prefixlen = (int)_prefixlen;
        }
        public ProfileParameterValueIpV6Prefixlen()
        {
        }
        public override string ToString()
        {
            return prefixlen.ToString();
        }
    }
}
