using UnityEngine;

/// <summary>
/// One tap stage of an unopened card: its visual shows while the stage is active, and the stage
/// ends after tapsToAdvance taps.
/// </summary>
public class UnopenedCardState : MonoBehaviour
{
    public int tapsToAdvance = 1;

    private int tapsLeft;

    public bool IsStateActive { get; private set; }

    public void ActivateState()
    {
        tapsLeft = tapsToAdvance;
        IsStateActive = true;
        gameObject.SetActive(true);
    }

    public void AdvanceState()
    {
        tapsLeft--;
        if (tapsLeft <= 0)
        {
            IsStateActive = false;
            gameObject.SetActive(false);
        }
    }
}
