using System;

namespace EvteTo.net.RBDAutomation.Types
{
    [Serializable]
    public class ProfileParameterValueHostName : ProfileParameterValue
    {
        public const string key = "hostName";
        public string prefix = string.Empty;
        public int startingNumber;
        /// <summary>
        /// The prefix followed by the starting number plus index, e.g. "esx" and 10 give "esx12"
        /// for index 2.
        /// </summary>
        public string getNext(int index)
        {
            return prefix + (startingNumber + index);
        }
        public string getRange(int max)
        {
            return string.Format("From:{0}  To:{1}", getNext(0), getNext(max));
        }
        public ProfileParameterValueHostName()
        {
        }
        public override string ToString()
        {
            return getNext(0);
        }
    }
}
