/*
 * Converts a RectTransform's edges from canvas units to world units of an orthographic Camera.main
 * and writes them, with a pixels-per-unit scale, into one or two fade materials. IsHeigght chooses
 * between the vertical and horizontal edges, and SetfadOutMaterial reruns the calculation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFadOutRect : MonoBehaviour
{
    public Material fadOutMaterial;
    public Material fadOutGreyMaterial;
    public RectTransform fadOutRect;
    public bool IsHeigght = true;

    void Awake()
    {
        if (fadOutRect == null)
            fadOutRect = GetComponent<RectTransform>();
    }

    void OnEnable()
    {
        // Pixels per world unit: Screen.height over the view's world height of twice
        // orthographicSize.
        float heightScale = Screen.height / Camera.main.orthographicSize / 2;

        float height, low;
        // Requires an object named Canvas that carries a CanvasScaler; its RectTransform size
        // gives the canvas extent.
        CanvasScaler scaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
        if (IsHeigght)
        {
            // Edge position over half the canvas height, times orthographicSize; on a 1920-high
            // canvas, a rect at y 0 that is 960 high gives height 0.5 and low -0.5 times
            // orthographicSize.
            height = ((fadOutRect.localPosition.y + fadOutRect.sizeDelta.y / 2) /
                       (scaler.GetComponent<RectTransform>().sizeDelta.y / 2)) *
                      Camera.main.orthographicSize;
            low = ((fadOutRect.localPosition.y - fadOutRect.sizeDelta.y / 2) /
                       (scaler.GetComponent<RectTransform>().sizeDelta.y / 2)) *
                      Camera.main.orthographicSize;
        }
        else
        {
            // World width of the view, so the x edges scale by half of it.
            float width = ((Screen.width * Camera.main.orthographicSize * 2 / Screen.height));
            height = ((fadOutRect.localPosition.x + fadOutRect.sizeDelta.x / 2) /
                       (scaler.GetComponent<RectTransform>().sizeDelta.x / 2)) * width / 2;
            low = ((fadOutRect.localPosition.x - fadOutRect.sizeDelta.x / 2) /
                       (scaler.GetComponent<RectTransform>().sizeDelta.x / 2)) * width / 2;
        }


        fadOutMaterial.SetFloat("_HeightScale", heightScale);
        fadOutMaterial.SetFloat("_Low", low);
        fadOutMaterial.SetFloat("_Height", height);
        // The shader receives 1 for vertical and 2 for horizontal.
        fadOutMaterial.SetFloat("_IsHeight", IsHeigght ? 1 : 2);

        if (!UtilityFunctions.IsNull(fadOutGreyMaterial))
        {
            fadOutGreyMaterial.SetFloat("_HeightScale", heightScale);
            fadOutGreyMaterial.SetFloat("_Low", low);
            fadOutGreyMaterial.SetFloat("_Height", height);
            fadOutGreyMaterial.SetFloat("_IsHeight", IsHeigght ? 1 : 2);
        }

    }

    public void
        SetfadOutMaterial()
    {
        OnEnable();
    }

}
