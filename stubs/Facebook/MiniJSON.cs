// Stands in for Facebook.MiniJSON (the MiniJSON copy in the Facebook SDK): JSON text to and from
// Dictionary<string,object>, List<object>, long, double, bool, string and null. Parsing is done by
// Newtonsoft.Json; text that is not JSON gives null, as MiniJSON does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonTextReader r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
				{
					JToken t = JToken.ReadFrom(r);
					// Any token after the first value gives null here. MiniJSON instead returns
					// the first value and ignores the rest of the text.
					return r.Read() ? null : ToValue(t);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object ToValue(JToken t)
		{
			switch (t.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)t).Properties())
						d[p.Name] = ToValue(p.Value);
					return d;
				case JTokenType.Array:
					List<object> l = new List<object>();
					foreach (JToken i in t)
						l.Add(ToValue(i));
					return l;
				case JTokenType.Integer:
					object v = ((JValue)t).Value;
					return v is long ? v : (object)Convert.ToDouble(v);
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return ((JValue)t).Value;
			}
		}

		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		private static void Write(StringBuilder sb, object v)
		{
			if (v == null)
				sb.Append("null");
			else if (v is string || v is char)
				WriteString(sb, v.ToString());
			else if (v is bool)
				sb.Append((bool)v ? "true" : "false");
			else if (v is IList)
			{
				sb.Append('[');
				bool first = true;
				foreach (object i in (IList)v)
				{
					if (!first) sb.Append(',');
					Write(sb, i);
					first = false;
				}
				sb.Append(']');
			}
			else if (v is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					if (!first) sb.Append(',');
					WriteString(sb, e.Key.ToString());
					sb.Append(':');
					Write(sb, e.Value);
					first = false;
				}
				sb.Append('}');
			}
			else if (v is float)
				sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
			else if (v is double || v is decimal)
				sb.Append(Convert.ToDouble(v).ToString("R", CultureInfo.InvariantCulture));
			else if (v is int || v is uint || v is long || v is ulong || v is short || v is ushort || v is byte || v is sbyte)
				sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
			else
				WriteString(sb, v.ToString());
		}

		private static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ' || c > '~')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
