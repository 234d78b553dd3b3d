// Stand-in for the Unity engine's components and assets. No renderer, no real physics: they keep state,
// move bodies by their velocity, and tell the host (Engine.Tell) what would be heard or seen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public Texture(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public float length = 1;

		public AudioClip(string name) { this.name = name; }
	}

	public class AnimationClip : Object
	{
		public float length = 1;

		public AnimationClip(string name) { this.name = name; }
	}

	public enum ForceMode { Force }

	// No gravity and no collisions: the frame loop moves a body that is not kinematic by its velocity.
	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public bool isKinematic;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (!isKinematic) velocity = velocity + force * (Time.deltaTime / mass);
		}

		public void Sleep() { velocity = Vector3.zero; }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
	}

	// Its bounds are centred on the object; the scene sets their extents.
	public class Collider : Component
	{
		public Vector3 extents = new Vector3(0.5f, 0.5f, 0.5f);

		public Bounds bounds { get { return new Bounds { center = transform.position, extents = extents }; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		// A hit for each active collider whose bounds the ray crosses within the distance.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			foreach (var o in Engine.objects.Where(o => o.activeInHierarchy && o.collider != null))
			{
				Bounds b = o.collider.bounds;
				float near = 0, far = distance;
				float[] from = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z };
				float[] lo = { b.center.x - b.extents.x, b.center.y - b.extents.y, b.center.z - b.extents.z };
				float[] hi = { b.center.x + b.extents.x, b.center.y + b.extents.y, b.center.z + b.extents.z };
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (Math.Abs(dir[i]) < 1e-6f)
					{
						if (from[i] < lo[i] || from[i] > hi[i]) near = far + 1;
						continue;
					}
					float t1 = (lo[i] - from[i]) / dir[i], t2 = (hi[i] - from[i]) / dir[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far) hits.Add(new RaycastHit { collider = o.collider });
			}
			return hits.ToArray();
		}
	}

	// Keeps what it is given, readable back.
	public class Material
	{
		public readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();

		public void SetTexture(string name, Texture value) { values[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { values[name + " offset"] = value; }
		public void SetTextureScale(string name, Vector2 value) { values[name + " scale"] = value; }
		public void SetColor(string name, Color value) { values[name] = value; }

		public Texture GetTexture(string name) { return (Texture)values[name]; }
		public Vector2 GetTextureOffset(string name) { return (Vector2)values[name + " offset"]; }
		public Vector2 GetTextureScale(string name) { return (Vector2)values[name + " scale"]; }
	}

	public class Renderer : Component
	{
		public Material[] materials = { new Material() };

		public Material material { get { return materials[0]; } }
	}

	// Plays for its clip's length after Play.
	public class AudioSource : Component
	{
		public AudioClip clip;
		bool playing;
		float started;

		public bool isPlaying { get { return playing && clip != null && Time.time < started + clip.length; } }

		public void Play()
		{
			playing = true;
			started = Time.time;
			Engine.Tell("sound: " + (clip == null ? "(none)" : clip.name) + " from " + name);
		}

		public void Stop() { playing = false; }
	}

	public class AnimationState
	{
		public float speed = 1;
		public float time;
	}

	// Plays its clip for the clip's length; the scene gives it its clips by name.
	public class Animation : Component
	{
		public AnimationClip clip;
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		bool playing;
		float started;

		public void AddClip(AnimationClip clip, string newName)
		{
			clips[newName] = clip;
			states[newName] = new AnimationState();
			if (this.clip == null) this.clip = clip;
		}

		public AnimationClip GetClip(string name) { return clips[name]; }

		public AnimationState this[string name] { get { return states[name]; } }

		public bool isPlaying { get { return playing && clip != null && Time.time < started + clip.length; } }

		public void Play()
		{
			playing = true;
			started = Time.time;
			Engine.Tell("animation: " + clip.name + " on " + name);
		}

		public void Stop() { playing = false; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
			Engine.Tell("particles: play on " + name);
		}

		public void Stop()
		{
			if (isPlaying) Engine.Tell("particles: stop on " + name);
			isPlaying = false;
		}
	}

	// Looks down its -z in camera space, as the engine's camera does.
	public class Camera : Component
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		bool projectionSet;
		Matrix4x4 projection;

		public static Camera main { get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.camera).FirstOrDefault(); } }
		public static Camera mainCamera { get { return main; } }

		public float aspect { get { return (float)Screen.currentResolution.width / Screen.currentResolution.height; } }

		public Matrix4x4 projectionMatrix
		{
			get { return projectionSet ? projection : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
			set { projection = value; projectionSet = true; }
		}

		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.Pose(transform.position, transform.rotation).inverse; }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float x = (2 * position.x / Screen.currentResolution.width - 1) * tan * aspect;
			float y = (2 * position.y / Screen.currentResolution.height - 1) * tan;
			return new Ray { origin = transform.position, direction = (transform.rotation * new Vector3(x, y, 1)).normalized };
		}

		// For the host: where a point of the world lies on the screen, in pixels; z is its depth.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((p.x / (p.z * tan * aspect) + 1) / 2 * Screen.currentResolution.width,
				(p.y / (p.z * tan) + 1) / 2 * Screen.currentResolution.height, p.z);
		}
	}

	// Its screen rectangle is transform.position x the screen's size + pixelInset.
	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;

		public Rect screenRect
		{
			get
			{
				Vector3 p = transform.position;
				return new Rect(p.x * Screen.currentResolution.width + pixelInset.x, p.y * Screen.currentResolution.height + pixelInset.y,
					pixelInset.width, pixelInset.height);
			}
		}

		// Like the engine's, it does not look at enabled.
		public bool HitTest(Vector3 screenPosition) { return screenRect.Contains(screenPosition); }
	}
}
