/*
 * A static registry with one table per row type. AddTable deserializes a JSON array into a
 * List<T>; public fields are included and enum fields can be written by name. GetList and GetValue
 * read from that stored list. ReadTextAsset loads the JSON text from Resources.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace devpotLib
{
	// 테이블 관리: JSON 배열(행 하나당 객체 하나, 키는 T 의 public 필드 이름)
	public static class MgrTable
	{
		static Dictionary<Type, object> m_tables = new Dictionary<Type, object>();

		static JsonSerializerOptions m_options = new JsonSerializerOptions
		{
			IncludeFields = true,
			Converters = { new JsonStringEnumConverter() }
		};

		public static void AddTable<T>(string json)
		{
			// Adding a table for a type that is already registered replaces the earlier list.
			m_tables[typeof(T)] = JsonSerializer.Deserialize<List<T>>(json, m_options);
		}

		public static void AddAssetTable<T>(string resourcesPath)
		{
			AddTable<T>(ReadTextAsset(resourcesPath));
		}

		public static List<T> GetList<T>()
		{
			object list;
			if (m_tables.TryGetValue(typeof(T), out list))
				return (List<T>)list;

			// An unregistered type gets a new empty list each time. Adding rows to it does not
			// register it.
			return new List<T>();
		}

		// fieldName 필드의 값(ToString)이 value 인 첫 행
		public static T GetValue<T>(string fieldName, string value)
		{
			// GetField returns null when T has no public field with that name; if any rows are
			// stored, field.GetValue then throws.
			FieldInfo field = typeof(T).GetField(fieldName);

			foreach (T row in GetList<T>())
			{
				object fieldValue = field.GetValue(row);
				// The comparison is done on strings, so an int field holding 5 matches "5" and an
				// enum field matches its name. Rows whose field is null are skipped.
				if (fieldValue != null && fieldValue.ToString() == value)
					return row;
			}

			// When nothing matches, the result is null for class row types and all-default fields
			// for struct rows.
			return default(T);
		}

		public static string ReadTextAsset(string resourcesPath)
		{
			TextAsset textAsset = Resources.Load(resourcesPath) as TextAsset;
			// A missing resource, or one that is not a TextAsset, gives null instead of throwing.
			if (textAsset == null)
				return null;

			return textAsset.text;
		}
	}
}
