using UnityEngine;

/// <summary>
/// Overlay that blocks input while a request or a scene change is pending; it stays across
/// scenes, so cutscenes can be parented to it.
/// </summary>
public class Loading : SceneSingletonRequireExisting<Loading>
{
    public GameObject loadingView;

    /// <summary>
    /// Set once the request that must finish before the next scene loads has answered.
    /// </summary>
    public bool IsReadyToLoadScene { get; set; }

    public void ShowLoading()
    {
        loadingView.SetActive(true);
        loadingView.transform.SetAsLastSibling();
    }

    public void HideLoading()
    {
        loadingView.SetActive(false);
    }
}
