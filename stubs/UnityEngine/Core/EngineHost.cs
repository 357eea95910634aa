// Stand-in for the Unity player loop: the host steps frames; scene objects, script messages, coroutines and the destroy queue live here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>
		/// The host calls Step once per frame, or Run for a span of time at FrameTime per frame.
		/// Step advances time and input, sends Start, Update, LateUpdate, OnPreCull and OnGUI to
		/// running behaviours, resumes coroutines after Update and again at the end of the frame,
		/// then empties the destroy queue and finishes pending scene loads. Awake, OnEnable,
		/// OnDisable and OnDestroy come from Wake, Activate, Deactivate and DestroyNow as objects
		/// change state. Reset tears down the scene and empties the queues between runs.
		/// </summary>
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Data");
		public static bool IsDebugBuild;
		public static float FrameTime = 1f / 30f;
		public static bool QuitRequested;

		internal static readonly List<GameObject> s_SceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> s_DelayedDestroys = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<(string, AsyncOperation)> s_SceneLoads = new List<(string, AsyncOperation)>();

		public static void Step()
		{
			Time.Host_Advance(FrameTime);
			Input.Host_BeginFrame();
			EventSystems.EventSystem.Host_ProcessEvents();
			for (int i = 0; i < s_StartQueue.Count; i++)
			{
				MonoBehaviour behaviour = s_StartQueue[i];
				if (!behaviour.m_Destroyed && behaviour.isActiveAndEnabled)
				{
					s_StartQueue.RemoveAt(i--);
					behaviour.m_Started = true;
					IEnumerator routine = Send(behaviour, "Start") as IEnumerator;
					if (routine != null)
					{
						StartCoroutine(behaviour, routine);
					}
				}
			}
			// No FixedUpdate is sent here, while Unity calls it on a fixed timestep, zero or more
			// times per frame, before Update.
			SendToAll("Update");
			ResumeCoroutines(false);
			Animator.Host_UpdateAll(Time.deltaTime);
			SendToAll("LateUpdate");
			foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
			{
				Behaviour camera = behaviour.GetComponent(typeof(Camera)) as Behaviour;
				if (camera != null && camera.enabled)
				{
					SendToRunning(behaviour, "OnPreCull");
				}
			}
			// OnGUI goes out once per frame with no GUI event, while Unity calls it once per GUI
			// event, at least for layout and repaint each frame.
			SendToAll("OnGUI");
			ResumeCoroutines(true);
			for (int i = 0; i < s_DelayedDestroys.Count; i++)
			{
				if (s_DelayedDestroys[i].Key <= Time.time)
				{
					s_DestroyQueue.Add(s_DelayedDestroys[i].Value);
					s_DelayedDestroys.RemoveAt(i--);
				}
			}
			while (s_DestroyQueue.Count > 0)
			{
				Object target = s_DestroyQueue[0];
				s_DestroyQueue.RemoveAt(0);
				DestroyNow(target);
			}
			while (s_SceneLoads.Count > 0)
			{
				(string scene, AsyncOperation operation) = s_SceneLoads[0];
				s_SceneLoads.RemoveAt(0);
				foreach (GameObject go in s_SceneObjects.ToArray())
				{
					if (go.m_Transform.parent == null && !go.m_DontDestroy)
					{
						DestroyNow(go);
					}
				}
				Application.s_LoadedLevelName = scene;
				operation.Complete();
			}
			Input.Host_EndFrame();
		}

		public static void Run(float aSeconds)
		{
			int frames = (int)Math.Round(aSeconds / FrameTime);
			// Application.Quit only ends this loop before the next frame; unlike Unity, no
			// OnApplicationQuit, OnDisable or OnDestroy is sent.
			for (int i = 0; i < frames && !QuitRequested; i++)
			{
				Step();
			}
		}

		// The window size that Screen reports from now on.
		public static void SetScreenSize(int aWidth, int aHeight)
		{
			Screen.width = aWidth;
			Screen.height = aHeight;
		}

		public static void Reset()
		{
			// Objects that OnDestroy handlers create while the scene is torn down go as well.
			for (int pass = 0; pass < 8 && s_SceneObjects.Count > 0; pass++)
			{
				foreach (GameObject go in s_SceneObjects.ToArray())
				{
					if (go.m_Transform.parent == null)
					{
						DestroyNow(go);
					}
				}
			}
			s_SceneObjects.Clear();
			s_Behaviours.Clear();
			s_StartQueue.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_DelayedDestroys.Clear();
			s_SceneLoads.Clear();
			Resources.s_Cache.Clear();
			PlayerPrefs.s_Values = null;
			Time.Host_Reset();
			Input.Host_Reset();
			Random.Host_Reset();
			Application.s_LoadedLevelName = "";
			QuitRequested = false;
		}

		internal static Component CreateComponent(GameObject aOwner, Type aType)
		{
			if (aType == typeof(RectTransform) && aOwner.m_Transform != null && !(aOwner.m_Transform is RectTransform))
			{
				RectTransform rect = new RectTransform { m_GameObject = aOwner };
				aOwner.m_Transform.MoveTo(rect);
				aOwner.m_Components[0] = rect;
				aOwner.m_Transform = rect;
				return rect;
			}
			Component component = (Component)Activator.CreateInstance(aType, true);
			component.m_GameObject = aOwner;
			// As Unity's serializer does, a new component's serialized strings, lists and arrays are
			// empty rather than null.
			foreach (System.Reflection.FieldInfo field in Serializer.Fields(aType))
			{
				if (field.DeclaringType.Assembly != typeof(Object).Assembly && field.GetValue(component) == null && (field.FieldType == typeof(string) || field.FieldType.IsArray || field.FieldType.IsGenericType))
				{
					field.SetValue(component, field.FieldType == typeof(string) ? "" : field.FieldType.IsArray ? Array.CreateInstance(field.FieldType.GetElementType(), 0) : Activator.CreateInstance(field.FieldType));
				}
			}
			aOwner.m_Components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && aOwner.m_InScene)
			{
				s_Behaviours.Add(behaviour);
			}
			return component;
		}

		internal static void Register(GameObject aObject)
		{
			aObject.m_InScene = true;
			s_SceneObjects.Add(aObject);
			s_Behaviours.AddRange(aObject.m_Components.OfType<MonoBehaviour>());
		}

		internal static void Wake(MonoBehaviour aBehaviour)
		{
			if (aBehaviour == null || aBehaviour.m_Awoken)
			{
				return;
			}
			aBehaviour.m_Awoken = true;
			s_StartQueue.Add(aBehaviour);
			Send(aBehaviour, "Awake");
			if (aBehaviour.enabled && !aBehaviour.m_Destroyed && aBehaviour.gameObject.activeInHierarchy)
			{
				SetEnabledState(aBehaviour, true);
			}
		}

		internal static void SetEnabledState(MonoBehaviour aBehaviour, bool aEnabled)
		{
			if (aBehaviour.m_EnableCalled != aEnabled)
			{
				aBehaviour.m_EnableCalled = aEnabled;
				Send(aBehaviour, aEnabled ? "OnEnable" : "OnDisable");
			}
		}

		internal static void Activate(GameObject aObject)
		{
			foreach (MonoBehaviour behaviour in aObject.m_Components.OfType<MonoBehaviour>().ToArray())
			{
				if (!aObject.activeInHierarchy)
				{
					return;
				}
				if (!behaviour.m_Awoken)
				{
					Wake(behaviour);
				}
				else if (behaviour.enabled)
				{
					SetEnabledState(behaviour, true);
				}
			}
			foreach (Transform child in aObject.m_Transform.m_Children.ToArray())
			{
				if (child.gameObject.m_ActiveSelf && aObject.activeInHierarchy)
				{
					Activate(child.gameObject);
				}
			}
		}

		internal static void Deactivate(GameObject aObject)
		{
			foreach (MonoBehaviour behaviour in aObject.m_Components.OfType<MonoBehaviour>().ToArray())
			{
				StopCoroutines(behaviour);
				if (behaviour.m_Awoken)
				{
					SetEnabledState(behaviour, false);
				}
			}
			foreach (Transform child in aObject.m_Transform.m_Children.ToArray())
			{
				if (child.gameObject.m_ActiveSelf)
				{
					Deactivate(child.gameObject);
				}
			}
		}

		internal static void QueueDestroy(Object aObject, float aDelay)
		{
			if (aDelay > 0f)
			{
				s_DelayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + aDelay, aObject));
			}
			else if (!s_DestroyQueue.Contains(aObject))
			{
				s_DestroyQueue.Add(aObject);
			}
		}

		internal static void DestroyNow(Object aObject)
		{
			if (aObject.m_Destroyed)
			{
				return;
			}
			GameObject go = aObject as GameObject;
			Component component = aObject as Component;
			if (go != null)
			{
				foreach (Transform child in go.m_Transform.m_Children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component part in go.m_Components.ToArray())
				{
					DestroyComponent(part);
				}
				go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				go.m_Transform.m_Destroyed = true;
				s_SceneObjects.Remove(go);
			}
			else if (component is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			else if (component != null)
			{
				DestroyComponent(component);
				component.gameObject.m_Components.Remove(component);
			}
			else if (aObject is ScriptableObject)
			{
				Send(aObject, "OnDisable");
				Send(aObject, "OnDestroy");
			}
			aObject.m_Destroyed = true;
		}

		static void DestroyComponent(Component aComponent)
		{
			MonoBehaviour behaviour = aComponent as MonoBehaviour;
			if (behaviour != null)
			{
				StopCoroutines(behaviour);
				if (behaviour.m_Awoken)
				{
					SetEnabledState(behaviour, false);
					Send(behaviour, "OnDestroy");
				}
				s_Behaviours.Remove(behaviour);
				s_StartQueue.Remove(behaviour);
			}
			if (!(aComponent is Transform))
			{
				aComponent.m_Destroyed = true;
			}
		}

		internal static MethodInfo FindMessage(Type aType, string aName)
		{
			MethodInfo method;
			if (!s_Messages.TryGetValue((aType, aName), out method))
			{
				for (Type type = aType; method == null && type != null && type != typeof(MonoBehaviour) && type != typeof(ScriptableObject); type = type.BaseType)
				{
					method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == aName && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
						.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				}
				s_Messages[(aType, aName)] = method;
			}
			return method;
		}

		internal static object Call(object aTarget, MethodInfo aMethod, object aValue)
		{
			try
			{
				ParameterInfo[] parameters = aMethod.GetParameters();
				if (parameters.Length == 1 && aValue == null && parameters[0].ParameterType.IsValueType)
				{
					aValue = Activator.CreateInstance(parameters[0].ParameterType);
				}
				return aMethod.Invoke(aTarget, parameters.Length == 1 ? new[] { aValue } : null);
			}
			catch (TargetInvocationException exception)
			{
				Debug.LogException(exception.InnerException);
				return null;
			}
		}

		internal static object Send(Object aTarget, string aName)
		{
			MethodInfo method = FindMessage(aTarget.GetType(), aName);
			return method == null ? null : Call(aTarget, method, null);
		}

		static void SendToRunning(MonoBehaviour aBehaviour, string aName)
		{
			if (!aBehaviour.m_Destroyed && aBehaviour.m_Started && aBehaviour.isActiveAndEnabled)
			{
				Send(aBehaviour, aName);
			}
		}

		static void SendToAll(string aName)
		{
			foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
			{
				SendToRunning(behaviour, aName);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour aOwner, IEnumerator aRoutine)
		{
			if (!aOwner.gameObject.activeInHierarchy || !aOwner.gameObject.m_InScene)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + aOwner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { m_Owner = aOwner };
			coroutine.m_Stack.Push(aRoutine);
			s_Coroutines.Add(coroutine);
			Resume(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour aOwner)
		{
			foreach (Coroutine coroutine in s_Coroutines.ToArray())
			{
				if (coroutine.m_Owner == (object)aOwner)
				{
					coroutine.m_Done = true;
					s_Coroutines.Remove(coroutine);
				}
			}
		}

		static void Resume(Coroutine aCoroutine)
		{
			while (!aCoroutine.m_Done)
			{
				IEnumerator top = aCoroutine.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
					aCoroutine.m_Stack.Clear();
					more = false;
				}
				if (aCoroutine.m_Done)
				{
					return;
				}
				if (!more)
				{
					if (aCoroutine.m_Stack.Count > 0)
					{
						aCoroutine.m_Stack.Pop();
					}
					if (aCoroutine.m_Stack.Count == 0)
					{
						aCoroutine.m_Done = true;
						s_Coroutines.Remove(aCoroutine);
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator && !(current is CustomYieldInstruction))
				{
					aCoroutine.m_Stack.Push((IEnumerator)current);
					continue;
				}
				aCoroutine.m_Wait = current;
				aCoroutine.m_WaitFrame = Time.frameCount;
				WaitForSeconds wait = current as WaitForSeconds;
				aCoroutine.m_WaitEnd = wait != null ? Time.time + wait.m_Seconds : 0f;
				return;
			}
		}

		static void ResumeCoroutines(bool aEndOfFrame)
		{
			foreach (Coroutine coroutine in s_Coroutines.ToArray())
			{
				if (coroutine.m_Done)
				{
					continue;
				}
				object wait = coroutine.m_Wait;
				bool ready;
				if (aEndOfFrame || wait is WaitForEndOfFrame)
				{
					ready = aEndOfFrame && wait is WaitForEndOfFrame;
				}
				else if (coroutine.m_WaitFrame == Time.frameCount)
				{
					ready = false;
				}
				else if (wait is Coroutine)
				{
					ready = ((Coroutine)wait).m_Done;
				}
				else if (wait is AsyncOperation)
				{
					ready = ((AsyncOperation)wait).isDone;
				}
				else if (wait is CustomYieldInstruction)
				{
					ready = !((CustomYieldInstruction)wait).keepWaiting;
				}
				else
				{
					ready = Time.time >= coroutine.m_WaitEnd;
				}
				if (ready)
				{
					Resume(coroutine);
				}
			}
		}
	}
}
