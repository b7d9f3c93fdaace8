// Stand-in for the user-map server: keeps the maps players upload and answers the lists, the maps and the counts from them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Servers
{
	public class MapServer : IServerPart
	{
		// maps a list page holds
		public const int PageSize = 20;

		public class Map
		{
			public int id;
			public string title;
			public string user_id;
			public string csv;
			public int play_count;
			public int recommend_count;
			public int report_count;
		}

		public readonly List<Map> Maps = new List<Map>();
		readonly Random m_Random = new Random();
		// the random order is drawn again for each first page and kept for the pages after it
		int m_RandomSeed;

		public Map Upload(string title, string userId, string csv)
		{
			lock (Maps)
			{
				Map map = new Map { id = Maps.Count + 1, title = title, user_id = userId, csv = csv };
				Maps.Add(map);
				return map;
			}
		}

		// POST /map/upload title user_id csv; /map/list order(new|random|rating) title page, or user_id (all of them);
		// /map/load id; /map/report, /map/recommend, /map/play id
		public bool Handle(ServerRequest request, ServerResponse response)
		{
			if (!request.Path.StartsWith("/map/")) return false;
			string call = request.Path.Substring("/map/".Length);
			if (call == "upload")
			{
				response.Json(JsonSerializer.Serialize(new { id = Upload(request.Field("title"), request.Field("user_id"), request.Field("csv")).id }));
				return true;
			}
			lock (Maps)
			{
				if (call == "list")
				{
					response.Json(JsonSerializer.Serialize(new { maps = List(request).Select(m => new { m.id, m.title, m.user_id, m.play_count, m.recommend_count }) }));
					return true;
				}
				int id;
				Map map = int.TryParse(request.Field("id"), out id) ? Maps.FirstOrDefault(m => m.id == id) : null;
				if (map == null) return false;
				if (call == "report") map.report_count++;
				else if (call == "recommend") map.recommend_count++;
				else if (call == "play") map.play_count++;
				else if (call != "load") return false;
				response.Json(JsonSerializer.Serialize(new { map.id, map.title, map.user_id, map.play_count, map.recommend_count, map.csv }));
				return true;
			}
		}

		IEnumerable<Map> List(ServerRequest request)
		{
			string user = request.Field("user_id");
			if (!string.IsNullOrEmpty(user))
				return Maps.Where(m => m.user_id == user).OrderByDescending(m => m.id);
			string title = request.Field("title") ?? "";
			IEnumerable<Map> maps = Maps.Where(m => m.title.IndexOf(title, StringComparison.OrdinalIgnoreCase) >= 0);
			string order = request.Field("order");
			int page;
			if (!int.TryParse(request.Field("page"), out page)) page = 1;
			if (order == "random")
			{
				if (page <= 1) m_RandomSeed = m_Random.Next();
				Random shuffle = new Random(m_RandomSeed);
				maps = maps.OrderBy(m => shuffle.Next());
			}
			else if (order == "rating") maps = maps.OrderByDescending(m => m.recommend_count).ThenByDescending(m => m.id);
			else maps = maps.OrderByDescending(m => m.id);
			return maps.Skip((page - 1) * PageSize).Take(PageSize).ToList();
		}
	}
}
