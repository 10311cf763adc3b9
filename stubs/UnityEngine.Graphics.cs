// Stand-in for the Unity engine's cameras, textures, sprites, renderers, particles, animator and audio
// (UnityEngine). No renderer: a camera fills its target with its plain background colour, and a texture
// encodes to a real PNG through StbImageWriteSharp.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Camera : Component
    {
        // Unity's default clear colour, as red, green and blue bytes.
        static readonly byte[] background = { 49, 77, 121 };
        public RenderTexture targetTexture;

        /// <summary>
        /// Fills the target with the clear colour and draws no objects, unlike Unity, whose Render
        /// draws the scene the camera sees.
        /// </summary>
        public void Render()
        {
            for (int i = 0; i < targetTexture.pixels.Length; i++) targetTexture.pixels[i] = background[i % 3];
        }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;
        internal readonly byte[] pixels;
        public int width { get; }
        public int height { get; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        readonly byte[] pixels;
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGB24, false) { }

        /// <summary>
        /// The format and mipmap arguments are ignored and every pixel takes three bytes, unlike
        /// Unity, which honours the format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        /// <summary>Copies the source rectangle of RenderTexture.active to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                    Array.Copy(rt.pixels, (((int)source.y + y) * rt.width + (int)source.x + x) * 3, pixels, ((destY + y) * width + destX + x) * 3, 3);
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, stream);
            return stream.ToArray();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, name = texture.name };
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    [RequireComponent(typeof(Renderer))]
    public class ParticleSystem : Component { }

    public class Animator : Component
    {
        /// <summary>The triggers set, in order.</summary>
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        /// <summary>The clips played, in order.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        /// <summary>
        /// Only records the clip: volumeScale is ignored and nothing plays, unlike Unity.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip);
    }
}
