// Stand-in for the Unity engine's Resources and ScriptableObject: assets are JSON files under EngineHost.ResourcesPath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type aType)
		{
			ScriptableObject instance = (ScriptableObject)Serializer.Create(aType);
			Awaken(instance);
			return instance;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		// A new or loaded instance hears Awake, then OnEnable.
		internal static void Awaken(Object aInstance)
		{
			EngineHost.Send(aInstance, "Awake");
			EngineHost.Send(aInstance, "OnEnable");
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static T Load<T>(string aPath) where T : Object
		{
			return Load(aPath, typeof(T)) as T;
		}

		public static Object Load(string aPath, Type aType)
		{
			Object asset;
			if (!s_Cache.TryGetValue(aPath, out asset) || asset == null)
			{
				string file = Path.Combine(EngineHost.ResourcesPath, aPath + ".json");
				if (!File.Exists(file))
				{
					return null;
				}
				asset = new AssetReader(aPath, aPath).Read(File.ReadAllText(file));
			}
			return AssetReader.As(asset, aType);
		}

		public static void UnloadAsset(Object aAsset)
		{
			// Any object found in the cache, a prefab's GameObject too, is just dropped from it
			// here, so the next Load reads the file again and builds a new object; Unity refuses
			// to unload GameObjects and components and reports an error.
			foreach (string path in s_Cache.Where(p => p.Value == aAsset).Select(p => p.Key).ToList())
			{
				s_Cache.Remove(path);
			}
		}
	}

	// Reads one JSON asset: a prefab (GameObject tree with components) or a ScriptableObject, fields by Unity's rules.
	sealed class AssetReader
	{
		readonly string m_Path;
		readonly string m_CacheKey;
		readonly List<object> m_Created = new List<object>();
		GameObject m_Root;

		internal AssetReader(string aPath, string aCacheKey = null)
		{
			m_Path = aPath;
			m_CacheKey = aCacheKey;
		}

		internal Object Read(string aJson)
		{
			using (JsonDocument document = JsonDocument.Parse(aJson, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				JsonElement element = document.RootElement;
				JsonElement type;
				Object asset;
				if (!element.TryGetProperty("$type", out type) || type.GetString() == "GameObject")
				{
					List<(object, JsonElement)> pending = new List<(object, JsonElement)>();
					m_Root = BuildTree(element, null, pending);
					asset = m_Root;
					Cache(asset);
					foreach ((object target, JsonElement data) in pending)
					{
						Fill(target, data);
					}
				}
				else
				{
					asset = (Object)ReadObject(element, typeof(Object), true);
				}
				if (asset != null && asset.name == "")
				{
					asset.name = Path.GetFileName(m_Path);
				}
				Serializer.AfterDeserialize(m_Created);
				foreach (ScriptableObject loaded in m_Created.OfType<ScriptableObject>())
				{
					ScriptableObject.Awaken(loaded);
				}
				return asset;
			}
		}

		void Cache(Object aAsset)
		{
			if (m_CacheKey != null)
			{
				Resources.s_Cache[m_CacheKey] = aAsset;
			}
		}

		internal static Object As(Object aAsset, Type aType)
		{
			if (aAsset == null || aType.IsInstanceOfType(aAsset))
			{
				return aAsset;
			}
			GameObject go = aAsset as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(aType) ? go.GetComponent(aType) : null;
		}

		GameObject BuildTree(JsonElement aElement, Transform aParent, List<(object, JsonElement)> aPending)
		{
			JsonElement value;
			GameObject go = new GameObject(aElement.TryGetProperty("name", out value) ? value.GetString() : aParent == null ? Path.GetFileName(m_Path) : "GameObject", false);
			go.m_ActiveSelf = !aElement.TryGetProperty("active", out value) || value.GetBoolean();
			if (aElement.TryGetProperty("tag", out value))
			{
				go.tag = value.GetString();
			}
			if (aElement.TryGetProperty("layer", out value))
			{
				go.layer = value.GetInt32();
			}
			if (aParent != null)
			{
				go.m_Transform.m_Parent = aParent;
				aParent.m_Children.Add(go.m_Transform);
			}
			if (aElement.TryGetProperty("components", out value))
			{
				foreach (JsonElement data in value.EnumerateArray())
				{
					string typeName = data.GetProperty("$type").GetString();
					Type type = Serializer.FindType(typeName);
					if (type == null)
					{
						Debug.LogError(m_Path + ": unknown component type " + typeName);
						continue;
					}
					// The transform is filled rather than added again.
					Component component = type == typeof(Transform) ? go.m_Transform : EngineHost.CreateComponent(go, type);
					aPending.Add((component, data));
				}
			}
			if (aElement.TryGetProperty("children", out value))
			{
				foreach (JsonElement child in value.EnumerateArray())
				{
					BuildTree(child, go.m_Transform, aPending);
				}
			}
			return go;
		}

		void Fill(object aTarget, JsonElement aElement)
		{
			Type type = aTarget.GetType();
			foreach (JsonProperty property in aElement.EnumerateObject())
			{
				if (property.Name == "$type")
				{
					continue;
				}
				FieldInfo field = Serializer.Field(type, property.Name);
				// A writable public property is set when no serialized field has the JSON name;
				// Unity's serializer only ever writes fields.
				PropertyInfo setter = field == null ? type.GetProperties().FirstOrDefault(p => p.Name == property.Name && p.CanWrite) : null;
				if (field != null)
				{
					field.SetValue(aTarget, ReadValue(property.Value, field.FieldType));
				}
				else if (setter != null)
				{
					setter.SetValue(aTarget, ReadValue(property.Value, setter.PropertyType));
				}
				else
				{
					Debug.LogWarning(m_Path + ": " + type.Name + " has no serialized field " + property.Name);
				}
			}
			m_Created.Add(aTarget);
		}

		object ReadValue(JsonElement aElement, Type aType)
		{
			if (aElement.ValueKind == JsonValueKind.Null)
			{
				// A JSON null leaves a field of a plain serializable class null here, while
				// Unity's serializer always gives such a field a new instance.
				return aType.IsValueType ? Activator.CreateInstance(aType) : null;
			}
			if (aType == typeof(string))
			{
				return aElement.ValueKind == JsonValueKind.String ? aElement.GetString() : aElement.GetRawText();
			}
			if (aType.IsEnum)
			{
				return aElement.ValueKind == JsonValueKind.String ? Enum.Parse(aType, aElement.GetString()) : Enum.ToObject(aType, aElement.GetInt64());
			}
			if (aType == typeof(bool))
			{
				return aElement.GetBoolean();
			}
			if (aType.IsPrimitive)
			{
				return Convert.ChangeType(aElement.GetDouble(), aType, CultureInfo.InvariantCulture);
			}
			if (aType.IsArray || (aType.IsGenericType && aType.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type itemType = aType.IsArray ? aType.GetElementType() : aType.GetGenericArguments()[0];
				List<object> items = aElement.EnumerateArray().Select(e => ReadValue(e, itemType)).ToList();
				IList list = aType.IsArray ? Array.CreateInstance(itemType, items.Count) : (IList)Activator.CreateInstance(aType);
				for (int i = 0; i < items.Count; i++)
				{
					if (aType.IsArray)
					{
						list[i] = items[i];
					}
					else
					{
						list.Add(items[i]);
					}
				}
				return list;
			}
			if (typeof(Object).IsAssignableFrom(aType))
			{
				return ReadReference(aElement, aType);
			}
			ConstructorInfo fromString = aType.GetConstructor(new[] { typeof(string) });
			if (aElement.ValueKind == JsonValueKind.String && fromString != null)
			{
				return fromString.Invoke(new object[] { aElement.GetString() });
			}
			if (aElement.ValueKind == JsonValueKind.Array && aType.IsValueType)
			{
				object value = Activator.CreateInstance(aType);
				FieldInfo[] fields = aType.GetFields(BindingFlags.Instance | BindingFlags.Public);
				int index = 0;
				foreach (JsonElement item in aElement.EnumerateArray())
				{
					fields[index].SetValue(value, ReadValue(item, fields[index].FieldType));
					index++;
				}
				return value;
			}
			return ReadObject(aElement, aType, false);
		}

		object ReadObject(JsonElement aElement, Type aType, bool aIsAsset)
		{
			JsonElement typeName;
			Type type = aType;
			if (aElement.TryGetProperty("$type", out typeName))
			{
				type = Serializer.FindType(typeName.GetString());
				if (type == null)
				{
					Debug.LogError(m_Path + ": unknown type " + typeName.GetString());
					return null;
				}
			}
			object target = Serializer.Create(type);
			if (aIsAsset)
			{
				Cache((Object)target);
			}
			Fill(target, aElement);
			return target;
		}

		Object ReadReference(JsonElement aElement, Type aType)
		{
			JsonElement path;
			if (aElement.ValueKind != JsonValueKind.Object)
			{
				Debug.LogError(m_Path + ": an object reference is written {\"$asset\": ...} or {\"$ref\": ...}, not " + aElement.GetRawText());
				return null;
			}
			if (aElement.TryGetProperty("$asset", out path))
			{
				return Resources.Load(path.GetString(), aType);
			}
			if (!aElement.TryGetProperty("$ref", out path))
			{
				return As((Object)ReadObject(aElement, aType, false), aType);
			}
			string[] parts = path.GetString().Split(':');
			Transform node = m_Root == null ? null : parts[0] == "" || parts[0] == "." ? m_Root.m_Transform : m_Root.m_Transform.Find(parts[0]);
			if (node == null)
			{
				Debug.LogError(m_Path + ": no object at " + path.GetString());
				return null;
			}
			if (parts.Length > 1)
			{
				return As(node.gameObject.m_Components.FirstOrDefault(c => IsNamed(c.GetType(), parts[1])), aType);
			}
			return aType.IsAssignableFrom(typeof(GameObject)) ? node.gameObject : As(node.gameObject, aType);
		}

		static bool IsNamed(Type aType, string aName)
		{
			return aType != null && (aType.Name == aName || IsNamed(aType.BaseType, aName));
		}
	}
}
