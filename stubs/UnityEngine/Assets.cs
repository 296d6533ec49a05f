// Stand-in for Unity's assets (TextAsset, Sprite, textures, AudioClip) and plain components (audio,
// particles, animation, Canvas, CanvasGroup, Collider). Not the real engine: blank placeholders holding values.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        /// <summary>For the host: a text asset holding this text.</summary>
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    /// <summary>A blank placeholder image.</summary>
    public class Sprite : Object
    {
        public Sprite() { name = "Sprite"; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { }
    }

    /// <summary>A silent placeholder sound.</summary>
    public class AudioClip : Object
    {
        public AudioClip() { name = "AudioClip"; }
        public float length { get; set; }
    }

    /// <summary>Plays nothing; isPlaying is true from Play until Stop or Pause.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() => isPlaying = true;
    }

    public class Collider : Component { }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
