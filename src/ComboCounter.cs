/*
 * Counts consecutive damaging hits without any UI: hits of 0 or less damage are ignored, a gap
 * over 1.5 seconds restarts the count at 1, and listeners get each new count.
 */
using UnityEngine;

public class ComboCounter
{
  public delegate void ComboCountUpdated(int count);

  public int Count { get; private set; }

  public event ComboCountUpdated ComboCountListener;

  private const float ComboResetTime = 1.5f;
  protected float lastHitTime = 0.0f;

  public void OnHit(BattleEntity entity, int damage)
  {
    if (damage <= 0)
    {
      return;
    }

    float currentTime = Time.time;
    if (currentTime - lastHitTime > ComboResetTime)
    {
      Count = 1;
    }
    else
    {
      Count++;
    }

    lastHitTime = currentTime;

    if (ComboCountListener != null)
    {
      ComboCountListener(Count);
    }
  }
}
