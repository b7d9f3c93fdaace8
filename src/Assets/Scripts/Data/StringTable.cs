/*
 * Fills the public static string fields of this class from a JSON array by reflection. Each row
 * names its target field under keyName and holds one text per language column. Initialize settles
 * on a single column for the whole table and writes that column's text into every matching field.
 * Fields with no usable row keep the value they had before the call.
 */
using System.Reflection;
using System.Text.Json;

// 문자열 테이블: Tables/StringTable 의 행 {"var": 필드 이름, "en": ..., "ko": ...}
public static class StringTable
{
	public static string EXIT_MESSAGE;
	public static string BACK_LOBBY_MESSAGE;
	public static string GAME_CONTINUE_MESSAGE;
	public static string GAME_STAGE_SKIP_MESSAGE;
	public static string NOT_ENOUGH_GOLD;
	public static string REVIEW_MESSAGE;

	public static string SHOP_ITEM_OWN;
	public static string SHOP_ITEM_TIP_0;
	public static string SHOP_ITEM_TIP_1;

	public static string REWARD_CONTACT_TITLE;
	public static string REWARD_CONTACT_MESSAGE;
	public static string REWARD_MESSAGE_0;
	public static string REWARD_MESSAGE_1;

	public static string TOOL_CAN_UPLOAD_MAP_MESSAGE;
	public static string TOOL_EXIT_MESSAGE;
	public static string TOOL_NOT_SET_FLAG_MESSAGE;
	public static string TOOL_SAVE_MAP_INPUT_MESSAGE;
	public static string MAP_UPLOAD_COMPLETED;
	public static string SEARCH_MAP_INPUT_MESSAGE;
	public static string REPORT_MAP_MESSAGE;
	public static string RECOMMEND_MESSAGE;

	public static string UNABLE_CONNECT_SERVER_MESSAGE;
	public static string UNSTABLE_NETWORK_CONTINUE_MESSAGE;

	// language 열이 없으면 GameDebug.DEFAULT_LANGUAGE 열을 쓰고, 쓴 언어를 language 에 돌려준다.
	public static void Initialize(string keyName, ref string language, string locale, string tableText)
	{
		using (JsonDocument document = JsonDocument.Parse(tableText))
		{
			JsonElement rows = document.RootElement;

			string column = language.ToLower();
			// Only the first row is checked for the column. For example, language "KO" becomes
			// "ko"; if row 0 has no "ko" key, the column falls back to GameDebug.DEFAULT_LANGUAGE
			// and that value is written back through the ref parameter. An empty array keeps the
			// lowercased language.
			if (rows.GetArrayLength() > 0 && !rows[0].TryGetProperty(column, out _))
				column = GameDebug.DEFAULT_LANGUAGE;
			language = column;

			foreach (JsonElement row in rows.EnumerateArray())
			{
				// GetProperty throws KeyNotFoundException when a row has no keyName entry. A name
				// that matches no public static field gives null, and that row is skipped.
				FieldInfo field = typeof(StringTable).GetField(row.GetProperty(keyName).GetString(), BindingFlags.Public | BindingFlags.Static);
				JsonElement text;
				// A row that lacks the chosen column leaves its field unchanged, so a partly
				// translated table keeps the earlier text for those fields.
				if (field != null && row.TryGetProperty(column, out text))
					field.SetValue(null, text.GetString());
			}
		}
	}
}
