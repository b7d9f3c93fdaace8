// Stand-in for the cross-promotion servers: the cross game notice (ExtNotify), the more-games list (morelist.json)
// and their images, each a blank 1x1 PNG.
using System;
using System.Collections.Generic;

namespace Servers
{
	public class PromotionServer : IServerPart
	{
		const string ImageUrl = "http://cdn.example/real_morelist/images/";
		static readonly byte[] s_Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

		// the games it promotes
		public static readonly string[] Games = { "com.example.jumpingjelly", "com.example.puzzletown", "com.example.rocketcat" };
		public const string DeniedGames = "com.example.bounceballking1|com.example.oldpuzzle";

		// RATE of the list: the percent of starts that open more games
		public int Rate = 50;

		// the images asked for, by file name
		public readonly List<string> Images = new List<string>();

		public bool Handle(ServerRequest request, ServerResponse response)
		{
			if (request.Path == "/ExtNotify/ExtNotify.aspx" && request.Method == "POST")
			{
				List<string> list = new List<string>();
				foreach (string game in Games) list.Add("{\"id\":\"" + game + "\",\"url\":\"" + ImageUrl + "cross_" + Name(game) + "\"}");
				response.Json("{\"notilist\":[" + string.Join(",", list) + "]}");
				return true;
			}
			if (request.Path == "/real_morelist/morelist.json")
			{
				List<string> list = new List<string>();
				foreach (string game in Games)
					list.Add("{\"aos_package\":\"" + game + "\",\"ios_id\":\"" + (100000 + list.Count) + "\",\"img_url\":\"" + ImageUrl + "icon_" + Name(game) + "\"}");
				response.Json("{\"DENY_APPID\":\"" + DeniedGames + "\",\"RATE\":" + Rate
					+ ",\"BG_IMG_URL_ROW\":\"" + ImageUrl + "bg_row\",\"GOTIT_IMG_URL\":\"" + ImageUrl + "gotit\",\"ICONBACK_IMG_URL\":\"" + ImageUrl + "iconback\""
					+ ",\"MORE_IMG_URL\":\"" + ImageUrl + "more\",\"START_IMG_URL\":\"" + ImageUrl + "start\",\"X_IMG_URL\":\"" + ImageUrl + "x\""
					+ ",\"PACKAGE\":[" + string.Join(",", list) + "]}");
				return true;
			}
			if (request.Path.StartsWith("/real_morelist/images/") && request.Path.EndsWith(".png"))
			{
				Images.Add(request.Path.Substring(request.Path.LastIndexOf('/') + 1));
				response.ContentType = "image/png";
				response.Body = s_Png;
				return true;
			}
			return false;
		}

		static string Name(string game) { return game.Substring(game.LastIndexOf('.') + 1); }
	}
}
