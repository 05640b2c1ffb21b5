// Stands in for Unity: Object, GameObject, Component, MonoBehaviour, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// This Object has no == overload, so a destroyed object's reference is still non-null, unlike
    /// Unity, where it compares equal to null.
    /// </summary>
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, original.name + "(Clone)", null, map);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                Remap(c, map);
            Engine.Wake();
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            copy.transform.localPosition = position;
            copy.transform.localEulerAngles = rotation.eulerAngles;
            return copy;
        }

        // takes effect at the frame's end
        public static void Destroy(Object obj)
        {
            // Only a GameObject can be passed here; a Component throws an InvalidCastException,
            // where Unity removes just that component.
            Engine.doomed.Add((GameObject)obj);
        }

        static GameObject Copy(GameObject original, string name, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { tag = original.tag, activeSelf = original.activeSelf };
            var t = (Transform)original.transform.MemberwiseClone();
            t.gameObject = copy;
            t.children = new List<Transform>();
            t.parentTransform = null;
            t.SetParent(parent);
            copy.transform = t;
            map[original] = copy;
            map[original.transform] = t;
            foreach (var c in original.components)
            {
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (var child in original.transform.children.ToArray())
                Copy(child.gameObject, child.gameObject.name, t, map);
            return copy;
        }

        // references inside the original point into the clone; events and arrays are the clone's own
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            if (c is MonoBehaviour b)
                b.awoken = b.started = false;
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var v = f.GetValue(c);
                if (v is Object o && map.TryGetValue(o, out var m))
                    f.SetValue(c, m);
                else if (v is UnityEventBase)
                    f.SetValue(c, Activator.CreateInstance(v.GetType()));
                else if (v is Array a)
                {
                    a = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++)
                        if (a.GetValue(i) is Object e && map.TryGetValue(e, out var me))
                            a.SetValue(me, i);
                    f.SetValue(c, a);
                }
            }
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf = true;
        internal List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, where Unity gives a plain Transform to
            // objects made this way.
            transform = new RectTransform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake();
        }

        public T GetComponent<T>()
        {
            return components.Prepend(transform).OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.Wake();
            return c;
        }

        public static GameObject Find(string name)
        {
            // Only the name is matched, so a path with slashes finds nothing here, unlike Unity.
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        internal void Remove()
        {
            destroyed = true;
            transform.SetParent(null);
            foreach (var child in transform.children.ToArray())
                child.gameObject.Remove();
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        // runs to the first yield at once, then on in the frames after
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { owner = this, body = routine };
            if (r.Step())
                Engine.routines.Add(r);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal Vector3 euler;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        // kept in 0..360, as Unity reads them back
        public Vector3 localEulerAngles
        {
            get { return euler; }
            set { euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            // World position only adds the parents' local positions, ignoring their rotation and
            // scale, and it has no setter, unlike Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
        }

        // the local z axis after the x and y rotations
        public Vector3 forward
        {
            get
            {
                // Only this transform's own x and y angles are used, so a parent's rotation does
                // not turn forward as it would in Unity.
                float x = euler.x * Mathf.Deg2Rad, y = euler.y * Mathf.Deg2Rad;
                return new Vector3((float)(Math.Cos(x) * Math.Sin(y)), (float)-Math.Sin(x), (float)(Math.Cos(x) * Math.Cos(y)));
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        public void SetAsFirstSibling()
        {
            // A transform with no parent throws a NullReferenceException here, where Unity
            // reorders it among the scene's root objects.
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        static float Wrap(float angle)
        {
            angle %= 360;
            return angle < 0 ? angle + 360 : angle;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
    }
}
