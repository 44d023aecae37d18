// Stand-in for the Unity engine (not the engine): Instantiate, cloning a whole hierarchy and copying serialized field values by reflection.
#pragma warning disable SYSLIB0050 // Unity's [Serializable] and [NonSerialized] rules are read through these flags
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Instantiate as Unity does it: the clone's objects and components are new, their serialized fields
	/// (public or [SerializeField], of serializable types) are copied, and references to objects or components
	/// inside the original hierarchy point at the clone's own copies. Built-in engine components copy all their state.
	/// </summary>
	internal static class Cloner
	{
		private static readonly Assembly _engine = typeof(Object).Assembly;
		private static readonly Dictionary<Type, FieldInfo[]> _fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!Object.IsAlive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcComp != null)
			{
				srcGo = srcComp.gameObject;
			}
			if (srcGo != null)
			{
				Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				GameObject clone = CloneTemplate(srcGo, map);
				clone.name = srcGo.name + "(Clone)";
				Transform t = clone._transform;
				if (placed)
				{
					t.localPosition = position;
					t.localRotation = rotation;
				}
				else
				{
					t.localPosition = srcGo._transform.position;
					t.localRotation = srcGo._transform.rotation;
				}
				Scene.MakeLive(clone);
				if (srcComp != null)
				{
					object mapped;
					return map.TryGetValue(srcComp, out mapped) ? (Object)mapped : null;
				}
				return clone;
			}
			return CloneAsset(original);
		}

		/// <summary>Clones a hierarchy into a template (out of the scene, no life cycle yet); fields are copied.</summary>
		internal static GameObject CloneTemplate(GameObject src, Dictionary<object, object> map)
		{
			GameObject clone = CloneStructure(src, map);
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
			{
				Component from = kv.Key as Component;
				if (from != null && !(from is Transform))
				{
					CopyFields(from, kv.Value, map);
				}
			}
			return clone;
		}

		private static GameObject CloneStructure(GameObject src, Dictionary<object, object> map)
		{
			GameObject c = new GameObject(src.name, true);
			c.tag = src.tag;
			c.layer = src.layer;
			c.SetActiveFlag(src.activeSelf);
			map[src] = c;
			map[src._transform] = c._transform;
			c._transform.localPosition = src._transform.localPosition;
			c._transform.localRotation = src._transform.localRotation;
			c._transform.localScale = src._transform.localScale;
			foreach (Component comp in src._components)
			{
				if (comp is Transform || comp._destroyed)
				{
					continue;
				}
				Component cc = Scene.CreateComponent(comp.GetType());
				if (cc == null)
				{
					continue;
				}
				cc._gameObject = c;
				c._components.Add(cc);
				Behaviour b = comp as Behaviour;
				if (b != null)
				{
					((Behaviour)cc).SetEnabledFlag(b.enabled);
				}
				map[comp] = cc;
			}
			foreach (Transform child in src._transform._children)
			{
				if (child._destroyed)
				{
					continue;
				}
				GameObject cchild = CloneStructure(child.gameObject, map);
				cchild._transform.SetParentRaw(c._transform);
			}
			return c;
		}

		private static Object CloneAsset(Object original)
		{
			Type t = original.GetType();
			Object copy = null;
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				try
				{
					copy = (Object)Activator.CreateInstance(t, true);
				}
				catch (Exception)
				{
					copy = null;
				}
			}
			if (copy == null)
			{
				copy = original.ShallowCopy();
			}
			else
			{
				Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				map[original] = copy;
				CopyFields(original, copy, map);
			}
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// ---- field copying ----

		private static bool IsEngineType(Type t)
		{
			return t.Assembly == _engine;
		}

		/// <summary>The fields Instantiate copies for this type: all of them for engine types, the serialized ones for game types.</summary>
		private static FieldInfo[] CopiedFields(Type type)
		{
			FieldInfo[] result;
			lock (_fieldCache)
			{
				if (_fieldCache.TryGetValue(type, out result))
				{
					return result;
				}
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type cur = type; cur != null && cur != typeof(object) && cur != typeof(Object) && cur != typeof(Component)
				&& cur != typeof(Behaviour) && cur != typeof(MonoBehaviour) && cur != typeof(ScriptableObject); cur = cur.BaseType)
			{
				bool engine = IsEngineType(cur);
				foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral)
					{
						continue;
					}
					if (engine)
					{
						if (!f.IsInitOnly || !f.FieldType.IsValueType)
						{
							list.Add(f);
						}
						continue;
					}
					if (IsSerializedField(f))
					{
						list.Add(f);
					}
				}
			}
			result = list.ToArray();
			lock (_fieldCache)
			{
				_fieldCache[type] = result;
			}
			return result;
		}

		/// <summary>
		/// What the engine's serializer gives a new game script or ScriptableObject: serialized
		/// fields left null become an empty string, an empty list or array, or a new instance of
		/// their [Serializable] class (whose own fields get the same).
		/// </summary>
		internal static void ApplySerializedDefaults(object target, int depth = 0)
		{
			if (target == null || depth > 3 || IsEngineType(target.GetType()))
			{
				return;
			}
			foreach (FieldInfo f in CopiedFields(target.GetType()))
			{
				if (f.GetValue(target) != null)
				{
					continue;
				}
				Type t = f.FieldType;
				object value = null;
				if (t == typeof(string))
				{
					value = string.Empty;
				}
				else if (t.IsArray)
				{
					value = Array.CreateInstance(t.GetElementType(), 0);
				}
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					value = Activator.CreateInstance(t);
				}
				else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
				{
					value = Activator.CreateInstance(t);
					ApplySerializedDefaults(value, depth + 1);
				}
				if (value != null)
				{
					f.SetValue(target, value);
				}
			}
		}

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
			{
				return false;
			}
			if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0)
			{
				return false;
			}
			return IsSerializableType(f.FieldType, 0);
		}

		private static bool IsSerializableType(Type t, int depth)
		{
			if (depth > 2)
			{
				return false;
			}
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
			{
				return true;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType(), depth + 1);
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type e = t.GetGenericArguments()[0];
				return !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e, depth + 1);
			}
			if (t.IsGenericType || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t))
			{
				return false;
			}
			if (IsEngineType(t) && t.IsValueType)
			{
				return true; // Vector3, Color, Rect, LayerMask...
			}
			return (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly;
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in CopiedFields(src.GetType()))
			{
				object v = f.GetValue(src);
				bool deep = IsEngineType(f.DeclaringType) || IsSerializableType(f.FieldType, 0);
				try
				{
					f.SetValue(dst, CopyValue(v, map, deep));
				}
				catch (Exception)
				{
					// read-only engine field or an incompatible value: leave the constructor's value
				}
			}
		}

		private static object CopyValue(object v, Dictionary<object, object> map, bool deep)
		{
			if (v == null)
			{
				return null;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal)
			{
				return v;
			}
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (v is Delegate)
			{
				return v;
			}
			// A game struct is copied whole here, its non-serialized fields included. Unity copies
			// only a struct's serialized fields into a clone and leaves the rest at their
			// defaults.
			if (t.IsValueType)
			{
				return v; // boxed copy
			}
			if (!deep)
			{
				return v;
			}
			object already;
			// An object reached twice in the original maps to one copy here, so fields that shared
			// it still share it in the clone. Unity serializes such plain objects inline, so
			// without [SerializeReference] each field gets its own copy.
			if (map.TryGetValue(v, out already))
			{
				return already;
			}
			Array arr = v as Array;
			if (arr != null)
			{
				if (arr.Rank != 1)
				{
					return arr.Clone();
				}
				Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				map[v] = copy;
				for (int i = 0; i < arr.Length; i++)
				{
					copy.SetValue(CopyValue(arr.GetValue(i), map, deep), i);
				}
				return copy;
			}
			if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Queue<>)
				|| t.GetGenericTypeDefinition() == typeof(Stack<>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
			{
				if (t.GetGenericTypeDefinition() == typeof(List<>))
				{
					IList copy = (IList)Activator.CreateInstance(t);
					map[v] = copy;
					foreach (object item in (IList)v)
					{
						copy.Add(CopyValue(item, map, deep));
					}
					return copy;
				}
				// other collections of engine types: same items in a new collection
				object c = Activator.CreateInstance(t, v);
				map[v] = c;
				return c;
			}
			IDictionary dict = v as IDictionary;
			if (dict != null && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(t);
				map[v] = copy;
				foreach (DictionaryEntry e in dict)
				{
					copy[CopyValue(e.Key, map, deep)] = CopyValue(e.Value, map, deep);
				}
				return copy;
			}
			if (t.Assembly == typeof(object).Assembly || t.IsGenericType)
			{
				return v; // other BCL objects are shared
			}
			// a plain class: an engine helper object (AnimationState...) or a [Serializable] game class
			object clone;
			try
			{
				clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			}
			catch (Exception)
			{
				return v;
			}
			map[v] = clone;
			bool engine = IsEngineType(t);
			for (Type cur = t; cur != null && cur != typeof(object); cur = cur.BaseType)
			{
				foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral)
					{
						continue;
					}
					object fv = f.GetValue(v);
					// Here a game class's fields that are not serialized are set to the original's
					// value: the same reference, with nothing copied. Unity's Instantiate does not
					// carry such fields across to the clone.
					bool copyIt = engine || IsSerializedField(f);
					try
					{
						f.SetValue(clone, copyIt ? CopyValue(fv, map, true) : fv);
					}
					catch (Exception)
					{
					}
				}
			}
			return clone;
		}
	}
}
