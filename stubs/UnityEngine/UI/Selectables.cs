// Stand-in for UnityEngine.UI's Selectable, Button, InputField and ScrollRect: the host delivers pointer events by calling the
// handlers, and types into an InputField by setting its text.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        Image m_Image;

        public bool interactable { get; set; } = true;

        /// <summary>The Image beside it, as the editor sets the target graphic when the component is added.</summary>
        public Image image
        {
            get
            {
                if (m_Image == null)
                {
                    m_Image = GetComponent<Image>();
                }
                return m_Image;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !interactable)
            {
                return;
            }
            onClick.Invoke();
        }
    }

    /// <summary>A field the player types into: what is typed shows in its text component, where the game reads it.</summary>
    public class InputField : Selectable
    {
        public Text textComponent { get; set; }

        public string text
        {
            get { return textComponent.text; }
            set { textComponent.text = value; }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IEndDragHandler
    {
        /// <summary>Held as set (0 left, 1 right); there is no content layout to scroll.</summary>
        public float horizontalNormalizedPosition { get; set; }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
