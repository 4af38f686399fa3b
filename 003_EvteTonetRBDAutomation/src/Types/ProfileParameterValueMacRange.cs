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
                // wraps to 0x04 unchecked.
                nextbyte = (byte)(nextbyte + Convert.ToByte(index));
                string lastIdx = string.Format("{0:X}", nextbyte);
                // Only the last byte is incremented; it wraps past 0xFF without carrying into
                // the other bytes (ineffective as long as the UI limits the range to 100.)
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
