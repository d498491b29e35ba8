// Stand-in for UnityEngine, the game engine: not the real library. Only what the plug-in and
// the example's host part call; no engine loop, rendering or physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Only a null reference gives false here; in Unity a destroyed object also tests false.
		/// </summary>
		public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null);
	}

	public class ScriptableObject : Object
	{
	}

	public class GameObject : Object
	{
		private readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

		public GameObject(string name)
		{
			this.name = name;
		}

		public Transform transform { get; } = new Transform();

		public T AddComponent<T>() where T : MonoBehaviour => (T)AddComponent(typeof(T));

		/// <summary>
		/// Runs the new component's Awake, public or private, as Unity does.
		/// </summary>
		public MonoBehaviour AddComponent(Type type)
		{
			var component = (MonoBehaviour)Activator.CreateInstance(type, true);
			component.name = name;
			component.gameObject = this;
			components.Add(component);
			type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class MonoBehaviour : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Object
	{
		public Vector3 position;
	}

	public struct Vector3
	{
		public float x, y, z;
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion identity => new Quaternion { w = 1f };
	}

	public static class Time
	{
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public static class Mathf
	{
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Abs(float f) => Math.Abs(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	public static class Random
	{
		private static readonly System.Random generator = new System.Random();

		/// <summary>
		/// Gives values from min up to but not including max; Unity's float Range includes max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
	}
}
