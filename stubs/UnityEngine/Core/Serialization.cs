// Stand-in for the Unity engine's serializer: which fields are serialized, and Instantiate's deep copy of them.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serializer
	{
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static FieldInfo[] Fields(Type aType)
		{
			FieldInfo[] fields;
			if (!s_Fields.TryGetValue(aType, out fields))
			{
				List<FieldInfo> found = new List<FieldInfo>();
				for (Type type = aType; type != null && type != typeof(object); type = type.BaseType)
				{
					// Non-public fields declared in this engine assembly count even without
					// SerializeField, so Instantiate also copies the stubs' own internal state;
					// for other assemblies Unity's rule holds: public or SerializeField, and
					// neither readonly nor NonSerialized.
					found.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => !f.IsInitOnly && !f.IsNotSerialized && IsSerializable(f.FieldType)
							&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.DeclaringType.Assembly == typeof(Object).Assembly)));
				}
				fields = s_Fields[aType] = found.ToArray();
			}
			return fields;
		}

		internal static FieldInfo Field(Type aType, string aName)
		{
			return Fields(aType).FirstOrDefault(f => f.Name == aName);
		}

		static bool IsSerializable(Type aType)
		{
			if (aType.IsPrimitive || aType.IsEnum || aType == typeof(string) || typeof(Object).IsAssignableFrom(aType))
			{
				return true;
			}
			if (aType.IsArray)
			{
				return aType.GetArrayRank() == 1 && IsSerializable(aType.GetElementType());
			}
			if (aType.IsGenericType && aType.GetGenericTypeDefinition() == typeof(List<>))
			{
				// Nested collections such as List<List<int>> or arrays of lists pass this check,
				// though Unity's serializer skips fields of those types.
				return IsSerializable(aType.GetGenericArguments()[0]);
			}
			if (aType.IsAbstract || aType.IsInterface || typeof(Delegate).IsAssignableFrom(aType) || typeof(YieldInstruction).IsAssignableFrom(aType))
			{
				return false;
			}
			return aType.Assembly == typeof(Object).Assembly
				|| ((aType.Attributes & TypeAttributes.Serializable) != 0 && aType.Assembly != typeof(object).Assembly && !(aType.Namespace ?? "").StartsWith("System"));
		}

		internal static object Create(Type aType)
		{
			if (aType.IsValueType || aType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(aType, true);
			}
			return RuntimeHelpers.GetUninitializedObject(aType);
		}

		internal static Type FindType(string aName)
		{
			Type found;
			if (!s_Types.TryGetValue(aName, out found))
			{
				// Only the engine and the assemblies built on it: a host (a test runner) loads others
				// that use the same simple names.
				Assembly engine = typeof(Object).Assembly;
				Type[] types = AppDomain.CurrentDomain.GetAssemblies()
					.Where(a => !a.IsDynamic && (a == engine || a.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name)))
					.SelectMany(a => a.GetTypes()).ToArray();
				found = types.FirstOrDefault(t => t.FullName == aName) ?? types.FirstOrDefault(t => t.Name == aName);
				if (found != null)
				{
					s_Types[aName] = found;
				}
			}
			return found;
		}

		internal static Object Clone(Object aOriginal, Transform aParent, Action<Transform> aPlace)
		{
			if (aOriginal == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<object> created = new List<object>();
			GameObject source = aOriginal as GameObject ?? (aOriginal as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)Create(aOriginal.GetType());
				map[aOriginal] = copy;
				(aOriginal as ISerializationCallbackReceiver)?.OnBeforeSerialize();
				Copy(aOriginal, copy, map, created);
				created.Add(copy);
				copy.name = aOriginal.name + "(Clone)";
				AfterDeserialize(created);
				ScriptableObject.Awaken(copy);
				return copy;
			}
			List<Component> sources = new List<Component>();
			GameObject root = CopyTree(source, null, map, sources);
			root.name = source.name + "(Clone)";
			foreach (Component component in sources)
			{
				(component as ISerializationCallbackReceiver)?.OnBeforeSerialize();
				Copy(component, map[component], map, created);
				created.Add(map[component]);
			}
			AfterDeserialize(created);
			if (aParent != null)
			{
				root.m_Transform.SetParent(aParent, false);
			}
			aPlace?.Invoke(root.m_Transform);
			if (aParent == null || aParent.gameObject.m_InScene)
			{
				foreach (Transform t in root.m_Transform.SelfAndDescendants())
				{
					EngineHost.Register(t.gameObject);
				}
				if (root.activeInHierarchy)
				{
					EngineHost.Activate(root);
				}
			}
			return (Object)map[aOriginal];
		}

		static GameObject CopyTree(GameObject aSource, Transform aParent, Dictionary<object, object> aMap, List<Component> aSources)
		{
			GameObject copy = new GameObject(aSource.name, false);
			copy.m_ActiveSelf = aSource.m_ActiveSelf;
			copy.tag = aSource.tag;
			copy.layer = aSource.layer;
			aMap[aSource] = copy;
			foreach (Component component in aSource.m_Components)
			{
				Component target = component.GetType() == typeof(Transform) ? copy.m_Transform : EngineHost.CreateComponent(copy, component.GetType());
				aMap[component] = target;
				aSources.Add(component);
			}
			if (aParent != null)
			{
				copy.m_Transform.m_Parent = aParent;
				aParent.m_Children.Add(copy.m_Transform);
			}
			foreach (Transform child in aSource.m_Transform.m_Children)
			{
				CopyTree(child.gameObject, copy.m_Transform, aMap, aSources);
			}
			return copy;
		}

		static void Copy(object aSource, object aTarget, Dictionary<object, object> aMap, List<object> aCreated)
		{
			foreach (FieldInfo field in Fields(aSource.GetType()))
			{
				field.SetValue(aTarget, CopyValue(field.GetValue(aSource), aMap, aCreated));
			}
		}

		static object CopyValue(object aValue, Dictionary<object, object> aMap, List<object> aCreated)
		{
			if (aValue == null || aValue is string || aValue.GetType().IsPrimitive || aValue.GetType().IsEnum)
			{
				return aValue;
			}
			object mapped;
			if (aValue is Object)
			{
				return aMap.TryGetValue(aValue, out mapped) ? mapped : aValue;
			}
			Type type = aValue.GetType();
			if (aValue is Array)
			{
				Array source = (Array)aValue;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CopyValue(source.GetValue(i), aMap, aCreated), i);
				}
				return copy;
			}
			if (aValue is IList)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)aValue)
				{
					copy.Add(CopyValue(item, aMap, aCreated));
				}
				return copy;
			}
			object target = type.IsValueType ? aValue : Create(type);
			(aValue as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			Copy(aValue, target, aMap, aCreated);
			aCreated.Add(target);
			return target;
		}

		internal static void AfterDeserialize(List<object> aCreated)
		{
			foreach (ISerializationCallbackReceiver receiver in aCreated.OfType<ISerializationCallbackReceiver>())
			{
				receiver.OnAfterDeserialize();
			}
		}
	}
}
