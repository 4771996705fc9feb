// Stand-in for Unity's ScriptableObject: a settings asset, read from a JSON file of its fields.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions {
			IncludeFields = true,
			Converters = { new JsonStringEnumConverter() },
		};

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.InitSerialized(asset);
			return asset;
		}

		internal static ScriptableObject FromJson(string typeName, string json, string name)
		{
			Type type = Engine.FindType(typeName);
			if(type == null) {
				Debug.LogError("no ScriptableObject class named " + typeName);
				return null;
			}
			ScriptableObject asset = CreateInstance(type);
			asset.name = name;
			using(JsonDocument doc = JsonDocument.Parse(json)) {
				foreach(JsonProperty property in doc.RootElement.EnumerateObject()) {
					// Sets any instance field the JSON names, private ones without SerializeField
					// too, and skips names with no field.
					FieldInfo field = type.GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if(field == null)
						continue;
					field.SetValue(asset, property.Value.Deserialize(field.FieldType, options));
				}
			}
			return asset;
		}
	}
}
