// Stand-in for the Unity engine's assets and built-in components: Sprite, Texture, Texture2D, Material, Shader,
// AudioClip, AudioSource, AudioListener, SpriteRenderer, Collider2D, Canvas, CanvasGroup and Animator. Nothing is
// drawn or heard; each keeps the values the game sets and reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 100, height = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = Math.Max(1, width);
            this.height = Math.Max(1, height);
        }

        /// <summary>A valid blank (transparent) RGBA PNG of the texture's size.</summary>
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            var body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public class Sprite : Object
    {
        public Texture texture = new Texture();
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material() { }
        public Material(Shader shader) { name = shader.name; }

        /// <summary>
        /// Values are only stored under their names, so SetColor("_Color", c) leaves color
        /// unchanged. In Unity, color is that same property.
        /// </summary>
        public void SetColor(string property, Color value) { values[property] = value; }
        public void SetFloat(string property, float value) { values[property] = value; }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
    }

    public class AudioListener : Behaviour { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider2D : Behaviour { }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    /// <summary>
    /// Records the state played or triggered. Its inspector value "events" (state or trigger name to method names)
    /// stands in for the clips' animation events: each is sent to the object on the next frame.
    /// </summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, string[]> events = new Dictionary<string, string[]>();
        string _state;

        public void Play(string stateName)
        {
            _state = stateName;
            string[] methods;
            if (events.TryGetValue(stateName, out methods))
                foreach (var m in methods) Engine.W.messages.Add(new KeyValuePair<GameObject, string>(gameObject, m));
        }

        /// <summary>
        /// This plays a state named after the trigger. In Unity, a trigger only sets a parameter,
        /// and the controller's transitions decide the state.
        /// </summary>
        public void SetTrigger(string name) { Play(name); }
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = _state }; }
    }
}
