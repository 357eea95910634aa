// Stand-in for the Unity engine's Graphic, Image, Text and GraphicRaycaster: colour, sprite and text state, meshes built into a VertexHelper, no pixels.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Layout is not marked dirty here either, whereas Unity's SetAllDirty also marks the layout
	/// dirty.
	/// </summary>
	public abstract class Graphic : UIBehaviour
	{
		static readonly List<Graphic> s_Dirty = new List<Graphic>();
		static readonly List<Graphic> s_Fading = new List<Graphic>();
		static readonly VertexHelper s_VertexHelper = new VertexHelper();

		[SerializeField] private Color m_Color = Color.white;

		[System.NonSerialized] private CanvasRenderer m_CanvasRenderer;
		[System.NonSerialized] private bool m_VerticesDirty;
		[System.NonSerialized] private Color m_FadeFrom;
		[System.NonSerialized] private Color m_FadeTo;
		[System.NonSerialized] private float m_FadeDuration;
		[System.NonSerialized] private float m_FadeElapsed;
		[System.NonSerialized] private bool m_FadeIgnoreTimeScale;

		public Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public CanvasRenderer canvasRenderer
		{
			get
			{
				if (m_CanvasRenderer == null)
				{
					m_CanvasRenderer = GetComponent<CanvasRenderer>();
					if (m_CanvasRenderer == null)
						m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
				}
				return m_CanvasRenderer;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetAllDirty();
		}

		// Materials are not drawn here: only the mesh is rebuilt.
		public virtual void SetAllDirty()
		{
			SetVerticesDirty();
		}

		public virtual void SetVerticesDirty()
		{
			if (m_VerticesDirty)
				return;
			m_VerticesDirty = true;
			s_Dirty.Add(this);
		}

		// A quad over the rect, in the graphic's colour.
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			var lRect = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
			Color32 lColor = color;
			vh.Clear();
			vh.AddVert(new Vector3(lRect.xMin, lRect.yMin), lColor, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(lRect.xMin, lRect.yMax), lColor, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(lRect.xMax, lRect.yMax), lColor, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(lRect.xMax, lRect.yMin), lColor, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		// Fades canvasRenderer's tint to the target (its alpha kept unless useAlpha) over duration; 0 sets it at once.
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			var lCurrent = canvasRenderer.GetColor();
			if (!useAlpha)
				targetColor.a = lCurrent.a;
			s_Fading.Remove(this);
			if (duration <= 0f || lCurrent == targetColor)
			{
				canvasRenderer.SetColor(targetColor);
				return;
			}
			m_FadeFrom = lCurrent;
			m_FadeTo = targetColor;
			m_FadeDuration = duration;
			m_FadeElapsed = 0f;
			m_FadeIgnoreTimeScale = ignoreTimeScale;
			s_Fading.Add(this);
		}

		// Once a frame (EventSystem.Host_ProcessEvents): advances the fades, then rebuilds the meshes made dirty.
		internal static void Host_Update()
		{
			foreach (var lGraphic in s_Fading.ToArray())
			{
				if (lGraphic == null || !lGraphic.IsActive())
				{
					s_Fading.Remove(lGraphic);
					continue;
				}
				lGraphic.m_FadeElapsed += lGraphic.m_FadeIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				var lRatio = Mathf.Clamp01(lGraphic.m_FadeElapsed / lGraphic.m_FadeDuration);
				lGraphic.canvasRenderer.SetColor(Color.Lerp(lGraphic.m_FadeFrom, lGraphic.m_FadeTo, lRatio));
				if (lRatio >= 1f)
					s_Fading.Remove(lGraphic);
			}
			Host_Rebuild();
		}

		internal static void Host_Rebuild()
		{
			var lDirty = s_Dirty.ToArray();
			s_Dirty.Clear();
			foreach (var lGraphic in lDirty)
			{
				if (lGraphic == null)
					continue;
				lGraphic.m_VerticesDirty = false;
				if (lGraphic.IsActive())
					lGraphic.OnPopulateMesh(s_VertexHelper);
			}
		}
	}

	/// <summary>
	/// No masking here: unlike Unity's MaskableGraphic, nothing reacts to a Mask or RectMask2D.
	/// </summary>
	public abstract class MaskableGraphic : Graphic { }

	/// <summary>
	/// Sprite and fillAmount only mark the mesh dirty, and the base quad is drawn; Unity's Image
	/// builds its mesh from the sprite, image type and fill.
	/// </summary>
	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;
		[System.NonSerialized] private Sprite m_OverrideSprite;

		public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
		// The sprite shown: the override (a SpriteSwap state) when set, else sprite.
		public Sprite overrideSprite { get { return m_OverrideSprite == null ? sprite : m_OverrideSprite; } set { if (m_OverrideSprite != value) { m_OverrideSprite = value; SetAllDirty(); } } }
		public float fillAmount { get { return m_FillAmount; } set { value = Mathf.Clamp01(value); if (m_FillAmount != value) { m_FillAmount = value; SetVerticesDirty(); } } }
	}

	/// <summary>
	/// Draws the base quad, not the glyph quads Unity's Text builds.
	/// </summary>
	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = string.Empty;

		public virtual string text { get { return m_Text; } set { value ??= string.Empty; if (m_Text != value) { m_Text = value; SetVerticesDirty(); } } }
	}

	/// <summary>
	/// Empty here: Unity's GraphicRaycaster raycasts the canvas's graphics to find pointer targets.
	/// </summary>
	public class GraphicRaycaster : BaseRaycaster { }
}
