using System;
using UnityEngine;

/// <summary>
/// Comic-style cutscene: its pages show one at a time, a tap turns the page, and the listeners are
/// told once the last page has been shown and tapped.
/// </summary>
public class CutscenePlayer : MonoBehaviour
{
    public GameObject[] pages;

    private int currentPage;

    public event Action OPMangaPlayerAllPageShowedListener;

    public void Initialize()
    {
        currentPage = 0;
        ShowPage();
        gameObject.SetActive(true);
    }

    public void OnPageClicked()
    {
        currentPage++;
        if (currentPage < pages.Length)
        {
            ShowPage();
        }
        else if (OPMangaPlayerAllPageShowedListener != null)
        {
            OPMangaPlayerAllPageShowedListener();
        }
    }

    private void ShowPage()
    {
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].SetActive(i == currentPage);
        }
    }
}
