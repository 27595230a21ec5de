// Stands in for the MiniJSON plug-in (class MiniJSON): JSON text to and from Hashtable, ArrayList, string,
// double, bool and null, handed on to System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON
{
	/// <summary>
	/// Objects become Hashtable, arrays ArrayList, numbers double; null when the text is not valid JSON.
	/// </summary>
	public static object jsonDecode(string json)
	{
		if (json == null)
			return null;
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
				return Decode(document.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Decode(JsonElement element)
	{
		switch (element.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach (JsonProperty property in element.EnumerateObject())
				table[property.Name] = Decode(property.Value);
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach (JsonElement item in element.EnumerateArray())
				list.Add(Decode(item));
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			return element.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}

	/// <summary>
	/// Accepts dictionaries (Hashtable, Dictionary&lt;string,string&gt;), lists, strings, numbers, bools and null;
	/// null when something else is met.
	/// </summary>
	public static string jsonEncode(object json)
	{
		MemoryStream stream = new MemoryStream();
		using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
		{
			if (!Encode(writer, json))
				return null;
		}
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	static bool Encode(Utf8JsonWriter writer, object value)
	{
		if (value == null)
			writer.WriteNullValue();
		else if (value is string)
			writer.WriteStringValue((string)value);
		else if (value is bool)
			writer.WriteBooleanValue((bool)value);
		else if (value is float)
			writer.WriteNumberValue((float)value);
		else if (value is double)
			writer.WriteNumberValue((double)value);
		else if (value is decimal)
			writer.WriteNumberValue((decimal)value);
		else if (value is ulong)
			writer.WriteNumberValue((ulong)value);
		else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
			writer.WriteNumberValue(Convert.ToInt64(value));
		else if (value is IDictionary)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				writer.WritePropertyName(entry.Key.ToString());
				if (!Encode(writer, entry.Value))
					return false;
			}
			writer.WriteEndObject();
		}
		else if (value is IList)
		{
			writer.WriteStartArray();
			foreach (object item in (IList)value)
			{
				if (!Encode(writer, item))
					return false;
			}
			writer.WriteEndArray();
		}
		else
			return false;
		return true;
	}
}
