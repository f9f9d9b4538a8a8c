// Stand-in for UnityEngine.UI (Unity engine, not rebuilt): graphics keep their values; a Button's onClick
// invokes a snapshot of its listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;

        public Type type { get; set; }

        /// <summary>
        /// This does nothing in this stub, whereas Unity resizes the rect transform to the sprite's
        /// native pixel size.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        private float value_;

        /// <summary>
        /// Changing minValue or maxValue does not re-clamp value here. Unity re-clamps the current
        /// value when either bound changes, which can raise onValueChanged.
        /// </summary>
        public float minValue { get; set; }

        public float maxValue { get; set; } = 1f;

        public float value
        {
            get => value_;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == value_) return;
                value_ = v;
                PlaceHandle();
                onValueChanged.Invoke(v);
            }
        }

        public float normalizedValue => maxValue > minValue ? (value_ - minValue) / (maxValue - minValue) : 0f;

        /// <summary>Moves along the slider's width (its RectTransform's sizeDelta.x) with the value.</summary>
        public RectTransform handleRect { get; set; }

        private void PlaceHandle()
        {
            if (handleRect == null) return;
            float width = transform is RectTransform rect ? rect.sizeDelta.x : 0f;
            Vector3 p = handleRect.localPosition;
            handleRect.localPosition = new Vector3((normalizedValue - 0.5f) * width, p.y, p.z);
        }

        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();
    }

    public class ContentSizeFitter : UIBehaviour
    {
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// This does nothing in this stub, whereas Unity recalculates the layout of the root and
        /// its children at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }

        public float clickTime { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        private System.Collections.Generic.List<UnityAction> listeners = new System.Collections.Generic.List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private System.Collections.Generic.List<UnityAction<T0>> listeners = new System.Collections.Generic.List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray()) call(arg0);
        }
    }
}
