/*
 * Refreshes the score and coin bonus labels with their summed values each time the object is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AddBar : MonoBehaviour
{
    public Text scoreAdd;       // +0%
    public Text coinAdd;        // +0%

    public void ReNew()
    {
        float coinAdd = Utility.TotalCoinsAddUp();
        double scoreAdd = Utility.TotalPointsAddUp();
        // A bonus of 0.25 prints as "+25%", since "f0" rounds to a whole number.
        this.scoreAdd.text = "+" + (scoreAdd * 100).ToString("f0") + "%";
        this.coinAdd.text = "+" + (coinAdd * 100).ToString("f0") + "%";
    }

    void OnEnable()
    {
        ReNew();
    }

}
