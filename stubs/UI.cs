// Stand-in for the engine's UI: RectTransform and RectTransformUtility (UnityEngine), the
// graphics and the slider of UnityEngine.UI, and the pointer events of UnityEngine.EventSystems.
// Plain overlay canvas: screen points are world points of the canvas.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>A UI object's transform (made with new GameObject(name, typeof(RectTransform))).
    /// Anchors sit at the pivot, so anchoredPosition is the local position's x and y.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point in the rect's local space (overlay canvas: the camera plays no part).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    /// <summary>Its value stays within minValue..maxValue; each change of it raises onValueChanged.</summary>
    public class Slider : Behaviour
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        private float min, max = 1f, current;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get => min; set { min = value; set(current); } }
        public float maxValue { get => max; set { max = value; set(current); } }
        public float value { get => current; set => set(value); }

        private void set(float input)
        {
            float clamped = Mathf.Clamp(input, min, max);
            if (clamped == current) return;
            current = clamped;
            onValueChanged.Invoke(current);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}
