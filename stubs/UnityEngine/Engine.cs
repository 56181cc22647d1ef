// Stands in for the Unity engine's own frame loop: the host builds GameObjects in code and calls
// Step once a frame. Messages are found by name, private ones too, on active objects only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		static HashSet<(Collider trigger, Collider other)> touching = new HashSet<(Collider, Collider)>();
		
		/// <summary>
		/// Start once before a behaviour's first Update, then Update, the coroutines whose wait is
		/// over, trigger enter and exit, LateUpdate and OnDrawGizmos.
		/// </summary>
		public static void Step(float deltaTime)
		{
			Time.deltaTime = Time.smoothDeltaTime = deltaTime;
			Time.time += deltaTime;
			foreach(MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			SendAll("Update");
			foreach(MonoBehaviour behaviour in Behaviours())
			{
				foreach(var waiting in behaviour.coroutines.Where(c => c.at <= Time.time).ToList())
				{
					behaviour.coroutines.Remove(waiting);
					behaviour.StartCoroutine(waiting.routine);
				}
			}
			Triggers();
			SendAll("LateUpdate");
			Gizmos.lines.Clear();
			SendAll("OnDrawGizmos");
		}
		
		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => o.active).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}
		
		static void SendAll(string message)
		{
			foreach(MonoBehaviour behaviour in Behaviours())
				Send(behaviour, message);
		}
		
		internal static void Send(GameObject obj, string message, params object[] args)
		{
			foreach(Component component in obj.components.ToList())
				Send(component, message, args);
		}
		
		internal static void Send(Component component, string message, params object[] args)
		{
			MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method != null && component.gameObject.active)
				method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
		
		/// <summary>
		/// A box is the position plus or minus half the localScale.
		/// </summary>
		static void Triggers()
		{
			List<Collider> colliders = objects.Where(o => o.active).SelectMany(o => o.components.OfType<Collider>()).ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach(Collider trigger in colliders.Where(c => c.isTrigger))
			{
				foreach(Collider other in colliders)
				{
					Vector3 d = trigger.transform.position - other.transform.position;
					Vector3 size = (trigger.transform.localScale + other.transform.localScale) * 0.5f;
					if(other.gameObject != trigger.gameObject && Math.Abs(d.x) < size.x && Math.Abs(d.y) < size.y && Math.Abs(d.z) < size.z)
						now.Add((trigger, other));
				}
			}
			foreach(var pair in now.Except(touching))
				Send(pair.Item1.gameObject, "OnTriggerEnter", pair.Item2);
			foreach(var pair in touching.Except(now))
				Send(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
			touching = now;
		}
	}
}
