// Stand-in for the Unity engine (not rebuilt): only the members that the game's scripts and the example use,
// plus Engine, the frame loop that the example and the tests drive in place of the engine's own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed = false;

		public static void DontDestroyOnLoad(Object target)
		{
		}

		// Calls OnDisable then OnDestroy on a component, or on every component of a GameObject.
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Component c in go.components.ToArray())
					Destroy(c);
				GameObject.all.Remove(go);
				return;
			}
			Component component = (Component)obj;
			Engine.Send(component, "OnDisable");
			Engine.Send(component, "OnDestroy");
			component.gameObject.components.Remove(component);
			component.destroyed = true;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
		}

		// Awake and OnEnable at once, Start before the next frame, as the engine does.
		public T AddComponent<T>() where T : Component
		{
			T component = Activator.CreateInstance<T>();
			component.gameObject = this;
			components.Add(component);
			Engine.Send(component, "Awake");
			Engine.Send(component, "OnEnable");
			if (component is MonoBehaviour)
				Engine.starts.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T)
					return (T)c;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return all.Find(delegate(GameObject go) { return go.tag == tag; });
		}

		public void SendMessage(string methodName)
		{
			foreach (Component c in components.ToArray())
				Engine.Send(c, methodName);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}
	}

	public class MonoBehaviour : Component
	{
		// Runs the routine to its first yield at once, then a step a frame.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine();
			coroutine.owner = this;
			coroutine.routine = routine;
			if (Engine.Step(coroutine))
				Engine.coroutines.Add(coroutine);
			return coroutine;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
	}

	public static class Engine
	{
		internal static List<Component> starts = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Action> messages = new List<Action>();

		public static bool Pending
		{
			get { return starts.Count + messages.Count + coroutines.Count > 0; }
		}

		// What a plug-in posts here reaches the scripts on the next frame.
		public static void Post(Action message)
		{
			messages.Add(message);
		}

		// One frame: pending Starts, posted messages, then a step of each coroutine.
		public static void RunFrame()
		{
			List<Component> started = starts;
			starts = new List<Component>();
			foreach (Component c in started)
				if (!c.destroyed)
					Send(c, "Start");
			List<Action> posted = messages;
			messages = new List<Action>();
			foreach (Action message in posted)
				Run(message);
			foreach (Coroutine coroutine in coroutines.ToArray())
				if (coroutine.owner.destroyed || !Step(coroutine))
					coroutines.Remove(coroutine);
		}

		public static void RunUntilIdle()
		{
			while (Pending)
				RunFrame();
		}

		// Calls the named message, public or private, where the script has it.
		internal static void Send(object target, string methodName)
		{
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null)
				Run(delegate { method.Invoke(target, null); });
		}

		internal static bool Step(Coroutine coroutine)
		{
			bool more = false;
			Run(delegate { more = coroutine.routine.MoveNext(); });
			return more;
		}

		// An exception is logged and ends only that call.
		public static void Run(Action call)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				Debug.LogError(e.GetBaseException());
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Time
	{
		public static readonly float deltaTime = 1f / 60f;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key)
		{
			int value;
			ints.TryGetValue(key, out value);
			return value;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Animator : Component
	{
		Dictionary<string, int> ints = new Dictionary<string, int>();

		public void SetInteger(string name, int value)
		{
			ints[name] = value;
		}

		public int GetInteger(string name)
		{
			int value;
			ints.TryGetValue(name, out value);
			return value;
		}
	}

	public class AnimationClip : Object
	{
	}

	// The legacy animation component: clip is the clip it plays.
	public class Animation : Component
	{
		public AnimationClip clip;
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

		public void AddClip(AnimationClip clip, string newName)
		{
			clips[newName] = clip;
		}

		public bool Play(string animation)
		{
			AnimationClip played;
			if (!clips.TryGetValue(animation, out played))
				return false;
			clip = played;
			return true;
		}
	}

	// Sends a real HTTP POST and waits for it in its constructor, so a coroutine that yields it
	// resumes on the next frame with the answer.
	public class WWW
	{
		static HttpClient client = new HttpClient();
		public string error;
		public string text = "";

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
			request.Content = new ByteArrayContent(postData);
			foreach (DictionaryEntry header in headers)
				if (!request.Headers.TryAddWithoutValidation((string)header.Key, (string)header.Value))
					request.Content.Headers.TryAddWithoutValidation((string)header.Key, (string)header.Value);
			try
			{
				HttpResponseMessage response = client.Send(request);
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		public static string EscapeURL(string s)
		{
			return System.Net.WebUtility.UrlEncode(s);
		}
	}
}
