// Reads the placeholder prefabs of Resources/ (*.prefab): blank objects with only the components, children and
// field values that the game's code looks up. No art. The format, one statement a line:
//
//   # a comment
//   Root : WindowUi_Shop UIPanel             an object and its components; the first line is the root
//   	Close : UIButton BoxCollider (tag=Btn) a child: one more tab of indent per level; (inactive), (tag=X), (layer=N)
//   Root/Close.UIButton.normalSprite = "btn" a field or property of a component of the object at that path
//
// Values: "text"; a number, true or false; an enum member's name; null; (x, y, z) for a Vector3 or Vector2,
// (r, g, b, a) for a Color; @Root/Path for an object of this prefab (the GameObject, its Transform, or its component
// of the field's type); res:Path for Resources.Load(Path) (the asset, or its component of the field's type);
// [v1, v2, ...] for an array or a List; {field = value, ...} for a new object of a plain (serializable) class;
// "name" for a field of an asset type (AudioClip, Font, ...) gives a blank asset of that type with that name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	internal static class PrefabReader
	{
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static GameObject Read(string path, string text)
		{
			using(Engine.AssetScope()) {
				GameObject root = null;
				List<Transform> stack = new List<Transform>();
				List<string> assignments = new List<string>();
				foreach(string rawLine in text.Replace("\r", "").Split('\n')) {
					string line = rawLine.TrimEnd();
					if(line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
						continue;
					if(line.Contains("=") && !line.TrimStart().StartsWith("(") && line.IndexOf('=') < IndexOrEnd(line, '(')) {
						assignments.Add(line.Trim());
						continue;
					}
					int depth = 0;
					while(depth < line.Length && line[depth] == '\t')
						depth++;
					GameObject go = ReadObject(line.Trim(), path);
					if(root == null) {
						root = go;
						stack.Add(go.transform);
						continue;
					}
					while(stack.Count > depth)
						stack.RemoveAt(stack.Count - 1);
					go.transform.SetParent(stack[stack.Count - 1]);
					stack.Add(go.transform);
				}
				if(root == null)
					root = new GameObject(System.IO.Path.GetFileName(path));
				foreach(string assignment in assignments)
					Assign(root, assignment, path);
				return root;
			}
		}

		static int IndexOrEnd(string s, char c)
		{
			int i = s.IndexOf(c);
			return i < 0 ? s.Length : i;
		}

		static GameObject ReadObject(string line, string path)
		{
			string name = line;
			string rest = "";
			int colon = line.IndexOf(':');
			if(colon >= 0) {
				name = line.Substring(0, colon).Trim();
				rest = line.Substring(colon + 1);
			}
			GameObject go = new GameObject(name);
			bool active = true;
			foreach(string token in rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)) {
				if(token == "(inactive)") {
					active = false;
				}
				else if(token.StartsWith("(tag=")) {
					go.tag = token.Substring(5, token.Length - 6);
				}
				else if(token.StartsWith("(layer=")) {
					go.layer = int.Parse(token.Substring(7, token.Length - 8), CultureInfo.InvariantCulture);
				}
				else {
					Type type = Engine.FindType(token);
					if(type == null)
						throw new FormatException(path + ".prefab: no component type " + token);
					if(go.GetComponent(type) == null || type == typeof(Transform))
						go.AddComponent(type);
				}
			}
			if(!active)
				go.SetActive(false);
			return go;
		}

		static GameObject Find(GameObject root, string objectPath, string path)
		{
			string[] parts = objectPath.Split(new[] { '/' }, 2);
			if(parts[0] != root.name)
				throw new FormatException(path + ".prefab: path " + objectPath + " does not start at the root " + root.name);
			if(parts.Length == 1)
				return root;
			Transform t = root.transform.Find(parts[1]);
			if(t == null)
				throw new FormatException(path + ".prefab: no object " + objectPath);
			return t.gameObject;
		}

		static void Assign(GameObject root, string line, string path)
		{
			int eq = line.IndexOf('=');
			string target = line.Substring(0, eq).Trim();
			string value = line.Substring(eq + 1).Trim();
			int lastDot = target.LastIndexOf('.');
			int componentDot = target.LastIndexOf('.', lastDot - 1);
			string member = target.Substring(lastDot + 1);
			string componentName = target.Substring(componentDot + 1, lastDot - componentDot - 1);
			GameObject go = Find(root, target.Substring(0, componentDot), path);
			Type componentType = Engine.FindType(componentName);
			Component component = componentType == null ? null : go.GetComponent(componentType);
			if(component == null)
				throw new FormatException(path + ".prefab: no component " + componentName + " on " + go.name);
			SetMember(root, component, member, value, path);
		}

		static void SetMember(GameObject root, object target, string member, string value, string path)
		{
			for(Type t = target.GetType(); t != null; t = t.BaseType) {
				FieldInfo field = t.GetField(member, AnyInstance | BindingFlags.DeclaredOnly);
				if(field != null) {
					field.SetValue(target, Parse(root, value, field.FieldType, path));
					return;
				}
				PropertyInfo property = t.GetProperty(member, AnyInstance | BindingFlags.DeclaredOnly);
				if(property != null && property.CanWrite) {
					property.SetValue(target, Parse(root, value, property.PropertyType, path));
					return;
				}
			}
			throw new FormatException(path + ".prefab: no member " + member + " on " + target.GetType().Name);
		}

		static object Parse(GameObject root, string value, Type type, string path)
		{
			if(value == "null")
				return null;
			if(value.StartsWith("[")) {
				List<string> items = SplitList(value.Substring(1, value.Length - 2));
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = type.IsArray ? (IList)Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
				for(int i = 0; i < items.Count; i++) {
					object item = Parse(root, items[i], element, path);
					if(type.IsArray)
						list[i] = item;
					else
						list.Add(item);
				}
				return list;
			}
			if(value.StartsWith("@"))
				return Pick(Find(root, value.Substring(1), path), type);
			if(value.StartsWith("res:")) {
				Object asset = Resources.Load(value.Substring(4));
				if(asset == null)
					throw new FormatException(path + ".prefab: no resource " + value);
				return asset is GameObject ? Pick((GameObject)asset, type) : asset;
			}
			if(value.StartsWith("{")) {
				object obj = Activator.CreateInstance(type, true);
				foreach(string item in SplitList(value.Substring(1, value.Length - 2))) {
					int eq = item.IndexOf('=');
					SetMember(root, obj, item.Substring(0, eq).Trim(), item.Substring(eq + 1).Trim(), path);
				}
				return obj;
			}
			if(value.StartsWith("\"")) {
				string text = value.Substring(1, value.Length - 2);
				if(!typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
					return text;
				Object asset = (Object)Activator.CreateInstance(type, true);
				asset.name = text;
				return asset;
			}
			if(value.StartsWith("(")) {
				float[] f = Array.ConvertAll(value.Trim('(', ')').Split(','), s => float.Parse(s.Trim(), CultureInfo.InvariantCulture));
				if(type == typeof(Color))
					return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
				if(type == typeof(Vector2))
					return new Vector2(f[0], f[1]);
				return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f);
			}
			if(type.IsEnum)
				return Enum.Parse(type, value);
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		static object Pick(GameObject go, Type type)
		{
			if(type == typeof(GameObject) || type == typeof(Object) || type == typeof(object))
				return go;
			if(type == typeof(Transform))
				return go.transform;
			Component component = go.GetComponent(type);
			if(component == null)
				throw new FormatException("no " + type.Name + " on " + go.name);
			return component;
		}

		static List<string> SplitList(string text)
		{
			List<string> items = new List<string>();
			int depth = 0;
			bool quoted = false;
			int start = 0;
			for(int i = 0; i < text.Length; i++) {
				char c = text[i];
				if(c == '"')
					quoted = !quoted;
				else if(!quoted && (c == '(' || c == '[' || c == '{'))
					depth++;
				else if(!quoted && (c == ')' || c == ']' || c == '}'))
					depth--;
				else if(!quoted && depth == 0 && c == ',') {
					items.Add(text.Substring(start, i - start).Trim());
					start = i + 1;
				}
			}
			if(text.Trim().Length > 0)
				items.Add(text.Substring(start).Trim());
			return items;
		}
	}
}
