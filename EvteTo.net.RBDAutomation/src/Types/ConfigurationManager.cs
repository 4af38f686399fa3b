/*
 * Fetches an HTML extension-info page from the server address returned for "www", passing the VIM
 * session key, and fills the string properties from its table cells. getInfo reads the whole
 * response as ASCII, splits it on td tags, and takes the cell after each known label as that
 * label's value. Properties stay null until set, and keep earlier values for labels missing from
 * the page.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Security;
using System.IO;
namespace EvteTo.net.RBDAutomation.Types
{
    public class ConfigurationManager : RbdBaseManager
    {
        #region Properties
        private string _biosDhcpFileName;
        public string biosDhcpFileName
        {
            get { return _biosDhcpFileName; }
            set { _biosDhcpFileName = value; }
        }
        private string _efiDhcpFileName;
        public string efiDhcpFileName
        {
            get { return _efiDhcpFileName; }
            set { _efiDhcpFileName = value; }
        }
        /// <summary>
        /// Set from either the gPXE or the iPXE label, whichever the page shows.
        /// </summary>
        private string _gPxeBootUrl;
        public string gPxeBootUrl
        {
            get { return _gPxeBootUrl; }
            set { _gPxeBootUrl = value; }
        }
        private string _hostBootCfgUrl;
        public string hostBootCfgUrl
        {
            get { return _hostBootCfgUrl; }
            set { _hostBootCfgUrl = value; }
        }
        private string _cacheSize;
        public string cacheSize
        {
            get { return _cacheSize; }
            set { _cacheSize = value; }
        }
        private string _cacheSpaceInUse;
        public string cacheSpaceInUse
        {
            get { return _cacheSpaceInUse; }
            set { _cacheSpaceInUse = value; }
        }
        /// <summary>
        /// Derived from the host part of the boot URL, not read from its own cell.
        /// </summary>
        private string _autodeployHostName;
        public string AutodeployHostName
        {
            get { return _autodeployHostName; }
            set { _autodeployHostName = value; }
        }
        #endregion
        #region Constructor
        public ConfigurationManager(RbdClient client)
           : base(client)
        {
        }
        #endregion
        #region Methods
        public bool getInfo()
        {
            try
            {
                String serverAddress = _rbdClient.RbdConnectivityService.FindServerAddress("www");

                // The address is joined to the path with no separator added, so the URL is well
                // formed only if the address ends with "/".
                String extensionInfoUrl = String.Format("{0}rbd/extension-info?&vimSessionKey={1}",
                    serverAddress,
                    _rbdClient.VimClient.key);




                StringBuilder sb = new StringBuilder();
                byte[] buf = new byte[8192];
                HttpWebRequest req = (HttpWebRequest)
                   WebRequest.Create(extensionInfoUrl);
                using (HttpWebResponse response = (HttpWebResponse)
                   req.GetResponse())
                using (Stream resStream = response.GetResponseStream())
                {
                    string tempString = null;
                    int count = 0;
                    do
                    {
                        // Read returns 0 only at end of stream, which ends the loop; each chunk is
                        // decoded on its own, and non-ASCII bytes become "?".
                        count = resStream.Read(buf, 0, buf.Length);
                        if (count != 0)
                        {
                            tempString = Encoding.ASCII.GetString(buf, 0,
                               count);
                            sb.Append(tempString);
                        }
                    }
                    while (count > 0); // any more data to read?
                }


                // For example, "<tr><td>Cache Size:</td><td>2 GB</td></tr>" yields "<tr>", "Cache
                // Size:", "2 GB" and "</tr>"; RemoveEmptyEntries drops the empty piece between
                // adjacent tags.
                String[] arrConfiguration = sb.ToString().Split(new String[] { "<td>", "</td>" }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < arrConfiguration.Length; i++)
                {
                    // Pieces that still hold markup, such as "<tr>", cannot be labels or values
                    // here.
                    if (arrConfiguration[i].Contains("<"))
                        continue;
                    switch (arrConfiguration[i])
                    {
                        case "BIOS DHCP File Name:":
                            // The pre-increment consumes the value cell so it is not tested as a
                            // label; a label in the last cell throws, and getInfo returns false.
                            biosDhcpFileName = arrConfiguration[++i];
                            break;
                        case "EFI DHCP File Name:":
                            efiDhcpFileName = arrConfiguration[++i];
                            break;
                        case "gPXE Boot URL:":
                        case "iPXE Boot URL:":
                            gPxeBootUrl = arrConfiguration[++i];

                            // A relative or malformed URL makes the Uri constructor throw, so
                            // getInfo returns false.
                            AutodeployHostName = new Uri(gPxeBootUrl).Host;

                            hostBootCfgUrl = gPxeBootUrl.Replace("tramp", "host");
                            break;
                        case "Cache Size:":
                            cacheSize = arrConfiguration[++i];
                            break;
                        case "Cache Space In-Use:":
                            // Only "&lt;" is unescaped; other HTML entities stay as they are.
                            cacheSpaceInUse = arrConfiguration[++i].Replace("&lt;", "<");
                            break;

                        default:

                            break;
                    }
                }
                return true;
            }
            catch { return false; }
        }
        #endregion

    }
}
