/*
 * Shows the running score as a whole number with group separators. The bar activates itself when
 * the controller reports that the normal game flow has started.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBar : MonoBehaviour {

    public Text score;

    private void Start()
    {
        SceneSingletonRequireExisting<IngameController>.Instance.NormalGameFlowStartedListeners += () =>
        {
            gameObject.SetActive(true);
        };
    }

    // Update is called once per frame
    void Update () {
        // The score is floored, so 1234.9 displays as 1,234 under an English culture.
        score.text = Mathf.FloorToInt(SceneSingletonRequireExisting<IngameController>.Instance.Score).ToString("N0");
    }
}
