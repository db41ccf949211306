// Stand-in for what UnityEngine shows and plays (Unity can't run here; nothing is rendered): the
// camera's projection, animation states that advance, audio that writes a line when it plays,
// renderers and materials, the line renderer, the particle emitter and blank textures.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Perspective with a vertical field of view; screen points are pixels of Screen's size, x right
	/// and y up from the bottom left, z the distance in front of the camera.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		static Camera viewing;

		float focal { get { return Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(Screen.width / 2f + p.x * focal / p.z, Screen.height / 2f + p.y * focal / p.z, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = new Vector3((position.x - Screen.width / 2f) * position.z / focal, (position.y - Screen.height / 2f) * position.z / focal, position.z);
			return transform.rotation * p + transform.position;
		}

		/// <summary>
		/// Writes when the view comes from another camera.
		/// </summary>
		void OnGUI()
		{
			if (viewing == this)
				return;
			viewing = this;
			Engine.trace("view from " + name);
		}
	}

	public enum WrapMode { Default, Once }

	public class AnimationState
	{
		public float speed = 1;
		public float time;
		public float length;
		public WrapMode wrapMode;
	}

	/// <summary>
	/// The playing state's time advances by speed x deltaTime each frame; an unknown name throws.
	/// </summary>
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState playing;

		/// <summary>
		/// The scene's part: a clip of that length.
		/// </summary>
		public void AddClip(string clipName, float length) { states[clipName] = new AnimationState { length = length }; }

		public AnimationState this[string clipName] { get { return states[clipName]; } }

		public void CrossFade(string clipName) { playing = states[clipName]; }

		void Update()
		{
			if (playing != null)
				playing.time += playing.speed * Time.deltaTime;
		}

		internal override Component copyTo(GameObject owner)
		{
			Animation a = (Animation)base.copyTo(owner);
			a.states = states.ToDictionary(s => s.Key, s => new AnimationState { speed = s.Value.speed, time = s.Value.time, length = s.Value.length, wrapMode = s.Value.wrapMode });
			a.playing = null;
			return a;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play()
		{
			if (clip)
				Engine.trace("sound " + clip.name + " played");
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			if (clip)
				Engine.trace("sound " + clip.name + " played at " + position);
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string shaderName) { return new Shader { name = shaderName }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }

		public bool SetPass(int pass) { return true; }
	}

	/// <summary>
	/// Each renderer has a material of its own, as renderer.material gives in Unity.
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		Material own;

		public Material material
		{
			get { return own ?? (own = new Material(Shader.Find("Diffuse"))); }
			set { own = value; }
		}

		internal override Component copyTo(GameObject owner)
		{
			Renderer r = (Renderer)base.copyTo(owner);
			if (own != null)
				r.own = new Material(own.shader) { color = own.color };
			return r;
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];

		/// <summary>
		/// Nothing is drawn, so the widths are not kept.
		/// </summary>
		public void SetWidth(float start, float end) { }
		public void SetVertexCount(int count) { positions = new Vector3[count]; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;

		/// <summary>
		/// No particles are simulated, so there are none to clear.
		/// </summary>
		public void ClearParticles() { }
	}

	/// <summary>
	/// A blank placeholder: no art is drawn.
	/// </summary>
	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}
}
