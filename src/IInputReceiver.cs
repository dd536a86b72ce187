/*
 * Contract for objects that receive pointer input: a ray hit test, callbacks for click start, hold
 * and end and for the mouse wheel, plus a depth and an enable flag.
 */
using UnityEngine;

public interface IInputReceiver {
    float Depth { get; set; }
    bool InputEnabled { get; set; }

    bool HitTest(Ray ray);
    void OnStartClick(bool clickStarted, Vector2 position, Ray ray);
    void OnHoldClick(Vector2 position, Ray ray);
    void OnEndClick(bool hit, Vector2 position, Ray ray);
    void OnMouseWheel(Ray ray, Vector2 position, float delta);
}
