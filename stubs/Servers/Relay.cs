// Stand-in for the Play Games real-time relay: pairs two quick-game requests into a room and passes each side's bytes to the other unchanged.
using System.Collections.Generic;

namespace Servers
{
	public class Relay : IServerPart
	{
		class Side
		{
			public string Id;
			public string Name;
			public Side Other;
			public readonly List<string> Events = new List<string>();
		}

		readonly Dictionary<string, Side> m_Sides = new Dictionary<string, Side>();
		Side m_Waiting;
		int m_Joined;

		// POST /relay/join name=N answers the new side's id; the second join makes a room of the two.
		// POST /relay/send id=ID data=BASE64 gives the bytes to the other side; POST /relay/leave id=ID leaves the room.
		// GET /relay/poll?id=ID answers what came since the last poll, one a line: `peer ID NAME`, `data BASE64`, `left`.
		public bool Handle(ServerRequest request, ServerResponse response)
		{
			if (!request.Path.StartsWith("/relay/"))
			{
				return false;
			}
			Side side = null;
			if (request.Field("id") != null)
			{
				m_Sides.TryGetValue(request.Field("id"), out side);
			}
			switch (request.Path)
			{
				case "/relay/join":
					side = new Side { Id = "p" + (++m_Joined), Name = request.Field("name") };
					m_Sides[side.Id] = side;
					if (m_Waiting == null)
					{
						m_Waiting = side;
					}
					else
					{
						side.Other = m_Waiting;
						m_Waiting.Other = side;
						m_Waiting = null;
						side.Events.Add("peer " + side.Other.Id + " " + side.Other.Name);
						side.Other.Events.Add("peer " + side.Id + " " + side.Name);
					}
					response.Text(side.Id);
					return true;
				case "/relay/send":
					if (side != null && side.Other != null)
					{
						side.Other.Events.Add("data " + request.Field("data"));
					}
					break;
				case "/relay/poll":
					if (side != null)
					{
						response.Text(string.Join("\n", side.Events));
						side.Events.Clear();
					}
					return true;
				case "/relay/leave":
					if (side != null && side.Other != null)
					{
						side.Other.Events.Add("left");
						side.Other.Other = null;
					}
					if (m_Waiting == side)
					{
						m_Waiting = null;
					}
					m_Sides.Remove(request.Field("id"));
					break;
				default:
					return false;
			}
			response.Text("ok");
			return true;
		}
	}
}
