// Stands in for Unity's objects and components: a plain replacement with only the members that the
// scripts call. Transforms have no parents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
	public class Object
	{
		public static void Destroy(GameObject obj)
		{
			Engine.Send(obj, "OnDestroy");
			Engine.objects.Remove(obj);
		}
	}
	
	public class GameObject : Object
	{
		public string name;
		public string tag = "Untagged";
		public bool active = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		
		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		
		public void SetActiveRecursively(bool state)
		{
			active = state;
		}
		
		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}
		
		/// <summary>
		/// Adds the components that [RequireComponent] names first, then sends Awake.
		/// </summary>
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}
		
		Component AddComponent(Type type)
		{
			foreach(RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if(!components.Any(required.type.IsInstanceOfType))
					AddComponent(required.type);
			}
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			Engine.Send(component, "Awake");
			return component;
		}
	}
	
	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		
		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}
	
	public class Transform : Component
	{
		public Vector3 position = Vector3.zero;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		
		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		
		public Vector3 localEulerAngles { get { return eulerAngles; } }
		public Vector3 forward { get { return rotation.Rotate(new Vector3(0, 0, 1)); } }
		
		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return new Vector3(N.Vector3.Transform(direction.n, N.Quaternion.Inverse(rotation.q)));
		}
		
		/// <summary>
		/// Turns about the world axis through this position, by angle in radians.
		/// </summary>
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.n), angle) * rotation.q);
		}
	}
	
	public class MonoBehaviour : Component
	{
		internal bool started;
		internal List<(IEnumerator routine, float at)> coroutines = new List<(IEnumerator, float)>();
		
		/// <summary>
		/// Runs the routine to its first yield at once; the engine resumes it when its wait is over.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if(routine.MoveNext())
				coroutines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}
	}
	
	public class WaitForSeconds
	{
		internal float seconds;
		
		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
	
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal Type type;
		
		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}
	
	public class Camera : Component
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;
		
		/// <summary>
		/// The first active camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get { return Engine.objects.Where(o => o.active && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}
	}
	
	public class Collider : Component
	{
		public bool isTrigger;
	}
	
	public class BoxCollider : Collider {}
	
	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// The lines drawn in this frame's OnDrawGizmos, for the host to read.
		/// </summary>
		public static List<(Color color, Vector3 from, Vector3 to)> lines = new List<(Color, Vector3, Vector3)>();
		
		public static void DrawLine(Vector3 from, Vector3 to)
		{
			lines.Add((color, from, to));
		}
	}
	
	public static class Time
	{
		public static float deltaTime, smoothDeltaTime;
		internal static float time;
	}
	
	/// <summary>
	/// The host sets the size.
	/// </summary>
	public static class Screen
	{
		public static int width = 960, height = 640;
	}
	
	public static class Random
	{
		static System.Random random = new System.Random();
		
		public static int Range(int min, int max) { return random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}
}
