// Stand-in of the Unity engine's UI: graphics, buttons, scroll views and a horizontal layout,
// written from what the game's scripts and the host's scenes use. Nothing is drawn.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        public Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Texture mainTexture => null;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public override Texture mainTexture => m_Sprite ? m_Sprite.texture : null;
        public void SetNativeSize()
        {
            if (m_Sprite) rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public override Texture mainTexture => m_Texture;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite selectedSprite;
        public Sprite disabledSprite;
    }

    public class Selectable : Behaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] bool m_Interactable = true;
        public Transition transition { get => m_Transition; set => m_Transition = value; }
        public SpriteState spriteState { get => m_SpriteState; set => m_SpriteState = value; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Image image => GetComponent<Image>();
        /// <summary>
        /// Pointer down and up do nothing in this stub, whereas Unity's Selectable tracks the
        /// pressed state and runs the colour or sprite transition.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) { }
        public void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        public void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button fires onClick in this stub, while Unity's Button ignores every
            // button but the left one.
            if (isActiveAndEnabled && interactable) m_OnClick.Invoke();
        }
    }

    /// <summary>
    /// Normalized positions run 0..1 (clamped) over the part of the content wider or taller than the
    /// viewport; drags move them. The content's left (or top) edge meets the viewport's at 0 (or 1).
    /// </summary>
    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        public bool horizontal = true;
        public bool vertical = true;
        [SerializeField] Vector2 m_Normalized = new Vector2(0, 1);

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public float horizontalNormalizedPosition
        {
            get => m_Normalized.x;
            set { m_Normalized.x = Mathf.Clamp01(value); UpdateContent(); }
        }
        public float verticalNormalizedPosition
        {
            get => m_Normalized.y;
            set { m_Normalized.y = Mathf.Clamp01(value); UpdateContent(); }
        }

        float Range(bool x) => Math.Max(0, x ? m_Content.sizeDelta.x - m_Viewport.sizeDelta.x : m_Content.sizeDelta.y - m_Viewport.sizeDelta.y);

        internal void UpdateContent()
        {
            if (!m_Content || !m_Viewport) return;
            Vector2 c = m_Content.sizeDelta, v = m_Viewport.sizeDelta, p = m_Content.pivot;
            float left = -v.x / 2 - m_Normalized.x * Range(true);
            float top = v.y / 2 + (1 - m_Normalized.y) * Range(false);
            m_Content.localPosition = new Vector3(horizontal ? left + p.x * c.x : m_Content.localPosition.x,
                vertical ? top - (1 - p.y) * c.y : m_Content.localPosition.y, 0);
        }

        public void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// Unity's ScrollRect moves the content by the pointer's travel in local space, with
        /// elasticity and inertia; here the pixel delta times 0.01, divided by lossy scale and
        /// scroll range, shifts the clamped normalized position.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (!m_Content || !m_Viewport) return;
            Vector3 scale = m_Content.lossyScale;
            if (horizontal && Range(true) > 0) horizontalNormalizedPosition -= eventData.delta.x * 0.01f / scale.x / Range(true);
            if (vertical && Range(false) > 0) verticalNormalizedPosition -= eventData.delta.y * 0.01f / scale.y / Range(false);
        }
        public void OnEndDrag(PointerEventData eventData) { }
    }

    /// <summary>Lays the active children out left to right and sizes the object to hold them.</summary>
    public class HorizontalLayoutGroup : Behaviour
    {
        public float spacing;

        internal void Layout()
        {
            var rect = (RectTransform)transform;
            var items = transform.children.Where(c => c.gameObject.activeSelf).Cast<RectTransform>().ToList();
            float width = items.Sum(c => c.sizeDelta.x * Math.Abs(c.localScale.x)) + spacing * Math.Max(0, items.Count - 1);
            // Unity's HorizontalLayoutGroup leaves its own width to a ContentSizeFitter; this stub
            // sets it itself to the children's summed widths plus spacing.
            rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
            float x = -rect.pivot.x * width;
            foreach (RectTransform c in items)
            {
                float w = c.sizeDelta.x * Math.Abs(c.localScale.x);
                c.localPosition = new Vector3(x + c.pivot.x * w, c.localPosition.y, c.localPosition.z);
                x += w + spacing;
            }
            transform.parent?.parent?.GetComponent<ScrollRect>()?.UpdateContent();
        }
    }
}
