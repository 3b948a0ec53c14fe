// Stand-in for the Unity engine's UI and events: graphics, buttons, scrolling and the events they raise.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color;
        public bool raycastTarget = true;

        /// <summary>What OnPopulateMesh last wrote: it stands for the renderer's copy.</summary>
        public readonly VertexHelper vertexHelper = new();

        public RectTransform rectTransform => (RectTransform)transform;

        public Rect GetPixelAdjustedRect() => rectTransform.rect;

        public void SetVerticesDirty() => OnPopulateMesh(vertexHelper);

        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    }

    public class MaskableGraphic : Graphic { }

    public class VertexHelper
    {
        public readonly List<Vector3> positions = new();
        public readonly List<int> indices = new();

        public int currentVertCount => positions.Count;

        public void Clear()
        {
            positions.Clear();
            indices.Clear();
        }

        public void AddVert(Vector3 position, Color color, Vector2 uv0) => positions.Add(position);

        public void AddTriangle(int idx0, int idx1, int idx2) => indices.AddRange(new[] { idx0, idx1, idx2 });
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public Type type;
        public float pixelsPerUnitMultiplier = 1f;

        public enum Type
        {
            Simple,
            Sliced
        }
    }

    public class RectMask2D : MonoBehaviour { }

    public class GraphicRaycaster : MonoBehaviour { }

    public class Selectable : MonoBehaviour
    {
        public Graphic targetGraphic;
        public ColorBlock colors;
        public Navigation navigation;
        public Transition transition = Transition.ColorTint;

        public Image image
        {
            get => targetGraphic as Image;
            set => targetGraphic = value;
        }

        public enum Transition
        {
            None,
            ColorTint
        }
    }

    public class Button : Selectable
    {
        public readonly UnityEvent onClick = new();
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
    }

    public struct Navigation
    {
        public Mode mode;

        public enum Mode
        {
            None,
            Automatic
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float scrollSensitivity = 1f;
        public Scrollbar verticalScrollbar;
        public Vector2 velocity;

        /// <summary>1 is the top of the content.</summary>
        public float verticalNormalizedPosition = 1f;

        public void StopMovement() => velocity = Vector2.zero;

        public enum MovementType
        {
            Elastic,
            Clamped
        }
    }

    public class Scrollbar : Selectable
    {
        public RectTransform handleRect;
        public Direction direction;
        public float value;

        public enum Direction
        {
            LeftToRight,
            BottomToTop
        }
    }
}
