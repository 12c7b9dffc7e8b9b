// Stand-in for the game engine's sprites, renderers and audio: blank placeholder art with a size
// in world units, and audio sources with no sound device that log each clip they start.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>Size in world units at scale 1.</summary>
        public Vector2 size;
        public Sprite(string name, float width, float height) { this.name = name; size = new Vector2(width, height); }
    }

    public class Renderer : Component
    {
        internal virtual Vector2 Size { get { return Vector2.zero; } }

        /// <summary>The sprite's size times the lossy scale, centred on the object.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = Size;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        internal override Vector2 Size { get { return sprite != null ? sprite.size : Vector2.zero; } }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] bool playing;
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = clip != null;
            if (playing) Engine.Log("music: " + clip.name);
        }

        public void Pause() { playing = false; }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null) Engine.Log("sound: " + oneShot.name);
        }
    }
}
