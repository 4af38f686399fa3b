/*
 * Keeps one RbdClient per connection id in a static dictionary. GetRbdClient creates and registers
 * a client, GetConnectedRbdClient looks it up, and the Dispose overloads remove and disconnect it.
 */
using System.Collections.Generic;
using EvteTo.net.RBDAutomation.Types;

namespace EvteTo.net.RBDAutomation
{
	public static class RbdClientManager
	{
		private const float VI_API_50_VERSION = 5.0f;
		private static readonly Dictionary<string, RbdClient> mRbdClientCache = new Dictionary<string, RbdClient>();

		public static RbdClient GetConnectedRbdClient(VIAutomation vimClient)
		{
			string key = vimClient.ConnectionId;
    		// Returns null until GetRbdClient has registered a client for this connection.
    		if (mRbdClientCache.ContainsKey(key))
    		{
    			RbdClient client = mRbdClientCache[key];
    			return client;
    		}
    		return null;
		}

		internal static void RegisterRbdClient(string key, RbdClient client)
		{
			// The client is cached before connecting, so one whose Connect throws stays cached
			// with valid set to false instead of raising; any earlier entry under the key is
			// overwritten.
			mRbdClientCache[key] = client;
			try
			{
				client.RbdConnectivityService.Connect();
			}
			catch
			{
				client.valid = false;
			}
		}

		internal static void UnregisterRbdClient(string key, RbdClient client)
		{
			mRbdClientCache.Remove(key);
			client.RbdConnectivityService.Disconnect(false);
		}
		public static RbdClient GetRbdClient(VIAutomation vimClient, string path)
		{
			Vmomi.AboutInfo about = vimClient.serviceInstanceContent.About;
			var client = new RbdClient(vimClient, path);
			RegisterRbdClient(vimClient.ConnectionId, client);
			return client;
		}

		public static void DisposeRbdClient(RbdClient client)
		{
			UnregisterRbdClient(client.ConnectionId, client);
		}
		public static void DisposeRbdClient(VIAutomation vimClient)
		{
			// The indexer throws KeyNotFoundException if no client is cached for this connection.
			UnregisterRbdClient(vimClient.ConnectionId, mRbdClientCache[vimClient.ConnectionId]);
		}
	}
}
