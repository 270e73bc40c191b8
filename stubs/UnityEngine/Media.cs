// Stand-in for the Unity engine (not Unity): audio, lights, particles, textures and UI keep plain values;
// nothing is heard or drawn.
namespace UnityEngine
{
	public class AudioClip : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class GUISkin : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class RawImage : Component
	{
		public Texture texture;
	}
}
