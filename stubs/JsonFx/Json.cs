// Stands in for JsonFx.Json (JsonFx 1.x as the game uses it): reading into and writing from the public
// fields and properties of the game's classes, done by Newtonsoft.Json. [JsonName] renames a member,
// [JsonIgnore] skips it; untyped values come back as Dictionary<string,object>, arrays, int/long, double,
// bool, string. Type hints are not written (no reader of this game asks for them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	[AttributeUsage(AttributeTargets.All)]
	public class JsonNameAttribute : Attribute
	{
		public string Name;
		public JsonNameAttribute(string name) { Name = name; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class JsonIgnoreAttribute : Attribute { }

	public class JsonReaderSettings
	{
		/// <summary>
		/// No member of this stub reads this setting, and JsonReader here takes no settings at all.
		/// JsonFx's reader would use a property of this name to choose the type to create.
		/// </summary>
		public string TypeHintName;
	}

	public class JsonWriterSettings
	{
		public bool PrettyPrint;
		public string TypeHintName;
	}

	public class JsonReader
	{
		private readonly string input;

		public JsonReader(string input) { this.input = input; }

		public T Deserialize<T>() { return (T)Deserialize(typeof(T)); }

		public object Deserialize(Type type)
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(input ?? string.Empty)))
				return JsonFxSerializer.Create(false).Deserialize(reader, type);
		}

		public static T Deserialize<T>(string value) { return new JsonReader(value).Deserialize<T>(); }
	}

	public class JsonWriter
	{
		private readonly JsonSerializer serializer;
		public TextWriter TextWriter { get; private set; }

		public JsonWriter(TextWriter output, JsonWriterSettings settings = null)
		{
			TextWriter = output;
			serializer = JsonFxSerializer.Create(settings != null && settings.PrettyPrint);
		}

		public JsonWriter(StringBuilder output, JsonWriterSettings settings = null) : this(new StringWriter(output), settings) { }

		public JsonWriter(string outputFileName, JsonWriterSettings settings = null) : this(new StreamWriter(outputFileName), settings) { }

		public void Write(object value) { serializer.Serialize(TextWriter, value); }

		public static string Serialize(object value)
		{
			StringBuilder sb = new StringBuilder();
			new JsonWriter(sb).Write(value);
			return sb.ToString();
		}
	}

	internal static class JsonFxSerializer
	{
		internal static JsonSerializer Create(bool pretty)
		{
			JsonSerializer s = JsonSerializer.Create(new JsonSerializerSettings {
				ContractResolver = new Resolver(),
				DateParseHandling = DateParseHandling.None,
				FloatParseHandling = FloatParseHandling.Double,
				ObjectCreationHandling = ObjectCreationHandling.Replace,
				ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				Formatting = pretty ? Formatting.Indented : Formatting.None
			});
			s.Converters.Add(new StringEnumConverter());
			s.Converters.Add(new UntypedConverter());
			return s;
		}

		// Public fields and read/write properties, named by [JsonName], minus [JsonIgnore].
		private class Resolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				JsonNameAttribute name = member.GetCustomAttribute<JsonNameAttribute>();
				if (name != null && !string.IsNullOrEmpty(name.Name))
					p.PropertyName = name.Name;
				PropertyInfo prop = member as PropertyInfo;
				if (member.IsDefined(typeof(JsonIgnoreAttribute)) || (prop != null && (prop.GetSetMethod() == null || prop.GetGetMethod() == null)))
					p.Ignored = true;
				return p;
			}
		}

		// Values read into 'object' take JsonFx's shapes.
		private class UntypedConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return objectType == typeof(object); }
			public override bool CanWrite { get { return false; } }
			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				return ToValue(JToken.ReadFrom(reader));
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
						object[] items = t.Select(ToValue).ToArray();
						Type common = items.Length > 0 && items.All(i => i != null && i.GetType() == items[0].GetType()) ? items[0].GetType() : typeof(object);
						Array a = Array.CreateInstance(common, items.Length);
						Array.Copy(items, a, items.Length);
						return a;
					case JTokenType.Integer:
						object v = ((JValue)t).Value;
						if (v is long l)
							return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
						return Convert.ToDouble(v);
					case JTokenType.Null:
					case JTokenType.Undefined:
						return null;
					default:
						return ((JValue)t).Value;
				}
			}
		}
	}
}
