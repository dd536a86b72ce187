/*
 * Button subclass that replaces pointer down, up and click handling with three plain delegate
 * fields, each called only while the button is interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class HoldingButton : Button {
    public delegate void ButtonDownEvent();
    public delegate void ButtonUpEvent();
    public delegate void ButtonClickEvent();
    public ButtonDownEvent ButtonDownListener;
    public ButtonUpEvent ButtonUpListener;
    public ButtonClickEvent ButtonClickListener;

    /// <summary>
    /// The base handlers are not called, so the Button's own onClick and press state transitions
    /// are not driven by these events.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData) {
        if (!this.interactable)
            return;
        if (this.ButtonDownListener != null)
            this.ButtonDownListener();
    }

    public override void OnPointerUp(PointerEventData eventData) {
        if (!this.interactable)
            return;
        if (this.ButtonUpListener != null)
            this.ButtonUpListener();
    }

    public override void OnPointerClick(PointerEventData eventData) {
        if (!this.interactable)
            return;
        if (this.ButtonClickListener != null)
            this.ButtonClickListener();
    }
}
