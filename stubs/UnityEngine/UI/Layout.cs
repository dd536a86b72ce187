// Stand-in for UnityEngine.UI's layout components and CanvasScaler: they hold their settings; only the grid lays its
// children out (in cells from its upper left corner), the others compute no layout.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }

        /// <summary>Each frame, as the canvas updates: the active children fill the rows of cells from the upper left corner of
        /// the group's rect, as many cells a row as its width holds (at least one); each child is centred on its cell.</summary>
        void LateUpdate()
        {
            Vector2 size = ((RectTransform)transform).sizeDelta;
            int perRow = Mathf.Max(1, Mathf.FloorToInt((size.x - padding.left - padding.right + spacing.x) / (cellSize.x + spacing.x)));
            int index = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }
                float x = -size.x / 2f + padding.left + (index % perRow) * (cellSize.x + spacing.x) + cellSize.x / 2f;
                float y = size.y / 2f - padding.top - (index / perRow) * (cellSize.y + spacing.y) - cellSize.y / 2f;
                child.localPosition = new Vector3(x, y, child.localPosition.z);
                index++;
            }
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class CanvasScaler : UIBehaviour
    {
    }
}
