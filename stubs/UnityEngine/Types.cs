// Stand-ins for Unity's rendering, sound, animation and physics components and assets. Nothing is
// drawn, played or simulated here: they hold the values the game sets.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent)
		{
		}
	}

	public enum FontStyle
	{
		Normal,
		Bold,
		Italic
	}

	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class AudioClip : Object
	{
	}

	public class Material : Object
	{
		public Color color;
		public int renderQueue;
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component
	{
		Material m_Material;
		public int sortingOrder;

		public Material material
		{
			get { return m_Material ?? (m_Material = new Material()); }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Collider : Behaviour
	{
	}

	public class BoxCollider : Collider
	{
	}

	public class Camera : Behaviour
	{
		static Camera s_Main;
		public float orthographicSize;

		public static Camera main
		{
			get
			{
				// With no camera present this stub creates one, unlike Unity, where Camera.main
				// gives null.
				if (!s_Main)
					s_Main = new GameObject("Main Camera").AddComponent<Camera>();
				return s_Main;
			}
		}

		/// <summary>
		/// Returns the position unchanged, unlike Unity, which maps screen coordinates to world
		/// space through the camera's projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return position;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1f;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Animator : Behaviour
	{
		public bool applyRootMotion;
		public string currentState;

		public void CrossFade(string stateName, float transitionDuration)
		{
			currentState = stateName;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
