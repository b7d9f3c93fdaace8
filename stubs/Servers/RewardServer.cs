// Stand-in for the game's reward server: coins granted to device ids, each grant given once to the device's claim.
using System.Collections.Generic;

namespace Servers
{
	public class RewardServer : IServerPart
	{
		readonly Dictionary<string, int> m_Granted = new Dictionary<string, int>();

		// a reward for a device, added to what it has not claimed yet
		public void Grant(string deviceId, int coins)
		{
			lock (m_Granted)
			{
				int waiting;
				m_Granted.TryGetValue(deviceId, out waiting);
				m_Granted[deviceId] = waiting + coins;
			}
		}

		// GET /reward?device=ID answers the coins granted and not yet given (then 0); POST /reward/grant device=ID coins=N
		public bool Handle(ServerRequest request, ServerResponse response)
		{
			string device = request.Field("device");
			int coins;
			if (request.Path == "/reward/grant" && request.Method == "POST" && device != null && int.TryParse(request.Field("coins"), out coins))
			{
				Grant(device, coins);
				response.Text("ok");
				return true;
			}
			if (request.Path != "/reward" || device == null) return false;
			lock (m_Granted)
			{
				m_Granted.TryGetValue(device, out coins);
				m_Granted.Remove(device);
			}
			response.Text(coins.ToString());
			return true;
		}
	}
}
