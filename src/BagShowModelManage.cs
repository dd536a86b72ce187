using UnityEngine;

/// <summary>
/// Shows a hero's model in a menu panel, on the layer of the camera that draws that panel.
/// heroModels is indexed by character id.
/// </summary>
public class BagShowModelManage : MonoBehaviour
{
    public GameObject[] heroModels;
    public Transform modelRoot;

    private int layer;
    private GameObject currentModel;

    public void SetLayer(int layer)
    {
        this.layer = layer;
        if (currentModel != null)
        {
            ApplyLayer();
        }
    }

    public void CreateHeroModele(int characterId)
    {
        if (currentModel != null)
        {
            Destroy(currentModel);
        }
        currentModel = Instantiate(heroModels[characterId]);
        currentModel.transform.SetParent(modelRoot, false);
        currentModel.SetActive(true);
        ApplyLayer();
    }

    private void ApplyLayer()
    {
        foreach (Transform t in currentModel.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = layer;
        }
    }
}
