using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// Converts the game server's JSON replies to dictionaries and lists, lists back to JSON, and signs
/// the request forms.
/// </summary>
public static class ConvertData
{
	/// <summary>
	/// A JSON object as a dictionary in document order; strings stay strings, whole numbers are
	/// longs, other numbers doubles, objects dictionaries and arrays ArrayLists. Null for an empty
	/// body, bad JSON or anything but an object.
	/// </summary>
	public static Dictionary<string, object> JsonToDictionary(string json)
	{
		return Parse(json) as Dictionary<string, object>;
	}

	/// <summary>
	/// A JSON array as an ArrayList, each object in it a Dictionary&lt;string, object&gt;. Null for
	/// an empty body, bad JSON or anything but an array.
	/// </summary>
	public static ArrayList JsonToList(string json)
	{
		return Parse(json) as ArrayList;
	}

	/// <summary>
	/// A list (of Hashtables, lists, strings, numbers) as JSON.
	/// </summary>
	public static string ListToJson(ArrayList list)
	{
		using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(writer, list);
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	/// <summary>
	/// The request signature: the lowercase hex SHA-1 of the data.
	/// </summary>
	public static string Encode(byte[] data)
	{
		return System.Convert.ToHexString(SHA1.HashData(data)).ToLowerInvariant();
	}

	private static object Parse(string json)
	{
		if (string.IsNullOrEmpty(json))
			return null;

		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
				return ToObject(document.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object ToObject(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject())
					dictionary[property.Name] = ToObject(property.Value);
				return dictionary;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(ToObject(item));
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long number;
				if (element.TryGetInt64(out number))
					return number;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	private static void Write(Utf8JsonWriter writer, object value)
	{
		if (value == null)
			writer.WriteNullValue();
		else if (value is string)
			writer.WriteStringValue((string)value);
		else if (value is bool)
			writer.WriteBooleanValue((bool)value);
		else if (value is IDictionary)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				writer.WritePropertyName(entry.Key.ToString());
				Write(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if (value is IEnumerable)
		{
			writer.WriteStartArray();
			foreach (object item in (IEnumerable)value)
				Write(writer, item);
			writer.WriteEndArray();
		}
		else if (value is int || value is long)
			writer.WriteNumberValue(System.Convert.ToInt64(value));
		else if (value is float || value is double)
			writer.WriteNumberValue(System.Convert.ToDouble(value));
		else
			writer.WriteStringValue(value.ToString());
	}
}
