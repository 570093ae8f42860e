// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and the
// sprite atlas type: widgets hold their values, a Button calls its listeners when clicked, and a
// ScrollRect moves its content sideways by the drags it is given.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray()) listener();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
    }
}

namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.black;
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public readonly Events.UnityEvent onClick = new Events.UnityEvent();
    }

    /// <summary>Lays nothing out: the prefab places its cells.</summary>
    public class GridLayoutGroup : MonoBehaviour
    {
    }

    /// <summary>A drag moves the content sideways at the next update; the content has no inertia,
    /// so what the drag has not moved yet is all the motion StopMovement can stop.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        private float _dragged;

        protected virtual void Awake()
        {
        }

        public virtual void OnDrag(PointerEventData eventData) => _dragged += eventData.delta.x;

        /// <summary>Letting go ends the drag; what it moved stays moved.</summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        public void StopMovement() => _dragged = 0;

        protected virtual void LateUpdate()
        {
            if (_dragged == 0) return;
            content.localPosition += new Vector3(_dragged, 0, 0);
            _dragged = 0;
        }
    }
}
