// Stand-in for Unity's audio, camera, rendering and effect components: they keep the values they are given;
// AudioSource.isPlaying follows Play/Stop/Pause; Camera projects points for the UI.
using System;
using System.Linq;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		[SerializeField] internal AudioClip m_Clip;
		[SerializeField] internal float m_Volume = 1, m_Pitch = 1;
		[SerializeField] internal bool m_Loop, m_PlayOnAwake = true;
		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		/// <summary>
		/// Stays true until Stop or Pause even for a clip that does not loop, whereas Unity clears
		/// it when the clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
		internal override void OnAwake() { if (m_PlayOnAwake && m_Clip != null && m_Enabled) Play(); }
	}

	public class Camera : Behaviour
	{
		[SerializeField] internal float m_FieldOfView = 60, m_OrthographicSize = 5, m_Depth;
		[SerializeField] internal bool m_Orthographic;
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get { return FindObjectsOfType<Camera>().Where(c => c.enabled && c.gameObject.tag == "MainCamera").OrderBy(c => c.m_Depth).FirstOrDefault(); }
		}

		Vector2 Extent(float z)
		{
			float h = m_Orthographic ? m_OrthographicSize : z * (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad / 2);
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 e = Extent(l.z);
			return new Vector3((l.x / e.x + 1) / 2, (l.y / e.y + 1) / 2, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 e = Extent(v.z);
			return transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * e.x, (v.y * 2 - 1) * e.y, v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class Light : Behaviour
	{
		[SerializeField] internal float m_Intensity = 1;
		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
	}

	public class Projector : Behaviour { }

	public class CanvasGroup : Component
	{
		[SerializeField] internal float m_Alpha = 1;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
	}

	public class Material : Object
	{
		public Material() { name = "Material"; }
		/// <summary>
		/// Copies only the name, while Unity also copies the source's shader and properties.
		/// </summary>
		public Material(Material source) { name = source.name; }
		/// <summary>
		/// Both setters drop the value, whereas Unity's material keeps it for the shader and its
		/// getters.
		/// </summary>
		public void SetColor(string propertyName, Color value) { }
		public void SetFloat(string propertyName, float value) { }
	}

	public class Renderer : Component
	{
		[SerializeField] internal bool m_Enabled = true, m_ReceiveShadows = true, m_UseLightProbes;
		[SerializeField] internal Material m_SharedMaterial;
		Material instance;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
		public bool useLightProbes { get { return m_UseLightProbes; } set { m_UseLightProbes = value; } }
		// Each renderer gets its own copy on first access, as in Unity.
		public Material material
		{
			get { return instance ?? (instance = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material()); }
			set { instance = value; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		[SerializeField] internal float m_Duration = 1, m_StartSize = 1;
		[SerializeField] internal bool m_PlayOnAwake = true, m_EnableEmission = true;
		public float duration { get { return m_Duration; } set { m_Duration = value; } }
		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
		public bool isPlaying { get; private set; }
		public float time { get; private set; }
		/// <summary>
		/// Stays true until Stop, while Unity stops a system that does not loop once its duration
		/// and particles are over.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { time = 0; }
		public void Simulate(float t) { time = t; }
		internal override void OnAwake() { if (m_PlayOnAwake) Play(); }
	}
}
