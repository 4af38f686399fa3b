using System;
using VirtualInfrastructure;
namespace EvteTo.net.RBDAutomation.Types
{
    [Serializable]
    public class ProfileParameterValueMacRange : ProfileParameterValue
    {
        public const string key = "mac";
        public string startingMacAddress;
        /// <summary>
        /// Simple calculator for getting the next mac address
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string getNext(int index)
        {
            try
            {
                // The address must have six colon-separated hex parts. Fewer parts or invalid hex
                // throws.
                string[] macaddress = startingMacAddress.Split(':');
                byte nextbyte = Convert.ToByte(macaddress[5], 16);
                // Convert.ToByte throws for an index outside 0..255. Adding to 0xFA with index 10
                // gives 0x04 and a carry of one into the byte before.
                int sum = nextbyte + Convert.ToByte(index);
                nextbyte = (byte)sum;
                string lastIdx = string.Format("{0:X}", nextbyte);
                // The carry goes on into each earlier byte that wraps past 0xFF too.
                for (int i = 4; i >= 0 && sum > byte.MaxValue; i--)
                {
                    sum = Convert.ToByte(macaddress[i], 16) + 1;
                    macaddress[i] = string.Format("{0:X2}", (byte)sum);
                }
                if (lastIdx.Length == 1)
                    lastIdx = '0' + lastIdx;

                return string.Format("{0}:{1}:{2}:{3}:{4}:{5}", macaddress[0], macaddress[1], macaddress[2], macaddress[3], macaddress[4], lastIdx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public string getRange(int max)
        {
            // The upper bound is the address at offset max, so with a last byte of 10 and max 5
            // the range ends at 0F.
            return string.Format("From:{0}  To:{1}", startingMacAddress, getNext(max));
        }
        public ProfileParameterValueMacRange(string _startingMacAddress)
        {
            set(_startingMacAddress);
        }
        public ProfileParameterValueMacRange()
        {
            startingMacAddress = string.Empty;
        }
        public void set(string _startingMacAddress)
        {
            startingMacAddress = _startingMacAddress;
        }
        public override string ToString()
        {
            return startingMacAddress;
        }
    }
}
