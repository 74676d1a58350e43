// Stand-in for the game engine's player loop (UnityEngine): a host (test or example) builds the
// scene's objects, registers a builder for each level, then steps frames with a delta time of its
// choosing. Each frame runs FixedUpdate, Start, Update, the coroutines and LateUpdate, then the
// end-of-frame destruction and level loads, as the engine orders them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<string> levels = new List<string>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static string pendingLevel;
		static float fixedTime;

		/// <summary>Game time in seconds: the sum of the steps' delta times.</summary>
		internal static float time;

		/// <summary>Exceptions thrown by scripts: logged, and the game went on.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>The level most recently asked for, loaded or not yet.</summary>
		public static string RequestedLevel { get; private set; }

		/// <summary>The level loaded last, or null before the first load.</summary>
		public static string LoadedLevel { get; private set; }

		public static bool QuitRequested { get; private set; }
		public static int FrameCount { get; private set; }

		/// <summary>Registers the builder of a level's objects; the order of registration gives the level index.</summary>
		public static void RegisterLevel(string name, Action build)
		{
			if (!levels.Contains(name)) levels.Add(name);
			builders[name] = build;
		}

		/// <summary>A prefab: an object kept out of the scene, for Instantiate to copy.</summary>
		public static GameObject CreateAsset(string name)
		{
			GameObject go = new GameObject(name);
			go.isAsset = true;
			GameObject.all.Remove(go);
			return go;
		}

		/// <summary>Destroys every object and forgets the levels, the coroutines, the input and the logged exceptions.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray()) go.DestroyNow();
			GameObject.all.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			levels.Clear();
			builders.Clear();
			loads.Clear();
			Exceptions.Clear();
			pendingLevel = RequestedLevel = LoadedLevel = null;
			QuitRequested = false;
			FrameCount = 0;
			time = fixedTime = 0f;
			Input.Clear();
			Physics.Clear();
		}

		/// <summary>Runs one frame that stands for deltaTime seconds.</summary>
		public static void Step(float deltaTime)
		{
			FrameCount++;
			time += deltaTime;
			Time.deltaTime = deltaTime;
			foreach (MonoBehaviour script in Scripts(true))
			{
				if (script.started || !Alive(script, true)) continue;
				script.started = true;
				Messages.Invoke(script, "Start");
			}
			while (fixedTime + Time.fixedDeltaTime <= time + 1e-6f)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate", null, true);
				Physics.Simulate();
			}
			Time.deltaTime = deltaTime;
			Broadcast("Update", null, true);
			foreach (Coroutine co in coroutines.ToArray())
				if (Ready(co)) Resume(co);
			coroutines.RemoveAll(co => co.done);
			Broadcast("LateUpdate", null, true);
			Render();
			EndFrame();
		}

		/// <summary>Sends the message to the scripts of every active object, as the engine and the plug-ins send theirs.</summary>
		public static void Broadcast(string message, object value) { Broadcast(message, value, false); }

		/// <summary>A frame message goes to the enabled scripts that have started; any other to every script of an active object.</summary>
		static void Broadcast(string message, object value, bool frameMessage)
		{
			foreach (MonoBehaviour script in Scripts(frameMessage))
				if (Alive(script, frameMessage) && (!frameMessage || script.started))
					Messages.Invoke(script, message, value);
		}

		static List<MonoBehaviour> Scripts(bool enabledOnly)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is MonoBehaviour && (!enabledOnly || ((MonoBehaviour)c).enabled)) list.Add((MonoBehaviour)c);
			}
			return list;
		}

		static bool Alive(MonoBehaviour script, bool enabledOnly)
		{
			return !script.destroyed && script.gameObject.activeInHierarchy && (!enabledOnly || script.enabled);
		}

		/// <summary>The main camera "draws": each enabled renderer in front of it gets OnWillRenderObject, with Camera.current set.</summary>
		static void Render()
		{
			Camera cam = Camera.main;
			if (cam == null) return;
			Camera.current = cam;
			foreach (Renderer r in Object.FindObjectsOfType<Renderer>())
				if (r.enabled && cam.WorldToViewportPoint(r.transform.position).z > 0f)
					r.gameObject.SendMessage("OnWillRenderObject", SendMessageOptions.DontRequireReceiver);
			Camera.current = null;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, name = name };
			co.routines.Push(routine);
			Resume(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && co.name == name) co.done = true;
		}

		static bool Ready(Coroutine co)
		{
			if (co.done) return false;
			if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
			{
				// The engine stops the coroutines of an object that is destroyed or turned off.
				co.done = true;
				return false;
			}
			object wait = co.wait;
			if (wait is WaitForSeconds) return time >= co.resumeAt;
			if (wait is WWW) return ((WWW)wait).isDone;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			return true;
		}

		/// <summary>Runs the routine to its next yield; a yielded routine runs inside it first.</summary>
		static void Resume(Coroutine co)
		{
			while (co.routines.Count > 0)
			{
				IEnumerator top = co.routines.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.done = true;
					return;
				}
				if (!more)
				{
					co.routines.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					co.routines.Push((IEnumerator)current);
					continue;
				}
				co.wait = current;
				if (current is WaitForSeconds) co.resumeAt = time + ((WaitForSeconds)current).seconds;
				return;
			}
			co.done = true;
		}

		internal static void RequestLevel(string name)
		{
			RequestedLevel = name;
			pendingLevel = name;
		}

		internal static AsyncOperation RequestLevelAsync(string name)
		{
			RequestedLevel = name;
			AsyncOperation op = new AsyncOperation { levelName = name };
			loads.Add(op);
			return op;
		}

		internal static void Quit()
		{
			QuitRequested = true;
			Broadcast("OnApplicationQuit", null, false);
		}

		static void EndFrame()
		{
			foreach (Object obj in destroyQueue.ToArray()) Object.DestroyImmediate(obj);
			destroyQueue.Clear();
			// A background load reports progress over a few frames, then the level comes in.
			foreach (AsyncOperation op in loads.ToArray())
			{
				op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
				if (op.progress >= 0.9f && pendingLevel == null)
				{
					loads.Remove(op);
					pendingLevel = op.levelName;
					op.progress = 1f;
					op.isDone = true;
				}
			}
			if (pendingLevel != null)
			{
				string name = pendingLevel;
				pendingLevel = null;
				Load(name);
			}
			Input.EndFrame();
		}

		/// <summary>Replaces the scene's objects with the level's, then sends OnLevelWasLoaded with the level's index.</summary>
		static void Load(string name)
		{
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
			Action build;
			if (builders.TryGetValue(name, out build)) build();
			LoadedLevel = name;
			Broadcast("OnLevelWasLoaded", levels.IndexOf(name), false);
		}
	}
}
