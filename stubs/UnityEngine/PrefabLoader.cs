// Part of the Unity engine stand-in (internal, not Unity API): reads the plain XML definitions that
// Resources.Load finds under Application.dataPath + "/Resources/".
//
// A prefab, "<name>.prefab", whose root element is the root object (named after the file):
//   <GameObject tag="Player" layer="8" active="true">           tag, layer, active: optional
//     <Transform position="0 1 0" rotation="0 90 0" scale="1 1 1"/>   local values, rotation in Euler degrees; optional
//     <Component type="Ns.CarController" enabled="true">          type: full or short name in any loaded assembly
//       <speed>12.5</speed>                                        a serialised field by name (or a FormerlySerializedAs name):
//       <label>Cab</label>                                           numbers (invariant culture), bool, string
//       <mode>Fast</mode>                                            enums by name ("A, B" for flags)
//       <offset>0 1.5 -2</offset>                                    engine value types: numbers in field order
//                                                                    (Vector3 x y z, Quaternion x y z w, Color r g b a, LayerMask mask)
//       <wheel ref="Body/Wheel"/>                                    object of this prefab by path from the root ("" = root); a
//                                                                    component-typed field gets that object's component of its type
//       <config resource="Configs/Car"/>                             another resource (Resources.Load of the field's type)
//       <settings><maxRpm>3000</maxRpm></settings>                   [Serializable] class or struct: its fields as child elements
//       <wheels><item ref="WL"/><item ref="WR"/></wheels>            array or List<T>: one <item> per element
//       <target null="true"/>                                        null
//     </Component>
//     <GameObject name="Body"> ... </GameObject>                  children, same format (name required)
//   </GameObject>
// The template stays outside every scene and inactive in the hierarchy (no Awake); Instantiate makes live
// copies whose active flags are those defined here.
//
// A ScriptableObject, "<name>.asset":
//   <ScriptableObject type="Ns.RearviewConfiguration"> fields as above (resource/null references only) </ScriptableObject>
// It is created with its fields set, then gets Awake and OnEnable.
//
// A material, "<name>.mat":  <Material shader="Particles/Additive"/>  (its shader by name, no properties)
// A render texture, "<name>.renderTexture":  <RenderTexture width="512" height="256"/>
//
// A texture, "<name>.tex":  <Texture2D width="21" height="21"/>  (blank art: every pixel clear)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using UnityEngine.Serialization;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        private sealed class Pending
        {
            internal Component Target;
            internal XmlElement Definition;
        }

        private static XmlElement ReadRoot(string file, string rootName)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.Load(file);
            XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != rootName) throw new FormatException("root element must be <" + rootName + ">");
            return root;
        }

        internal static GameObject LoadPrefab(string file, string name)
        {
            XmlElement def = ReadRoot(file, "GameObject");
            var root = new GameObject(name);
            Resources.MakeTemplate(root);
            var pending = new List<Pending>();
            Build(root, def, pending);
            foreach (Pending p in pending) SetFields(p.Target, p.Definition, root);
            foreach (Pending p in pending)
                if (p.Target is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            return root;
        }

        internal static Material LoadMaterial(string file, string name)
        {
            XmlElement def = ReadRoot(file, "Material");
            return new Material(Shader.Find(def.GetAttribute("shader"))) { name = name };
        }

        internal static RenderTexture LoadRenderTexture(string file, string name)
        {
            XmlElement def = ReadRoot(file, "RenderTexture");
            return new RenderTexture(int.Parse(def.GetAttribute("width"), CultureInfo.InvariantCulture),
                int.Parse(def.GetAttribute("height"), CultureInfo.InvariantCulture), 24, default, default) { name = name };
        }

        internal static Texture2D LoadTexture(string file, string name)
        {
            XmlElement def = ReadRoot(file, "Texture2D");
            int width = int.Parse(def.GetAttribute("width"), CultureInfo.InvariantCulture);
            int height = int.Parse(def.GetAttribute("height"), CultureInfo.InvariantCulture);
            return new Texture2D(width, height, TextureFormat.ARGB32, false) { name = name };
        }

        internal static ScriptableObject LoadScriptableObject(string file, string name)
        {
            XmlElement def = ReadRoot(file, "ScriptableObject");
            Type type = ResolveType(def.GetAttribute("type"), typeof(ScriptableObject));
            ScriptableObject so = ScriptableObject.CreateUninitialised(type);
            so.name = name;
            Serializer.InitialiseDefaults(so);
            SetFields(so, def, null);
            if (so is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            Lifecycle.AwakeScriptableObject(so);
            return so;
        }

        private static Type ResolveType(string typeName, Type baseType)
        {
            Type t = TypeResolver.Find(typeName);
            if (t == null || !baseType.IsAssignableFrom(t)) throw new FormatException("unknown " + baseType.Name + " type '" + typeName + "'");
            return t;
        }

        /// <summary>Creates the object's settings, components and children; field values come later (references need the whole tree).</summary>
        private static void Build(GameObject go, XmlElement def, List<Pending> pending)
        {
            if (def.HasAttribute("tag")) go.tag = def.GetAttribute("tag");
            if (def.HasAttribute("layer")) go.layer = int.Parse(def.GetAttribute("layer"), CultureInfo.InvariantCulture);
            if (def.HasAttribute("active")) go.m_ActiveSelf = bool.Parse(def.GetAttribute("active"));
            var claimed = new HashSet<Component>();
            foreach (XmlNode node in def.ChildNodes)
            {
                if (!(node is XmlElement e)) continue;
                switch (e.Name)
                {
                    case "Transform":
                        Transform t = go.transform;
                        if (e.HasAttribute("position")) t.localPosition = (Vector3)ParseNumbers(typeof(Vector3), e.GetAttribute("position"));
                        if (e.HasAttribute("rotation")) t.localEulerAngles = (Vector3)ParseNumbers(typeof(Vector3), e.GetAttribute("rotation"));
                        if (e.HasAttribute("scale")) t.localScale = (Vector3)ParseNumbers(typeof(Vector3), e.GetAttribute("scale"));
                        break;
                    case "Component":
                        Type type = ResolveType(e.GetAttribute("type"), typeof(Component));
                        Component c = null;
                        foreach (Component existing in go.m_Components)
                            if (existing.GetType() == type && !claimed.Contains(existing)) { c = existing; break; }
                        if (c == null) c = go.AddComponent(type);
                        if (c == null) throw new FormatException("component " + type.FullName + " could not be added to " + go.name);
                        claimed.Add(c);
                        if (c is Behaviour b && e.HasAttribute("enabled")) b.m_Enabled = bool.Parse(e.GetAttribute("enabled"));
                        pending.Add(new Pending { Target = c, Definition = e });
                        break;
                    case "GameObject":
                        var child = new GameObject(e.GetAttribute("name"));
                        child.transform.SetParent(go.transform, false);
                        Build(child, e, pending);
                        break;
                    default:
                        throw new FormatException("unexpected <" + e.Name + "> in " + go.name);
                }
            }
        }

        private static void SetFields(object target, XmlElement def, GameObject root)
        {
            Type type = target.GetType();
            foreach (XmlNode node in def.ChildNodes)
            {
                if (!(node is XmlElement e)) continue;
                FieldInfo f = FindField(type, e.Name);
                if (f == null) throw new FormatException("no serialised field '" + e.Name + "' in " + type.FullName);
                f.SetValue(target, ParseValue(f.FieldType, e, root));
            }
        }

        private static FieldInfo FindField(Type type, string name)
        {
            FieldInfo[] fields = Serializer.SerializedFields(type);
            foreach (FieldInfo f in fields)
                if (f.Name == name) return f;
            foreach (FieldInfo f in fields)
                foreach (FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(FormerlySerializedAsAttribute), false))
                    if (a.oldName == name) return f;
            return null;
        }

        private static object ParseValue(Type type, XmlElement e, GameObject root)
        {
            if (e.GetAttribute("null") == "true") return null;
            if (e.HasAttribute("resource")) return Resources.Load(e.GetAttribute("resource"), type);
            if (e.HasAttribute("ref"))
            {
                if (root == null) throw new FormatException("ref is only allowed inside a prefab");
                Transform t = e.GetAttribute("ref").Length == 0 ? root.transform : root.transform.Find(e.GetAttribute("ref"));
                if (t == null) throw new FormatException("no object '" + e.GetAttribute("ref") + "' in prefab " + root.name);
                if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
                return t.gameObject.GetComponent(type);
            }
            string text = e.InnerText;
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text.Trim(), true);
            if (type.IsPrimitive) return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (XmlNode n in e.ChildNodes)
                    if (n is XmlElement item) items.Add(ParseValue(et, item, root));
                if (type.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object o in items) list.Add(o);
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
                throw new FormatException("field of type " + type.Name + " needs a ref or resource attribute");
            if (type.IsValueType && !HasElementChildren(e)) return ParseNumbers(type, text);
            object value = Serializer.New(type);
            Serializer.InitialiseDefaults(value);
            SetFields(value, e, root);
            return value;
        }

        private static bool HasElementChildren(XmlElement e)
        {
            foreach (XmlNode n in e.ChildNodes)
                if (n is XmlElement) return true;
            return false;
        }

        /// <summary>A struct of numbers written as "1 2 3" (or "1, 2, 3"): the values go into its instance fields in declaration order.</summary>
        private static object ParseNumbers(Type type, string text)
        {
            string[] parts = text.Split(new[] { ' ', ',', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object boxed = Activator.CreateInstance(type);
            if (parts.Length > fields.Length) throw new FormatException("too many values for " + type.Name + ": " + text);
            for (int i = 0; i < parts.Length; i++)
                fields[i].SetValue(boxed, Convert.ChangeType(parts[i], fields[i].FieldType, CultureInfo.InvariantCulture));
            return boxed;
        }
    }
}
