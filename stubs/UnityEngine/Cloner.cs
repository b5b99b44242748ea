// Stand-in for the Unity engine: Instantiate's deep copy and the field filling that deserialization does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>How deep placeholder children are made for Component/GameObject fields.</summary>
        internal const int MaxFillDepth = 3;
        internal const int PlaceholderListLength = 10;

        sealed class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        // ================= Instantiate

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null) srcGo = srcComp.gameObject;
            if (srcGo == null)
            {
                Object copy = original.ShallowClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(new RefComparer());
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Shell(srcGo, null, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (var p in pairs) CopyComponent(p.Key, p.Value, map);

            Transform rt = root.transform;
            if (position.HasValue)
            {
                if (parent != null) rt.SetParent(parent, false);
                rt.position = position.Value;
                rt.rotation = rotation ?? Quaternion.identity;
            }
            else
            {
                rt.localPosition = srcGo.transform.localPosition;
                rt.localRotation = srcGo.transform.localRotation;
                rt.localScale = srcGo.transform.localScale;
                if (parent != null)
                {
                    if (worldSpace)
                    {
                        rt.position = srcGo.transform.position;
                        rt.rotation = srcGo.transform.rotation;
                        rt.SetParent(parent, true);
                    }
                    else rt.SetParent(parent, false);
                }
            }
            // everything is in place: now it wakes up (Awake/OnEnable) as a whole
            if (srcGo.activeSelf) root.SetActive(true);

            if (srcComp != null)
            {
                object c;
                return map.TryGetValue(srcComp, out c) ? (Object)c : null;
            }
            return root;
        }

        static GameObject Shell(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.SetActiveQuiet(parent == null ? false : src.activeSelf);
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.m_Placeholder = src.m_Placeholder;
            map[src] = dst;
            map[src.transform] = dst.transform;
            Transform dt = dst.transform;
            if (parent != null)
            {
                dt.m_Parent = parent;
                parent.m_Children.Add(dt);
            }
            dt.localPosition = src.transform.localPosition;
            dt.localRotation = src.transform.localRotation;
            dt.localScale = src.transform.localScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = dst;
                dst.m_Components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
                Engine.ComponentAdded(n);   // inactive for now: only registered
            }
            foreach (Transform t in src.transform.m_Children)
                Shell(t.m_GameObject, dt, map, pairs);
            return dst;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            Behaviour sb = src as Behaviour;
            if (sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool own = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (own)
                    {
                        if (f.IsInitOnly) continue;
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, 0, true));
                    }
                    else if (IsSerialized(f))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, 0, false));
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool shallowOther)
        {
            if (v == null) return null;
            Object uo = v as Object;
            if (!ReferenceEquals(uo, null))
            {
                object m;
                return map.TryGetValue(uo, out m) ? m : v;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (t.IsArray)
            {
                Array a = (Array)v;
                if (a.Rank != 1) return shallowOther ? v : null;
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1, shallowOther), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object o in src) r.Add(CopyValue(o, map, depth + 1, shallowOther));
                return r;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && depth < 7)
            {
                object r = NewInstance(t);
                if (r == null) return v;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f)) f.SetValue(r, CopyValue(f.GetValue(v), map, depth + 1, false));
                return r;
            }
            return shallowOther ? v : null;
        }

        static object NewInstance(Type t)
        {
            try
            {
                if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    return Activator.CreateInstance(t, true);
                return RuntimeHelpers.GetUninitializedObject(t);
            }
            catch (Exception) { return null; }
        }

        // ================= what Unity serializes

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType, 0);
        }

        static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (depth == 0 && t.IsArray && t.GetArrayRank() == 1) return IsSerializableType(t.GetElementType(), 1);
            if (depth == 0 && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], 1);
            if (t.IsArray || t.IsGenericType || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && t != typeof(object) && !t.IsGenericTypeDefinition;
        }

        static bool IsPlain(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || t == typeof(decimal);
        }

        // ================= placeholder fill

        internal static void FillSerializedFields(Component c, int depth)
        {
            if (!Object.IsAlive(c)) return;
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    // a field that the code sets itself from GetComponent holds nothing in the prefab: the component
                    // stands beside its owner, which the code asks for it only where it wants it
                    if (Use(f).FromGetComponent.Contains(f.MetadataToken)) continue;
                    // a field hidden from the inspector holds in the prefab no object but what the code gives it:
                    // a reference stays null, a list or array of them is empty
                    if (f.IsDefined(typeof(HideInInspector), true) && HoldsObjects(f.FieldType))
                    {
                        if (f.GetValue(c) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                            f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
                        continue;
                    }
                    object cur = f.GetValue(c);
                    // an array that the code sized but left empty gets its element objects, as the prefab's array would hold them
                    Array arr = cur as Array;
                    if (arr != null && (arr.GetType().GetElementType() == typeof(GameObject) || typeof(Component).IsAssignableFrom(arr.GetType().GetElementType())) && depth < MaxFillDepth)
                        for (int i = 0; i < arr.Length; i++)
                            if (!(arr.GetValue(i) is Object) || !Object.IsAlive((Object)arr.GetValue(i)))
                                arr.SetValue(PlaceholderChild(arr.GetType().GetElementType(), f.Name + i, c, depth), i);
                    if (cur is Object ? Object.IsAlive((Object)cur) : cur != null) continue;
                    object v = FillValue(f.FieldType, f.Name, c, depth);
                    if (v != null) f.SetValue(c, v);
                    // a part named for its component (BattleMainUI._AutoBtn: BattleAutoBtn, a class named as the owner's
                    // first word and the field) carries it, as the prefab's part does
                    Type named = v is GameObject ? NamedPart(f) : null;
                    if (named != null) ((GameObject)v).AddComponentInternal(named, depth + 1);
                    // a part of the owner's own code that no code reads is one that nothing shows: the prefab keeps it hidden
                    if (v is Component && ((Component)v).transform.m_Parent == c.transform && v.GetType().Assembly == f.DeclaringType.Assembly
                        && !Use(f).Read.Contains(f.MetadataToken))
                        ((Component)v).gameObject.SetActiveQuiet(false);
                    // a part whose parent the code takes (part.transform.parent) hangs in the prefab from a holder of
                    // its own, not from the owner, which the code would else move or scale in the holder's stead
                    Transform vt = v is GameObject ? ((GameObject)v).transform : v is Component ? ((Component)v).transform : null;
                    if (vt != null && vt.m_Parent == c.transform && ParentTaken(f))
                        vt.SetParent(c.transform.AddPlaceholderChild(f.Name), false);
                }
            // a label that the code shows or hides with a part of its owner hangs from that part, which in the prefab holds it
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (KeyValuePair<FieldInfo, FieldInfo> lp in ShownWith(t))
                {
                    Component label = lp.Key.GetValue(c) as Component;
                    object part = lp.Value.GetValue(c);
                    Transform pt = part is GameObject ? ((GameObject)part).transform : part is Component ? ((Component)part).transform : null;
                    if (label != null && label.transform.m_Parent == c.transform && pt != null && pt.m_Parent == c.transform)
                        label.transform.SetParent(pt, false);
                }
        }

        static readonly Dictionary<Type, Dictionary<FieldInfo, FieldInfo>> s_ShownWith = new Dictionary<Type, Dictionary<FieldInfo, FieldInfo>>();

        // The labels of a class, each with its part, that a method of the class sets from a value it is handed where it
        // shows or hides that part by another value it is handed, and switches nothing else (CUITeamHero.SetMask:
        // m_MaskObject.SetActive(flag); m_FlagLabel.text = str)
        static Dictionary<FieldInfo, FieldInfo> ShownWith(Type t)
        {
            Dictionary<FieldInfo, FieldInfo> map;
            if (s_ShownWith.TryGetValue(t, out map)) return map;
            s_ShownWith[t] = map = new Dictionary<FieldInfo, FieldInfo>();
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                MethodBody body = m.GetMethodBody();
                byte[] il = body != null ? body.GetILAsByteArray() : null;
                int switches = 0;
                FieldInfo part = null;
                List<FieldInfo> labels = new List<FieldInfo>();
                for (int i = 0; il != null && i + 5 <= il.Length; i++)
                {
                    if (Calls(m, il, i, "SetActive", null)) switches++;
                    // ldarg.0, ldfld (the field), ldarg.1..3, then the call
                    if (i + 12 > il.Length || il[i] != 0x02 || il[i + 1] != 0x7B || il[i + 6] < 0x03 || il[i + 6] > 0x05) continue;
                    FieldInfo f;
                    try { f = m.Module.ResolveField(BitConverter.ToInt32(il, i + 2)); }
                    catch (Exception) { continue; }
                    if (Calls(m, il, i + 7, "SetActive", null)) part = f;
                    else if (Calls(m, il, i + 7, "set_text", null)) labels.Add(f);
                }
                if (switches == 1 && part != null)
                    foreach (FieldInfo l in labels) map[l] = part;
            }
            return map;
        }

        static readonly Dictionary<Module, HashSet<int>> s_ParentTaken = new Dictionary<Module, HashSet<int>>();

        // The fields that some method of their module loads and then takes .transform.parent of
        static bool ParentTaken(FieldInfo f)
        {
            HashSet<int> set;
            if (!s_ParentTaken.TryGetValue(f.Module, out set))
            {
                s_ParentTaken[f.Module] = set = new HashSet<int>();
                foreach (Type t in f.Module.GetTypes())
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        MethodBody body = m.GetMethodBody();
                        byte[] il = body != null ? body.GetILAsByteArray() : null;
                        for (int i = 0; il != null && i + 15 <= il.Length; i++)
                            if (il[i] == 0x7B && Calls(m, il, i + 5, "get_transform") && Calls(m, il, i + 10, "get_parent"))
                                set.Add(BitConverter.ToInt32(il, i + 1));   // ldfld's operand: the field's token
                    }
            }
            return set.Contains(f.MetadataToken);
        }

        sealed class CodeUse { internal HashSet<int> Read = new HashSet<int>(), FromGetComponent = new HashSet<int>(); }
        static readonly Dictionary<Module, CodeUse> s_Use = new Dictionary<Module, CodeUse>();

        // The fields that some method of their module reads (ldfld, ldflda), and those that it sets (stfld) right
        // from a component's GetComponent
        static CodeUse Use(FieldInfo f)
        {
            CodeUse use;
            if (!s_Use.TryGetValue(f.Module, out use))
            {
                s_Use[f.Module] = use = new CodeUse();
                foreach (Type t in f.Module.GetTypes())
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        MethodBody body = m.GetMethodBody();
                        byte[] il = body != null ? body.GetILAsByteArray() : null;
                        for (int i = 0; il != null && i + 5 <= il.Length; i++)
                        {
                            if (il[i] == 0x7B || il[i] == 0x7C) use.Read.Add(BitConverter.ToInt32(il, i + 1));
                            if (il[i] == 0x7D && i >= 5 && Calls(m, il, i - 5, "GetComponent", typeof(Component)))
                                use.FromGetComponent.Add(BitConverter.ToInt32(il, i + 1));
                        }
                    }
            }
            return use;
        }

        // The component class that a GameObject field is named for: its name is a first part of the owner's class
        // name followed by the field's name without its m_ or _
        static Type NamedPart(FieldInfo f)
        {
            Type named;
            if (s_Named.TryGetValue(f, out named)) return named;
            string stem = f.Name.StartsWith("m_", StringComparison.Ordinal) ? f.Name.Substring(2) : f.Name.TrimStart('_');
            foreach (Type t in f.DeclaringType.Assembly.GetTypes())
                if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && t != f.DeclaringType && stem.Length > 0 && t.Name.Length > stem.Length
                    && t.Name.EndsWith(stem, StringComparison.Ordinal) && f.DeclaringType.Name.StartsWith(t.Name.Substring(0, t.Name.Length - stem.Length), StringComparison.Ordinal))
                {
                    named = t;
                    break;
                }
            return s_Named[f] = named;
        }
        static readonly Dictionary<FieldInfo, Type> s_Named = new Dictionary<FieldInfo, Type>();

        static bool Calls(MethodInfo m, byte[] il, int at, string name) { return Calls(m, il, at, name, typeof(Object)); }

        // a call of the method named, declared by the type given (null: any; Object: any of the engine's)
        static bool Calls(MethodInfo m, byte[] il, int at, string name, Type declaring)
        {
            if (il[at] != 0x28 && il[at] != 0x6F) return false;   // call, callvirt
            try
            {
                MethodBase callee = m.Module.ResolveMethod(BitConverter.ToInt32(il, at + 1));
                return callee.Name == name && (declaring == null || callee.DeclaringType == declaring
                    || declaring == typeof(Object) && callee.DeclaringType.Assembly == typeof(Object).Assembly);
            }
            catch (Exception) { return false; }
        }

        static bool HoldsObjects(Type t)
        {
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            return typeof(Object).IsAssignableFrom(t);
        }

        static object FillValue(Type ft, string fieldName, Component owner, int depth)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray)
            {
                Type et = ft.GetElementType();
                List<object> items = FillList(et, fieldName, owner, depth);
                Array a = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(ft);
                foreach (object o in FillList(ft.GetGenericArguments()[0], fieldName, owner, depth)) l.Add(o);
                return l;
            }
            if (typeof(GameObject) == ft || typeof(Component).IsAssignableFrom(ft))
                return IsSingleton(ft) || BackReference(ft, owner) ? Enclosing(ft, owner) : KeepsOwnerUnserialized(ft, owner) ? Beside(ft, owner, depth)
                    : depth < MaxFillDepth ? PlaceholderChild(ft, fieldName, owner, depth) : null;
            if (typeof(Object).IsAssignableFrom(ft)) return null;
            if (!ft.IsValueType && ft.IsDefined(typeof(SerializableAttribute), false) && depth < MaxFillDepth)
            {
                object r = NewInstance(ft);
                if (r == null) return null;
                FillPlainObject(r, owner, depth + 1);
                return r;
            }
            return null;
        }

        // A component that keeps a static instance of itself (g_Instance) is a prefab of its own, which a
        // prefab can't point into: such a field stays null until the code sets it.
        static bool IsSingleton(Type t)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (f.FieldType == t && f.Name.IndexOf("nstance", StringComparison.Ordinal) >= 0) return true;
            return false;
        }

        // ...but a part of a window's prefab points back at the window it sits in: the nearest such
        // component already on an object above (none is made for it)
        static Component Enclosing(Type t, Component owner)
        {
            for (Transform p = owner.transform.m_Parent; p != null; p = p.m_Parent)
                foreach (Component c in p.m_GameObject.m_Components)
                    if (t.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        // ...and so does a field of the game's own class that a component above holds (BattleAutoBtn.m_BattleMainUI)
        static bool BackReference(Type t, Component owner)
        {
            return t.Assembly == owner.GetType().Assembly && Enclosing(t, owner) != null;
        }

        // A part that keeps its owner only in a field no prefab fills (not serialized) takes the owner with
        // GetComponent: the prefab holds the two on one object
        static bool KeepsOwnerUnserialized(Type t, Component owner)
        {
            bool keeps = false;
            for (Type bt = t; bt != null && bt != typeof(MonoBehaviour); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.FieldType == owner.GetType())
                    {
                        if (IsSerialized(f)) return false;
                        keeps = true;
                    }
            return keeps;
        }

        static Component Beside(Type t, Component owner, int depth)
        {
            foreach (Component c in owner.gameObject.m_Components)
                if (t.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return owner.gameObject.AddComponentInternal(t, depth);
        }

        static List<object> FillList(Type et, string fieldName, Component owner, int depth)
        {
            List<object> r = new List<object>();
            if ((et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)) && depth < MaxFillDepth)
                for (int i = 0; i < PlaceholderListLength; i++)
                {
                    object o = PlaceholderChild(et, fieldName + i, owner, depth);
                    if (o == null) break;
                    r.Add(o);
                }
            return r;
        }

        static void FillPlainObject(object o, Component owner, int depth)
        {
            for (Type t = o.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(o) != null) continue;
                    object v = FillValue(f.FieldType, f.Name, owner, depth);
                    if (v != null) f.SetValue(o, v);
                }
        }

        static object PlaceholderChild(Type type, string childName, Component owner, int depth)
        {
            if (type != typeof(GameObject) && (type.IsAbstract || type.ContainsGenericParameters)) return null;
            GameObject go = new GameObject(childName, false);
            go.m_Placeholder = true;
            go.transform.SetParent(owner.transform, false);
            // a window that is a part of another's prefab (a class named ...Wnd that no class derives from: a base of
            // windows stands for any window the code puts there) is kept inactive there until the code opens it
            if (type.Name.EndsWith("Wnd", StringComparison.Ordinal) && !Array.Exists(type.Assembly.GetTypes(), t => t.BaseType == type))
                go.SetActiveQuiet(false);
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            return go.AddComponentInternal(type, depth + 1);
        }
    }
}
