// Stands in for Unity: Camera, colliders and Physics, audio, art assets, Animator and LineRenderer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // orthographic, looking along +z
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        public static Camera main
        {
            // The first active Camera in creation order is returned whatever its tag, where
            // Unity's Camera.main takes the first enabled camera tagged MainCamera.
            get { return Engine.Find<Camera>().FirstOrDefault(); }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x / pixelWidth * 2 - 1) * orthographicSize * aspect,
                eye.y + (position.y / pixelHeight * 2 - 1) * orthographicSize, eye.z + position.z);
        }
    }

    public class PolygonCollider2D : Component
    {
        public Vector2[] points = new Vector2[0];

        // even-odd rule on the polygon placed at the object's position
        public bool OverlapPoint(Vector2 point)
        {
            // The polygon is only moved by the object's position, so its rotation, scale and the
            // collider's offset have no effect here, unlike Unity.
            Vector3 o = transform.position;
            float x = point.x - o.x, y = point.y - o.y;
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i], b = points[j];
                if ((a.y > y) != (b.y > y) && x < (b.x - a.x) * (y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // every active box collider that the ray crosses within maxDistance
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            // Boxes are treated as axis-aligned and unscaled, and direction is not normalized, so
            // maxDistance counts multiples of its length; a box that holds the origin is reported,
            // where Unity skips colliders the ray starts inside.
            var hits = new List<RaycastHit>();
            foreach (var box in Engine.Find<BoxCollider>())
            {
                Vector3 c = box.transform.position + box.center;
                float near = 0, far = maxDistance;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float lo = c[i] - box.size[i] / 2, hi = c[i] + box.size[i] / 2;
                    if (Math.Abs(direction[i]) < 1e-9f)
                    {
                        if (origin[i] < lo || origin[i] > hi)
                            far = -1;
                        continue;
                    }
                    float t1 = (lo - origin[i]) / direction[i], t2 = (hi - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                    hits.Add(new RaycastHit { collider = box });
            }
            return hits.ToArray();
        }
    }

    public class AudioClip : Object
    {
        public int samples;
        public int channels;
        public int frequency;
        float[] data;

        public float length
        {
            get { return (float)samples / frequency; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool SetData(float[] values, int offsetSamples)
        {
            Array.Copy(values, 0, data, offsetSamples * channels, Math.Min(values.Length, data.Length - offsetSamples * channels));
            return true;
        }

        public bool GetData(float[] values, int offsetSamples)
        {
            Array.Copy(data, offsetSamples * channels, values, 0, Math.Min(values.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying;
        float position;
        float loudness = 1;

        public float volume
        {
            get { return loudness; }
            set { loudness = Mathf.Clamp(value, 0, 1); }
        }

        public float time
        {
            get { return position; }
            set { position = Mathf.Clamp(value, 0, clip == null ? 0 : clip.length); }
        }

        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(position * clip.frequency); }
        }

        // plays on from time, so that it resumes after Pause
        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }

        public void Stop()
        {
            isPlaying = false;
            position = 0;
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying)
                return;
            time = position + deltaTime * pitch;
            if (position >= clip.length)
                isPlaying = false;
        }
    }

    public class Sprite : Object
    {
        public Vector2 size;
    }

    public class Texture : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;

        public TextAsset(string text) { this.text = text; }
    }

    // keeps its parameters; nothing animates
    public class Animator : Component
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0; }
    }

    public class LineRenderer : Component
    {
        public float startWidth;
        public float endWidth;
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }
}
