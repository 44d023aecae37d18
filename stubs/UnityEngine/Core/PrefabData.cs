// Stand-in for the Unity engine (not the engine): reads the plain JSON prefab and scene files under Resources/ and the scene folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Prefab file (&lt;Resources root&gt;/&lt;path&gt;.json) — one GameObject:
	///   { "name": "Chest", "tag": "Untagged", "layer": 8, "active": true,
	///     "position": [0,1,0], "rotation": [0,90,0] (Euler degrees), "scale": [1,1,1]   (all local),
	///     "prefab": "Other/Prefab"   (optional: start from a copy of another prefab, then apply the rest),
	///     "components": [ { "type": "BoxCollider", "enabled": true, "fields": { "center": [0,1,0], "isTrigger": true } } ],
	///     "children": [ { ...same shape... } ] }
	/// Scene file (&lt;Application.sceneFolder&gt;/&lt;name&gt;.json): { "objects": [ ...GameObjects as above... ] }.
	/// Field values (public fields, [SerializeField] fields, other fields, or settable properties, by name):
	///   numbers, strings, bools, enum names ("A, B" for flags), arrays/lists, vectors and colours as [x,y,z(,w)],
	///   a Quaternion as [x,y,z] Euler degrees or [x,y,z,w], a plain [Serializable] class as an object of its fields,
	///   {"resource":"path"} (Resources.Load of the field's type; a component type gets that prefab's component),
	///   {"child":"path/in/prefab"} ("" = the root itself) and {"child":"path","component":"Type"}
	///   (in a scene file a "child" path may also start with another top-level object's name).
	/// </summary>
	internal static class PrefabData
	{
		private sealed class Context
		{
			internal string source;
			internal readonly List<GameObject> roots = new List<GameObject>();
			internal GameObject currentRoot;
			internal readonly List<(object target, JsonElement fields, GameObject root)> assignments = new List<(object, JsonElement, GameObject)>();
		}

		private static readonly JsonDocumentOptions _options = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip
		};

		/// <summary>Builds a prefab template from a data file. onTreeBuilt runs before fields are set (so self-references resolve).</summary>
		internal static GameObject BuildPrefab(string json, string source, string defaultName, Action<GameObject> onTreeBuilt)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, _options))
			{
				Context ctx = new Context();
				ctx.source = source;
				GameObject root = BuildObject(doc.RootElement, null, ctx, defaultName);
				ctx.roots.Add(root);
				if (onTreeBuilt != null)
				{
					onTreeBuilt(root);
				}
				ApplyAssignments(ctx);
				return root;
			}
		}

		/// <summary>Builds every object of a scene file and puts them in the scene (Awake, OnEnable, then Start next frame).</summary>
		internal static void BuildScene(string json, string source)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, _options))
			{
				Context ctx = new Context();
				ctx.source = source;
				JsonElement rootEl = doc.RootElement;
				JsonElement objects;
				if (rootEl.ValueKind == JsonValueKind.Array)
				{
					objects = rootEl;
				}
				else if (rootEl.ValueKind == JsonValueKind.Object && rootEl.TryGetProperty("objects", out objects))
				{
				}
				else
				{
					objects = default(JsonElement);
				}
				if (objects.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement e in objects.EnumerateArray())
					{
						ctx.roots.Add(BuildObject(e, null, ctx, "GameObject"));
					}
				}
				else if (rootEl.ValueKind == JsonValueKind.Object)
				{
					ctx.roots.Add(BuildObject(rootEl, null, ctx, "GameObject"));
				}
				ApplyAssignments(ctx);
				foreach (GameObject root in ctx.roots)
				{
					Scene.MakeLive(root);
				}
			}
		}

		private static string GetString(JsonElement e, string name)
		{
			JsonElement v;
			if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String)
			{
				return v.GetString();
			}
			return null;
		}

		private static GameObject BuildObject(JsonElement e, Transform parent, Context ctx, string defaultName)
		{
			if (e.ValueKind != JsonValueKind.Object)
			{
				throw new FormatException("a GameObject must be a JSON object");
			}
			string name = GetString(e, "name");
			GameObject go;
			bool fromPrefab = false;
			string basePrefab = GetString(e, "prefab");
			if (basePrefab != null)
			{
				GameObject template = Resources.LoadPrefab(basePrefab);
				if (template != null)
				{
					go = Cloner.CloneTemplate(template, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
					fromPrefab = true;
				}
				else
				{
					go = new GameObject(Resources.LastPart(basePrefab), true);
				}
				if (name != null)
				{
					go.name = name;
				}
			}
			else
			{
				go = new GameObject(name ?? defaultName, true);
			}
			if (parent == null)
			{
				ctx.currentRoot = go;
			}
			else
			{
				go._transform.SetParentRaw(parent);
			}
			GameObject root = ctx.currentRoot;
			JsonElement v;
			if (e.TryGetProperty("tag", out v) && v.ValueKind == JsonValueKind.String)
			{
				go.tag = v.GetString();
			}
			if (e.TryGetProperty("layer", out v))
			{
				go.layer = ParseLayer(v);
			}
			if (e.TryGetProperty("active", out v) && (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False))
			{
				go.SetActiveFlag(v.GetBoolean());
			}
			if (TryProp(e, out v, "position", "localPosition"))
			{
				go._transform.localPosition = (Vector3)Convert(v, typeof(Vector3), ctx, root);
			}
			if (TryProp(e, out v, "rotation", "localEulerAngles", "eulerAngles"))
			{
				go._transform.localRotation = (Quaternion)Convert(v, typeof(Quaternion), ctx, root);
			}
			if (TryProp(e, out v, "scale", "localScale"))
			{
				go._transform.localScale = (Vector3)Convert(v, typeof(Vector3), ctx, root);
			}
			if (e.TryGetProperty("components", out v) && v.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement c in v.EnumerateArray())
				{
					AddComponentFromData(go, c, fromPrefab, ctx);
				}
			}
			if (e.TryGetProperty("children", out v) && v.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement c in v.EnumerateArray())
				{
					BuildObject(c, go._transform, ctx, "GameObject");
				}
			}
			return go;
		}

		private static bool TryProp(JsonElement e, out JsonElement v, params string[] names)
		{
			foreach (string n in names)
			{
				if (e.TryGetProperty(n, out v))
				{
					return true;
				}
			}
			v = default(JsonElement);
			return false;
		}

		private static int ParseLayer(JsonElement v)
		{
			if (v.ValueKind == JsonValueKind.Number)
			{
				return v.GetInt32();
			}
			string s = v.GetString() ?? "";
			int n;
			if (int.TryParse(s, out n))
			{
				return n;
			}
			int named = LayerMask.NameToLayer(s);
			if (named >= 0)
			{
				return named;
			}
			Debug.LogWarning("Prefab data: unknown layer name '" + s + "' (use a number)");
			return 0;
		}

		private static void AddComponentFromData(GameObject go, JsonElement c, bool reuse, Context ctx)
		{
			string typeName = c.ValueKind == JsonValueKind.String ? c.GetString() : GetString(c, "type");
			Type t = TypeFinder.FindComponentType(typeName);
			if (t == null)
			{
				Debug.LogError("Prefab data " + ctx.source + ": no component class named '" + typeName + "'");
				return;
			}
			Component comp = null;
			if (t == typeof(Transform))
			{
				comp = go._transform;
			}
			else if (reuse)
			{
				foreach (Component existing in go._components)
				{
					if (existing.GetType() == t)
					{
						comp = existing;
						break;
					}
				}
			}
			if (comp == null)
			{
				comp = go.GetComponent(t);
				// RequireComponent may already have added it
				if (comp == null || comp.GetType() != t)
				{
					comp = go.AddComponent(t);
				}
			}
			if (comp == null || c.ValueKind != JsonValueKind.Object)
			{
				return;
			}
			JsonElement v;
			if (c.TryGetProperty("enabled", out v) && comp is Behaviour && (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False))
			{
				((Behaviour)comp).SetEnabledFlag(v.GetBoolean());
			}
			if (c.TryGetProperty("fields", out v) && v.ValueKind == JsonValueKind.Object)
			{
				ctx.assignments.Add((comp, v.Clone(), ctx.currentRoot));
			}
		}

		private static void ApplyAssignments(Context ctx)
		{
			foreach ((object target, JsonElement fields, GameObject root) in ctx.assignments)
			{
				SetMembers(target, fields, ctx, root);
			}
		}

		private static void SetMembers(object target, JsonElement fields, Context ctx, GameObject root)
		{
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				try
				{
					if (!SetMember(target, p.Name, p.Value, ctx, root))
					{
						Debug.LogWarning("Prefab data " + ctx.source + ": " + target.GetType().Name + " has no field or settable property '" + p.Name + "'");
					}
				}
				catch (Exception e)
				{
					Debug.LogError("Prefab data " + ctx.source + ": cannot set " + target.GetType().Name + "." + p.Name + ": " + e.Message);
				}
			}
		}

		/// <summary>
		/// The host's inspector edit (`set` command): one field or settable property from a value written as in a data
		/// file (bare text is a string); {"child":"A/B"} paths start at a top-level object of the scene.
		/// </summary>
		internal static bool SetFromText(object target, string name, string text)
		{
			string json = text;
			try
			{
				using (JsonDocument.Parse(text, _options)) { }
			}
			catch (JsonException)
			{
				json = JsonSerializer.Serialize(text);
			}
			using (JsonDocument doc = JsonDocument.Parse(json, _options))
			{
				Context ctx = new Context();
				ctx.source = "set";
				foreach (GameObject go in Scene.Objects())
				{
					if (go._transform._parent == null) ctx.roots.Add(go);
				}
				return SetMember(target, name, doc.RootElement, ctx, null);
			}
		}

		private static bool SetMember(object target, string name, JsonElement value, Context ctx, GameObject root)
		{
			const BindingFlags pub = BindingFlags.Instance | BindingFlags.Public;
			FieldInfo f = target.GetType().GetField(name, pub);
			if (f != null && !f.IsInitOnly)
			{
				f.SetValue(target, Convert(value, f.FieldType, ctx, root));
				return true;
			}
			PropertyInfo prop = target.GetType().GetProperty(name, pub);
			if (prop != null && prop.CanWrite && prop.GetIndexParameters().Length == 0 && prop.GetSetMethod() != null)
			{
				prop.SetValue(target, Convert(value, prop.PropertyType, ctx, root));
				return true;
			}
			for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null && !f.IsInitOnly)
				{
					f.SetValue(target, Convert(value, f.FieldType, ctx, root));
					return true;
				}
			}
			return false;
		}

		// ---- value conversion ----

		private static object Convert(JsonElement v, Type t, Context ctx, GameObject root)
		{
			Type nullable = Nullable.GetUnderlyingType(t);
			if (nullable != null)
			{
				t = nullable;
			}
			if (v.ValueKind == JsonValueKind.Null || v.ValueKind == JsonValueKind.Undefined)
			{
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
			if (t == typeof(string))
			{
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			}
			if (t == typeof(bool))
			{
				if (v.ValueKind == JsonValueKind.String)
				{
					return bool.Parse(v.GetString());
				}
				if (v.ValueKind == JsonValueKind.Number)
				{
					return v.GetDouble() != 0;
				}
				return v.GetBoolean();
			}
			if (t.IsEnum)
			{
				if (v.ValueKind == JsonValueKind.Number)
				{
					return Enum.ToObject(t, v.GetInt64());
				}
				return Enum.Parse(t, v.GetString(), true);
			}
			if (t.IsPrimitive || t == typeof(decimal))
			{
				double d = v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetDouble();
				if (t == typeof(char))
				{
					return (char)(int)d;
				}
				return System.Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
			}
			if (v.ValueKind == JsonValueKind.Object && (v.TryGetProperty("resource", out _) || v.TryGetProperty("child", out _)))
			{
				return ResolveReference(v, t, ctx, root);
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (v.ValueKind == JsonValueKind.String)
				{
					return LoadResource(v.GetString(), t);
				}
				throw new FormatException("an engine object needs {\"resource\":...} or {\"child\":...}");
			}
			if (t == typeof(object))
			{
				switch (v.ValueKind)
				{
					case JsonValueKind.String: return v.GetString();
					case JsonValueKind.Number: return v.GetDouble();
					case JsonValueKind.True: return true;
					case JsonValueKind.False: return false;
					default: return v.GetRawText();
				}
			}
			if (t.IsArray)
			{
				Type elem = t.GetElementType();
				List<object> items = ConvertItems(v, elem, ctx, root);
				Array arr = Array.CreateInstance(elem, items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					arr.SetValue(items[i], i);
				}
				return arr;
			}
			if (t.IsGenericType && typeof(IList).IsAssignableFrom(t) && t.GetGenericArguments().Length == 1)
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in ConvertItems(v, t.GetGenericArguments()[0], ctx, root))
				{
					list.Add(item);
				}
				return list;
			}
			if (t == typeof(Quaternion) && v.ValueKind == JsonValueKind.Array && v.GetArrayLength() == 3)
			{
				return Quaternion.Euler(new Vector3(F(v[0]), F(v[1]), F(v[2])));
			}
			if (v.ValueKind == JsonValueKind.Array)
			{
				return FromNumberArray(v, t);
			}
			if (v.ValueKind == JsonValueKind.Number || v.ValueKind == JsonValueKind.String)
			{
				// a struct made from a number or a string by its implicit conversion (LayerMask from an int...)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
				{
					if (m.Name != "op_Implicit" || m.ReturnType != t || m.GetParameters().Length != 1)
					{
						continue;
					}
					Type from = m.GetParameters()[0].ParameterType;
					if ((v.ValueKind == JsonValueKind.Number && from.IsPrimitive && from != typeof(bool)) || (v.ValueKind == JsonValueKind.String && from == typeof(string)))
					{
						return m.Invoke(null, new object[] { Convert(v, from, ctx, root) });
					}
				}
			}
			if (v.ValueKind == JsonValueKind.Object)
			{
				object instance = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
				foreach (JsonProperty p in v.EnumerateObject())
				{
					if (!SetMember(instance, p.Name, p.Value, ctx, root))
					{
						Debug.LogWarning("Prefab data " + ctx.source + ": " + t.Name + " has no member '" + p.Name + "'");
					}
				}
				return instance;
			}
			throw new FormatException("cannot read " + v.GetRawText() + " as " + t.Name);
		}

		private static float F(JsonElement e)
		{
			return e.ValueKind == JsonValueKind.String ? float.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetSingle();
		}

		private static List<object> ConvertItems(JsonElement v, Type elem, Context ctx, GameObject root)
		{
			List<object> items = new List<object>();
			if (v.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement item in v.EnumerateArray())
				{
					items.Add(Convert(item, elem, ctx, root));
				}
			}
			else
			{
				items.Add(Convert(v, elem, ctx, root));
			}
			return items;
		}

		/// <summary>[1,2,3] into a struct: a constructor taking that many numbers, else its public numeric fields in order.</summary>
		private static object FromNumberArray(JsonElement v, Type t)
		{
			int n = v.GetArrayLength();
			foreach (ConstructorInfo ctor in t.GetConstructors())
			{
				ParameterInfo[] ps = ctor.GetParameters();
				if (ps.Length != n)
				{
					continue;
				}
				bool numeric = true;
				foreach (ParameterInfo p in ps)
				{
					numeric &= p.ParameterType.IsPrimitive && p.ParameterType != typeof(bool);
				}
				if (!numeric)
				{
					continue;
				}
				object[] args = new object[n];
				for (int i = 0; i < n; i++)
				{
					args[i] = System.Convert.ChangeType(v[i].GetDouble(), ps[i].ParameterType, CultureInfo.InvariantCulture);
				}
				return ctor.Invoke(args);
			}
			object instance = Activator.CreateInstance(t);
			int k = 0;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (k >= n)
				{
					break;
				}
				if (f.FieldType.IsPrimitive)
				{
					f.SetValue(instance, System.Convert.ChangeType(v[k++].GetDouble(), f.FieldType, CultureInfo.InvariantCulture));
				}
			}
			return instance;
		}

		private static object LoadResource(string path, Type t)
		{
			if (typeof(Component).IsAssignableFrom(t))
			{
				GameObject prefab = Resources.LoadPrefab(path);
				return prefab != null ? prefab.GetComponent(t) : null;
			}
			return Resources.Load(path, t == typeof(Object) ? typeof(GameObject) : t);
		}

		private static object ResolveReference(JsonElement v, Type t, Context ctx, GameObject root)
		{
			JsonElement r;
			if (v.TryGetProperty("resource", out r))
			{
				return LoadResource(r.GetString(), t);
			}
			string path = v.GetProperty("child").GetString() ?? "";
			GameObject target = FindInData(path, ctx, root);
			if (target == null)
			{
				Debug.LogWarning("Prefab data " + ctx.source + ": no child '" + path + "'");
				return null;
			}
			string compName = GetString(v, "component");
			if (compName != null)
			{
				return target.GetComponent(compName);
			}
			if (t == typeof(GameObject) || t == typeof(Object) || t == typeof(object))
			{
				return target;
			}
			if (t == typeof(Transform))
			{
				return target._transform;
			}
			if (typeof(Component).IsAssignableFrom(t) || t.IsInterface)
			{
				return target.GetComponent(t);
			}
			return target;
		}

		private static GameObject FindInData(string path, Context ctx, GameObject root)
		{
			path = path.Trim('/');
			if (path == "" || path == ".")
			{
				return root;
			}
			Transform t = root != null ? root._transform.Find(path) : null;
			if (t != null)
			{
				return t.gameObject;
			}
			foreach (GameObject other in ctx.roots)
			{
				if (other.name == path)
				{
					return other;
				}
				if (path.StartsWith(other.name + "/"))
				{
					t = other._transform.Find(path.Substring(other.name.Length + 1));
					if (t != null)
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}
	}
}
