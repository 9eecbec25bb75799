// Stand-in for the Unity engine: objects, components, transforms and scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// Copies a GameObject (or a component's GameObject) with its children and components into the scene.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Copy(original as GameObject ?? ((Component)original).gameObject);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// Given a component, this returns the copy's Transform whatever the component's type,
			// whereas Unity returns the copy's component of the same type.
			return original is GameObject ? copy : copy.transform;
		}

		static GameObject Copy(GameObject original)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag };
			Transform from = original.transform, to = copy.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			foreach (Component component in original.components.Where(c => c != from)) {
				// MemberwiseClone is shallow, so a cloned script's references to objects inside
				// the original still point at the original. Unity remaps such references to the
				// copies. The started flag is cloned too, so a copy of a script that has already
				// started never gets Start.
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			foreach (Transform child in from.children)
				Copy(child.gameObject).transform.parent = to;
			return copy;
		}

		// Removes the object at the end of the frame.
		public static void Destroy(Object obj) => Scene.doomed.Add((GameObject)obj);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public AudioSource audio => gameObject.audio;
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public List<Component> components = new List<Component>();
		public Transform transform;

		// A new object stands at the scene's root; a prefab is taken out of Scene.roots by the host.
		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Scene.roots.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
		public Component[] GetComponentsInChildren(Type type) => Scene.Tree(this).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		public Rigidbody rigidbody => GetComponent(typeof(Rigidbody)) as Rigidbody;
		public AudioSource audio => GetComponent(typeof(AudioSource)) as AudioSource;
		public Renderer renderer => GetComponent(typeof(Renderer)) as Renderer;
		/// <summary>
		/// An undefined tag gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Scene.All().Where(g => g.tag == tag).ToArray();
	}

	public class Transform : Component
	{
		public Vector3 localPosition = Vector3.zero, localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		public List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent {
			get => parentTransform;
			set {
				if (parentTransform != null) parentTransform.children.Remove(this); else Scene.roots.Remove(gameObject);
				parentTransform = value;
				if (value != null) value.children.Add(this); else Scene.roots.Add(gameObject);
			}
		}

		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
			set {
				if (parent == null) { localPosition = value; return; }
				Vector3 p = Quaternion.Inverse(parent.rotation) * (value - parent.position), s = parent.lossyScale;
				localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}

		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 forward {
			get => rotation * Vector3.forward;
			set => rotation = Quaternion.LookRotation(value, Vector3.up);
		}

		public Vector3 up => rotation * Vector3.up;

		// Finds a child by name, or a descendant by a path such as "a/b".
		public Transform Find(string path)
		{
			Transform found = this;
			foreach (string part in path.Split('/'))
				found = found?.children.Find(c => c.gameObject.name == part);
			return found;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public static void print(object message) => Console.WriteLine(message);
		public void StartCoroutine(IEnumerator routine) => Scene.StartCoroutine(this, routine);
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
