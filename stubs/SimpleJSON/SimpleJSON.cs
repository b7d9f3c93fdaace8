// Stand-in for SimpleJSON: reads JSON text through System.Text.Json; a missing key or a JSON null gives null.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}

	public class JSONNode
	{
		JsonElement m_element;

		JSONNode(JsonElement element)
		{
			m_element = element;
		}

		public static JSONNode Parse(string aJSON)
		{
			using (JsonDocument document = JsonDocument.Parse(aJSON))
			{
				return wrap(document.RootElement.Clone());
			}
		}

		static JSONNode wrap(JsonElement element)
		{
			if (element.ValueKind == JsonValueKind.Null || element.ValueKind == JsonValueKind.Undefined)
			{
				return null;
			}
			return new JSONNode(element);
		}

		public JSONNode this[string aKey]
		{
			get
			{
				JsonElement value;
				if (m_element.ValueKind == JsonValueKind.Object && m_element.TryGetProperty(aKey, out value))
				{
					return wrap(value);
				}
				return null;
			}
		}

		public JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex >= 0 && aIndex < Count)
				{
					return wrap(m_element[aIndex]);
				}
				return null;
			}
		}

		// elements of an array (0 for anything else)
		public int Count { get { return m_element.ValueKind == JsonValueKind.Array ? m_element.GetArrayLength() : 0; } }

		// a string as it is, a number or true/false as written, an object or array as empty
		string Value
		{
			get
			{
				switch (m_element.ValueKind)
				{
				case JsonValueKind.String:
					return m_element.GetString();
				case JsonValueKind.Number:
				case JsonValueKind.True:
				case JsonValueKind.False:
					return m_element.GetRawText();
				}
				return string.Empty;
			}
		}

		public int AsInt
		{
			get
			{
				double value;
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				{
					return (int)value;
				}
				return 0;
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return ReferenceEquals(d, null) ? null : d.Value;
		}
	}
}
