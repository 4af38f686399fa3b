using System;
using VirtualInfrastructure;
using System.Net;

namespace EvteTo.net.RBDAutomation.Types
{
    /// <summary>
    /// Not to be confused with Net.IPAddress! This one is used for the GUI and to set/get
    /// the values from ProfileParameterValue.value
    /// </summary>
    [Serializable]
    public class ProfileParameterValueIpMask : ProfileParameterValue
    {
        public const string key = "subnetmask";
		public string mask;
		/// <summary>
		/// A mask is the same for every host in a range, so index and max are ignored.
		/// </summary>
		public string getNext(int index)
		{
			return mask;
		}
		public string getRange(int max)
		{
				// Returns the mask alone, unlike the MAC range which shows From and To bounds.
				return mask;
		}
        public ProfileParameterValueIpMask(string _mask)
        {
            set(_mask);
        }
        public ProfileParameterValueIpMask()
        {
            mask = string.Empty;
        }
        public void set(string _mask)
        {
            mask = _mask;
        }
        public override string ToString()
        {
            return mask;
        }
    }
}
