// Stand-in for the engine's built-in components. Nothing is drawn or played: each one holds what
// the scripts set and read. Camera also maps screen points to the world and back.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f, depth, farClipPlane = 1000f;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;

		public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		// Half the view's height and width at a distance of 1 (perspective) or at any distance
		// (orthographic).
		(float h, float w) Half()
		{
			float aspect = rect.width * Screen.width / (rect.height * Screen.height);
			float h = orthographic ? orthographicSize : MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return (h, h * aspect);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var (h, w) = Half();
			float u = (p.x - rect.x * Screen.width) / (rect.width * Screen.width) * 2f - 1f;
			float v = (p.y - rect.y * Screen.height) / (rect.height * Screen.height) * 2f - 1f;
			float scale = orthographic ? 1f : p.z;
			return transform.position + transform.right * (u * w * scale) + transform.up * (v * h * scale) + transform.forward * p.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var (h, w) = Half();
			var d = p - transform.position;
			float z = Vector3.Dot(d, transform.forward), scale = orthographic || z == 0 ? 1f : z;
			float u = Vector3.Dot(d, transform.right) / (w * scale), v = Vector3.Dot(d, transform.up) / (h * scale);
			return new Vector3(((u + 1f) / 2f * rect.width + rect.x) * Screen.width, ((v + 1f) / 2f * rect.height + rect.y) * Screen.height, z);
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f, volume = 1f, time;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
		public void Stop() { isPlaying = false; time = 0; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		readonly System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color>();
		public Material(string name = "Material") { this.name = name; }
		public void SetColor(string property, Color value) { if (property == "_Color") color = value; else colors[property] = value; }
		public Color GetColor(string property) => property == "_Color" ? color : colors.TryGetValue(property, out var c) ? c : Color.clear;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = { new Material() };
		public Material material { get => materials[0]; set => materials[0] = value; }
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		/// <summary>
		/// This does nothing here, while Unity recomputes the mesh bounds from its vertices.
		/// </summary>
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f, lineSpacing = 1f;
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }
		public int emitted { get; private set; }
		public void Play() => isPlaying = true;
		/// <summary>
		/// Emit only adds to a count here, while Unity spawns that many particles.
		/// </summary>
		public void Emit(int count) => emitted += count;
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public float startWidth, endWidth;
		public void SetPosition(int index, Vector3 p) => positions[index] = p;
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class TrailRenderer : Renderer
	{
		public float time, startWidth, endWidth;
	}

	public class LensFlare : Behaviour
	{
		public float brightness;
	}

	public class Animation : Behaviour
	{
		/// <summary>
		/// Play does nothing in this stub, while Unity starts the default clip.
		/// </summary>
		public void Play() { }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// This draws nothing here, while Unity draws a wire box in the editor's scene view.
		/// </summary>
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}

	// Screen-space box of a UI element, in pixels from the bottom left: centred on
	// anchoredPosition, sizeDelta wide and high.
	public class RectTransform : Component
	{
		public Vector2 sizeDelta, anchoredPosition;
		internal bool Contains(Vector3 p) => sizeDelta.x > 0 && Math.Abs(p.x - anchoredPosition.x) <= sizeDelta.x / 2 && Math.Abs(p.y - anchoredPosition.y) <= sizeDelta.y / 2;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		event UnityAction listeners;
		public void AddListener(UnityAction call) => listeners += call;
		public void Invoke() => listeners?.Invoke();
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform => GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();

		internal System.Collections.Generic.IEnumerable<CanvasGroup> Groups()
		{
			for (var t = transform; t != null; t = t.parent)
				foreach (var g in t.gameObject.components.OfType<CanvasGroup>()) yield return g;
		}
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public bool IsInteractable() => interactable && GetComponent<Graphic>()?.Groups().All(g => g.interactable) != false;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }
		void OnEnable() => current = this;

		// True over an active UI element whose canvas groups take raycasts.
		public bool IsPointerOverGameObject() => Over(Input.mousePosition);
		public bool IsPointerOverGameObject(int pointerId) =>
			Over(Input.touches.Where(t => t.fingerId == pointerId).Select(t => (Vector3)t.position).FirstOrDefault());

		static bool Over(Vector3 p) => Engine.Active<UI.Graphic>()
			.Any(g => g.enabled && g.raycastTarget && g.rectTransform.Contains(p) && g.Groups().All(c => c.blocksRaycasts));
	}
}
