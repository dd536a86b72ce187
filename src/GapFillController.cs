using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows the gap fills of the level and shows them all while filling is active. Activations nest:
/// the fills hide again only when the last one is deactivated.
/// </summary>
public class GapFillController : MonoBehaviour
{
    protected readonly List<GapFill> gapFills = new List<GapFill>();
    protected int activeCount;

    public void AddGapFill(GapFill fill)
    {
        if (!gapFills.Contains(fill))
        {
            gapFills.Add(fill);
        }
        if (activeCount > 0)
        {
            fill.Show();
        }
    }

    public void RemoveGapFill(GapFill fill)
    {
        gapFills.Remove(fill);
    }

    public void ActivateFillGaps()
    {
        activeCount++;
        foreach (GapFill fill in gapFills)
        {
            fill.Show();
        }
    }

    public void DeactivateFillGaps()
    {
        activeCount = Mathf.Max(0, activeCount - 1);
        if (activeCount > 0)
        {
            return;
        }
        foreach (GapFill fill in gapFills)
        {
            fill.Hide();
        }
    }
}
