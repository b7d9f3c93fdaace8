using System.Text.Json;

namespace Unity.Helpers
{
	public static class JsonHelper
	{
		// ["a","b",...] : 스토어에 보내는 SKU 목록
		public static string ToJson(string[] array)
		{
			return JsonSerializer.Serialize(array);
		}
	}
}
