// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, with the engine's lifecycle calls (OnEnable, Start, Update, FixedUpdate, OnDisable),
// messages and coroutines. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Object
	{
		internal bool destroyed;
		public string name;

		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static void Destroy(Object o)
		{
			// Destruction happens at once here, while Unity's Destroy waits until the end of the
			// current frame. Destroying a Transform is ignored here, while Unity refuses it with
			// an error.
			if (o is GameObject g) g.DestroyAll();
			else if (o is Component c && !(c is Transform)) c.gameObject.RemoveComponent(c);
			else if (o != null) o.destroyed = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public GameObject() : this("New Game Object") { }

		void Attach(Component c)
		{
			c.gameObject = this;
			// The name is copied once, so renaming the GameObject later leaves its components'
			// names unchanged, while in Unity a component's name always reads the object's name.
			c.name = name;
			components.Add(c);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Sync(this);
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			Attach(c);
			if (c is Behaviour b) Engine.behaviours.Add(b);
			if (c is MonoBehaviour m) Engine.Call(m, "Awake");
			Engine.Sync(this);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal void RemoveComponent(Component c)
		{
			if (c is Behaviour b) { b.enabled = false; Engine.behaviours.Remove(b); }
			components.Remove(c);
			c.destroyed = true;
		}

		internal void DestroyAll()
		{
			if (destroyed) return;
			foreach (var child in transform.children.ToList()) child.gameObject.DestroyAll();
			active = false;
			Engine.Sync(this);
			destroyed = true;
			foreach (var c in components.ToList()) { RemoveComponent(c); }
			transform.parent?.children.Remove(transform);
			Engine.objects.Remove(this);
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public bool CompareTag(string t) => tag == t;

		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

		// Every method of that name on the object's behaviours; a returned IEnumerator runs as a
		// coroutine of its behaviour. Messages are not sent to inactive objects.
		public void SendMessage(string method, object value = null)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var m in components.OfType<MonoBehaviour>().ToList())
				if (Engine.Call(m, method, value)) received = true;
			if (!received) Debug.LogError($"SendMessage {method} has no receiver!");
		}

		public void BroadcastMessage(string method, object value = null)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var g in Engine.Subtree(this).Where(g => g.activeInHierarchy).ToList())
				foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
					if (Engine.Call(m, method, value)) received = true;
			if (!received) Debug.LogError($"BroadcastMessage {method} has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public bool CompareTag(string t) => gameObject.CompareTag(t);
		public void SendMessage(string method, object value = null) => gameObject.SendMessage(method, value);
		public void BroadcastMessage(string method, object value = null) => gameObject.BroadcastMessage(method, value);
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool onEnableCalled, started;
		public bool enabled
		{
			get => isEnabled;
			set { if (isEnabled == value) return; isEnabled = value; Engine.Sync(gameObject); }
		}
		public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, fixedStep;
		internal float resumeAt;
		internal int yieldFrame;
		internal object waitOn;

		// Runs the routine to its next yield and notes what it waits for.
		internal void Step()
		{
			try
			{
				if (!routine.MoveNext()) { done = true; return; }
			}
			catch (Exception e) { Debug.LogException(e); done = true; return; }
			yieldFrame = Time.frameCount;
			fixedStep = false; waitOn = null; resumeAt = 0;
			switch (routine.Current)
			{
				case WaitForSeconds w: resumeAt = Time.time + w.seconds; break;
				case WaitForFixedUpdate _: fixedStep = true; break;
				case Coroutine c: waitOn = c; break;
				case AsyncOperation op: waitOn = op; break;
				case IEnumerator e: waitOn = owner.StartCoroutine(e); break;
			}
		}

		internal bool Ready(bool fixedPhase)
		{
			if (done || yieldFrame >= Time.frameCount || fixedStep != fixedPhase) return false;
			if (waitOn is Coroutine c) return c.done;
			if (waitOn is AsyncOperation op) return op.isDone;
			return Time.time >= resumeAt;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		// The string form stops only coroutines that were started by that name, and the scripts
		// start none that way, so it stops nothing.
		public void StopCoroutine(string methodName) { }

		public void StopAllCoroutines()
		{
			foreach (var c in Engine.coroutines.Where(c => c.owner == this)) c.done = true;
		}
	}

	public class Transform : Component
	{
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos, localScl = Vector3.one;
		Quaternion localRot = Quaternion.identity;
		// The euler angles last set, read back while the rotation is unchanged, as the engine does.
		Vector3? eulerHint;

		public Transform parent
		{
			get => parentT;
			set
			{
				var pos = position; var rot = rotation;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				// Only world position and rotation are kept. localScale is not adjusted, while
				// Unity's parent setter also keeps the world scale.
				position = pos; rotation = rot;
				Engine.Sync(gameObject);
			}
		}

		public Transform root => parentT == null ? this : parentT.root;
		/// <summary>
		/// This searches direct children by exact name only, while Unity's Transform.Find also
		/// takes paths such as "a/b".
		/// </summary>
		public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Vector3 localScale { get => localScl; set => localScl = value; }
		public Quaternion localRotation { get => localRot; set { localRot = value; eulerHint = null; } }
		public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

		public Vector3 position
		{
			get => parentT == null ? localPos : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, localPos);
			set
			{
				if (parentT == null) { localPos = value; return; }
				var s = parentT.lossyScale;
				var p = Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
				localPos = new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get => parentT == null ? localRot : parentT.rotation * localRot;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}

		public Vector3 localEulerAngles
		{
			get => eulerHint ?? localRot.eulerAngles;
			set
			{
				localRot = Quaternion.Euler(value);
				eulerHint = new Vector3(Mathf.Repeat(value.x, 360f), Mathf.Repeat(value.y, 360f), Mathf.Repeat(value.z, 360f));
			}
		}

		public Vector3 eulerAngles
		{
			get => parentT == null ? localEulerAngles : rotation.eulerAngles;
			set { if (parentT == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public void Translate(Vector3 v) => Translate(v, Space.Self);
		public void Translate(Vector3 v, Space space) => position += space == Space.World ? v : rotation * v;
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
