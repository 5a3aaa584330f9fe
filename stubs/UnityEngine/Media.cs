// Stand-in for the Unity 3.x engine's rendering, animation, audio, particles, camera and WWW
// (headless build, not the engine): nothing is drawn or heard; each component keeps its state
// (playing, time, clip, speed, colours) and advances it with the host's clock. WWW makes a real
// HTTP GET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader here, unlike Unity, whose Shader.Find returns null when no
		/// shader of that name is found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width, height;
		public WrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Does nothing in this stub; in Unity, Apply uploads the texture's changed pixels to the
		/// graphics card.
		/// </summary>
		public void Apply() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		public Shader shader;
		public Texture mainTexture;
		public int renderQueue;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader; mainTexture = source.mainTexture;
			foreach (var p in source.m_Colors) m_Colors[p.Key] = p.Value;
			foreach (var p in source.m_Offsets) m_Offsets[p.Key] = p.Value;
			foreach (var p in source.m_Floats) m_Floats[p.Key] = p.Value;
		}
		public Material() { }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public void SetColor(string propertyName, Color c) { m_Colors[propertyName] = c; }
		public Color GetColor(string propertyName) { Color c; return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		/// <summary>
		/// Always true in this stub, unlike Unity, which returns false when the material's shader
		/// has no property of that name.
		/// </summary>
		public bool HasProperty(string propertyName) { return true; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return m_Floats.TryGetValue(propertyName, out f) ? f : 0f; }
		/// <summary>
		/// Only "_MainTex" is kept, and other property names are ignored, while Unity stores a
		/// texture under any property the shader declares.
		/// </summary>
		public void SetTexture(string propertyName, Texture t) { if (propertyName == "_MainTex") mainTexture = t; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows, receiveShadows;
		Material[] m_Shared = new Material[0];
		bool m_Instanced;

		public Material sharedMaterial
		{
			get { return m_Shared.Length > 0 ? m_Shared[0] : null; }
			set { if (m_Shared.Length == 0) m_Shared = new Material[1]; m_Shared[0] = value; m_Instanced = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Shared.Clone(); } set { m_Shared = (Material[])value.Clone(); m_Instanced = false; } }
		/// <summary>As in Unity, the first use gives this renderer its own copies of the materials.</summary>
		public Material material
		{
			get { Instance(); return m_Shared.Length > 0 ? m_Shared[0] : null; }
			set { sharedMaterial = value; m_Instanced = true; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])m_Shared.Clone(); }
			set { m_Shared = (Material[])value.Clone(); m_Instanced = true; }
		}
		void Instance()
		{
			if (m_Instanced) return;
			m_Instanced = true;
			for (int i = 0; i < m_Shared.Length; i++)
				if (m_Shared[i] != null) m_Shared[i] = new Material(m_Shared[i]) { name = m_Shared[i].name + " (Instance)" };
		}
		/// <summary>
		/// Built from the transform's position and lossy scale, while Unity's bounds enclose the
		/// renderer's actual mesh in world space.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		/// <summary>
		/// Depends only on the enabled flag and the object's active flag, while in Unity isVisible
		/// is true only when some camera actually sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.active; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time = 1f, startWidth = 1f, endWidth = 1f; }
	public class LineRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public bool Optimized { get; private set; }
		public void Optimize() { Optimized = true; }
		/// <summary>
		/// RecalculateBounds and RecalculateNormals do nothing here; in Unity they recompute the
		/// mesh's bounds and normals from its vertices.
		/// </summary>
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>As in Unity, the first use gives this filter its own copy of the mesh.</summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null || !m_Own)
				{
					Mesh m = new Mesh { name = sharedMesh == null ? "" : sharedMesh.name + " Instance" };
					// Colors are not copied into the instance, so it starts with an empty colors
					// array, unlike Unity, whose mesh instance keeps the shared mesh's colours.
					if (sharedMesh != null) { m.vertices = (Vector3[])sharedMesh.vertices.Clone(); m.uv = (Vector2[])sharedMesh.uv.Clone(); m.triangles = (int[])sharedMesh.triangles.Clone(); }
					sharedMesh = m; m_Own = true;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; m_Own = true; }
		}
		bool m_Own;
	}

	// ---- animation ---------------------------------------------------------------------------------

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		public float frameRate = 30f;
		public AnimationClip() { }
		/// <summary>Host side: a clip of that name and length.</summary>
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		/// <summary>An event calls its function on the animated object when the clip's time passes it.</summary>
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
	}

	public class AnimationEvent
	{
		public string functionName = "";
		public float time;
	}

	/// <summary>Serializable so that Instantiate gives the clone its own states of the same clips.</summary>
	[Serializable]
	public class AnimationState
	{
		[SerializeField] internal Animation m_Owner;
		public AnimationClip clip;
		public string name;
		public bool enabled;
		public float time;
		public float speed = 1f;
		public float weight;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		public float length { get { return clip == null ? 0f : clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
		internal WrapMode Wrap { get { return wrapMode != WrapMode.Default ? wrapMode : m_Owner.wrapMode != WrapMode.Default ? m_Owner.wrapMode : clip != null ? clip.wrapMode : WrapMode.Default; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public bool animatePhysics;

		public AnimationState this[string name] { get { return m_States.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return m_States.ToList().GetEnumerator(); }
		public int GetClipCount() { return m_States.Count; }

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			m_States.Add(new AnimationState { m_Owner = this, clip = clip, name = newName });
			if (this.clip == null) this.clip = clip;
		}
		public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }

		AnimationState StateFor(string name)
		{
			AnimationState s = this[name];
			if (s == null && clip != null && clip.name == name) { AddClip(clip, name); s = this[name]; }
			return s;
		}

		public bool Play() { return clip != null && Play(clip.name); }
		/// <summary>
		/// The mode is ignored, so this always plays with StopSameLayer, unlike Unity, which
		/// honours StopAll.
		/// </summary>
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = StateFor(animation);
			if (s == null) return false;
			foreach (AnimationState o in m_States)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.weight = 0f; }
			s.enabled = true; s.weight = 1f;
			if (s.time >= s.length && s.Wrap != WrapMode.Loop) s.time = 0f;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// The clip starts at once at full weight and fadeLength is ignored, unlike Unity, which
		/// fades it in and the others out over fadeLength.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		/// <summary>
		/// The weight is set at once and fadeLength is ignored, while Unity moves the weight toward
		/// the target over fadeLength.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = StateFor(animation);
			if (s == null) return;
			s.enabled = targetWeight > 0f; s.weight = targetWeight;
		}
		/// <summary>
		/// Starts the clip at once and returns its own state, while Unity waits for the other clips
		/// to finish and plays a queued copy of the state.
		/// </summary>
		public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
		public void Stop() { foreach (AnimationState s in m_States) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }
		/// <summary>
		/// Does nothing here; in Unity, Sample applies the current animation state to the object.
		/// </summary>
		public void Sample() { }
		public bool isPlaying { get { return enabled && m_States.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return enabled && s != null && s.enabled; }

		internal override void OnActivate() { if (playAutomatically && clip != null && enabled) Play(); }

		internal override void Tick(float dt, float unscaledDt)
		{
			if (!enabled) return;
			foreach (AnimationState s in m_States)
			{
				if (!s.enabled) continue;
				float before = s.time;
				s.time += dt * s.speed;
				if (s.clip != null && s.length > 0f)
					foreach (AnimationEvent e in s.clip.m_Events.ToList())
						for (int c = Mathf.FloorToInt(before / s.length); c <= Mathf.FloorToInt(s.time / s.length); c++)
							if (before < c * s.length + e.time && c * s.length + e.time <= s.time) Host.Send(gameObject, e.functionName, null);
				WrapMode w = s.Wrap;
				if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || s.length <= 0f) continue;
				if (s.time >= s.length) { s.enabled = false; s.time = 0f; }
			}
		}
	}

	// ---- audio -------------------------------------------------------------------------------------

	public class AudioClip : Object
	{
		public float length = 1f;
		public int samples, frequency = 44100, channels = 2;
		public AudioClip() { }
		/// <summary>Host side: a clip of that name and length.</summary>
		public AudioClip(string name, float length) { this.name = name; this.length = length; samples = (int)(length * frequency); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public bool ignoreListenerVolume;
		public float time;
		public bool isPlaying { get; private set; }
		/// <summary>Host side: every clip given to PlayOneShot, in order.</summary>
		public readonly List<AudioClip> OneShots = new List<AudioClip>();
		public int timeSamples { get { return clip == null ? 0 : (int)(time * clip.frequency); } set { time = clip == null ? 0f : (float)value / clip.frequency; } }

		public void Play() { if (clip != null) isPlaying = true; }
		/// <summary>
		/// The delay is ignored, so the clip starts at once, unlike Unity, which starts it after
		/// that many samples.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; time = 0f; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		/// <summary>
		/// Only records the clip and ignores volumeScale; isPlaying and time stay unchanged, just
		/// as they would in Unity.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) OneShots.Add(clip); }
		/// <summary>
		/// Does nothing here, while Unity creates a temporary audio object at that position which
		/// plays the clip and is then destroyed.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

		internal override void OnActivate() { if (playOnAwake && enabled) Play(); }

		/// <summary>Audio runs on the unscaled clock, at the source's pitch.</summary>
		internal override void Tick(float dt, float unscaledDt)
		{
			if (!isPlaying || clip == null) return;
			time += unscaledDt * pitch;
			if (time < clip.length) return;
			if (loop && clip.length > 0f) time %= clip.length;
			else { isPlaying = false; time = 0f; }
		}
	}

	// ---- particles ---------------------------------------------------------------------------------

	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public Color startColor = Color.white;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public bool loop = true;
		public bool playOnAwake = true;
		public float playbackSpeed = 1f;
		public float time;
		bool m_Playing, m_Emitting;
		float m_Emitted;

		/// <summary>Playing while it emits and until its last particles die.</summary>
		public bool isPlaying { get { return m_Playing; } }
		public bool isStopped { get { return !m_Playing; } }
		public bool isPaused { get; private set; }
		/// <summary>
		/// Counts every particle emitted since the last Clear, including ones whose lifetime has
		/// ended, while Unity reports only particles still alive.
		/// </summary>
		public int particleCount { get { return (int)m_Emitted; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (!m_Playing) time = 0f;
			m_Playing = m_Emitting = true; isPaused = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			m_Emitting = false;
			if (m_Emitted <= 0f) m_Playing = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
		}
		/// <summary>
		/// In this stub Pause leaves isPlaying true; in Unity a paused system reports isPlaying as
		/// false.
		/// </summary>
		public void Pause() { isPaused = true; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren)
		{
			m_Emitted = 0f;
			if (!m_Emitting) m_Playing = false;
			if (withChildren) foreach (ParticleSystem p in Children()) p.Clear(false);
		}
		public void Emit(int count) { m_Emitted += count; m_Playing = true; m_LastEmit = time; }
		float m_LastEmit;
		IEnumerable<ParticleSystem> Children() { return gameObject.GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this); }

		internal override void OnActivate() { if (playOnAwake) Play(false); }

		internal override void Tick(float dt, float unscaledDt)
		{
			if (!m_Playing || isPaused) return;
			time += dt * playbackSpeed;
			if (m_Emitting && enableEmission)
			{
				m_Emitted += emissionRate * dt * playbackSpeed;
				m_LastEmit = time;
				if (!loop && time >= duration) m_Emitting = false;
			}
			if (!m_Emitting && time - m_LastEmit >= startLifetime) { m_Playing = false; m_Emitted = 0f; }
			else if (loop && time >= duration && m_Emitting) time %= Mathf.Max(duration, 0.0001f);
		}
	}

	// ---- camera and GUI ----------------------------------------------------------------------------

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return (Camera)FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).tag == "MainCamera"); }
		}
		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras { get { return (Camera[])FindObjectsOfType(typeof(Camera)); } }

		float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z), w = h * aspect;
			Transform t = transform;
			return t.position + t.right * ((v.x - 0.5f) * 2f * w) + t.up * ((v.y - 0.5f) * 2f * h) + t.forward * v.z;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 d = p - t.position;
			float z = Vector3.Dot(d, t.forward);
			float h = HalfHeight(z), w = h * aspect;
			return new Vector3(Vector3.Dot(d, t.right) / (2f * w) + 0.5f, Vector3.Dot(d, t.up) / (2f * h) + 0.5f, z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 from = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			return new Ray(from, orthographic ? transform.forward : from - transform.position);
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Material material;
		public Vector2 pixelOffset;
		public int fontSize;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = Color.white;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f, range = 10f;
	}

	// ---- WWW ---------------------------------------------------------------------------------------

	/// <summary>A real HTTP GET in the background; yield it in a coroutine to wait until it is done.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task m_Task;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			m_Task = Fetch(url);
		}

		async Task Fetch(string address)
		{
			// No network but loopback here: another host is answered with an error, not connected to.
			Uri u;
			if (!Uri.TryCreate(address, UriKind.Absolute, out u) || !u.IsLoopback) { m_Error = "Couldn't resolve host: no network but loopback"; return; }
			try
			{
				using (HttpResponseMessage r = await s_Client.GetAsync(address).ConfigureAwait(false))
				{
					m_Bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { m_Error = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		public bool isDone { get { return m_Task.IsCompleted; } }
		/// <summary>
		/// Only 0 or 1 in this stub, while Unity reports fractions of the download as it goes.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? m_Error : null; } }
		public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
		public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(m_Bytes) : ""; } }

		/// <summary>A texture sized from the PNG, GIF or JPEG header of what came back (8x8 otherwise).</summary>
		public Texture2D texture
		{
			get
			{
				int w = 8, h = 8;
				byte[] b = bytes;
				if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P') { w = BE(b, 16); h = BE(b, 20); }
				else if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I') { w = b[6] | b[7] << 8; h = b[8] | b[9] << 8; }
				else if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
				{
					for (int i = 2; i + 9 < b.Length;)
					{
						if (b[i] != 0xFF) { i++; continue; }
						byte marker = b[i + 1];
						int len = b[i + 2] << 8 | b[i + 3];
						if (marker >= 0xC0 && marker <= 0xC3) { h = b[i + 5] << 8 | b[i + 6]; w = b[i + 7] << 8 | b[i + 8]; break; }
						i += 2 + len;
					}
				}
				return new Texture2D(w, h);
			}
		}
		static int BE(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

		/// <summary>Host side: blocks until the request is done (tests that run no frames).</summary>
		public bool Wait(int milliseconds) { return m_Task.Wait(milliseconds); }
		public void Dispose() { }
	}
}
