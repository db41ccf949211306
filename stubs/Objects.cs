// Stand-in for UnityEngine's object model (Unity can't run here): Object with Unity's null rules
// for destroyed objects, GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// A destroyed object tests false and compares equal to null, as in Unity.
		/// </summary>
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return (!a && !b) || ((bool)a && ReferenceEquals(a, b)); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Copies the object with its components; the copy is a live scene object named
		/// "name(Clone)" whose Awake runs at once. A component given returns the copy's.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = new GameObject(source.name + "(Clone)", false, null);
			copy.tag = source.tag;
			foreach (Component c in source.components)
				copy.components.Add(c.copyTo(copy));
			// References to the original's own parts point at the copy's, as Unity's do.
			foreach (Component c in copy.components)
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(c);
						if (ReferenceEquals(v, source))
							f.SetValue(c, copy);
						else if (v is Component && ReferenceEquals(((Component)v).gameObject, source))
							f.SetValue(c, copy.components[source.components.IndexOf((Component)v)]);
					}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.trace("instantiated " + copy.name + " at " + position);
			foreach (Component c in copy.components.ToArray())
				Engine.send(c, "Awake");
			return original is GameObject ? copy : (Object)copy.components[source.components.IndexOf((Component)original)];
		}

		public static void Destroy(Object obj) { Destroy(obj, 0); }

		/// <summary>
		/// Takes effect at the end of the frame, or at the end of the first frame after the delay.
		/// </summary>
		public static void Destroy(Object obj, float delay) { Engine.destroyAt(obj, Time.time + delay); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects.Where(g => g.active))
			{
				if (type.IsInstanceOfType(go))
					found.Add(go);
				found.AddRange(go.components.Where(c => type.IsInstanceOfType(c)));
			}
			Array typed = Array.CreateInstance(type, found.Count);
			Array.Copy(found.ToArray(), typed, found.Count);
			return (Object[])typed;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool prefab;
		public string tag = "Untagged";
		public bool active = true;

		public GameObject(string name) : this(name, false, new Transform()) { }

		/// <summary>
		/// A prefab is kept out of the scene: it gets no messages and Find does not see it.
		/// </summary>
		internal GameObject(string name, bool prefab, Transform transform)
		{
			this.name = name;
			this.prefab = prefab;
			if (transform != null)
				attach(transform);
			if (!prefab)
				Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		void attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>
		/// Adds what RequireComponent asks for first; Awake runs at once, or when the scene being
		/// loaded is complete.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!GetComponent(r.type))
					AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type);
			attach(c);
			if (!prefab)
				Engine.awake(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(g => g.active && g.name == name); }

		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.Where(g => g.active && g.tag == tag).ToArray(); }

		public void SetActiveRecursively(bool state)
		{
			active = state;
			Engine.trace(name + (state ? " shown" : " hidden"));
		}

		/// <summary>
		/// Calls the method on each component that has one; with none, logs an error as Unity does.
		/// </summary>
		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				received |= Engine.send(c, methodName);
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }

		/// <summary>
		/// A field-by-field copy for Instantiate; parts that must not be shared copy themselves.
		/// </summary>
		internal virtual Component copyTo(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool started;

		internal override Component copyTo(GameObject owner)
		{
			Behaviour b = (Behaviour)base.copyTo(owner);
			b.started = false;
			return b;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		Quaternion turn = Quaternion.identity;
		Vector3? euler;

		public Quaternion rotation { get { return turn; } set { turn = value; euler = null; } }

		/// <summary>
		/// Reads back the angles last set, as the inspector shows them, else those of the rotation.
		/// </summary>
		public Vector3 eulerAngles
		{
			get { return euler ?? turn.eulerAngles; }
			set
			{
				turn = Quaternion.Euler(value);
				euler = new Vector3(Mathf.Repeat(value.x, 360), Mathf.Repeat(value.y, 360), Mathf.Repeat(value.z, 360));
			}
		}

		public Vector3 forward { get { return turn * Vector3.forward; } }

		/// <summary>
		/// Moves along the object's own axes.
		/// </summary>
		public void Translate(Vector3 translation) { position += turn * translation; }

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 point) { rotation = Quaternion.LookRotation(point - position); }
	}
}
