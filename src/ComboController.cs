/*
 * Counts hits into a combo that restarts after a gap of more than one second, drives the in-game
 * combo display, and fires configured combo skills at set counts. Each skill asset is cloned at
 * Start. Every hit checks all items, activates matching skills and notifies listeners. A polling
 * coroutine hides the display half a second after the last hit.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ComboController : MonoBehaviour
{
  [Serializable]
  public class ComboSkillItem
  {
    public int activeCount;
    public BaseComboSkill skill;
    public bool needActiveInPower = false;

    public BaseComboSkill instantiateSkill { get; set; }
  }

  public List<ComboSkillItem> skillItems;

  public delegate void ComboCountUpdated(int count);
  public event ComboCountUpdated ComboCountListener;
  public int Count { get; private set; }

  protected float lastHitTime = 0.0f;
  protected int countRate = 1;
  public event Action ComboActiveListener;

  protected void Start()
  {
    for (int i = 0; i < skillItems.Count; ++i)
    {
      ComboSkillItem item = skillItems[i];
      // The clone gets the controller reference on the next line, so the shared asset itself is
      // never activated.
      item.instantiateSkill = Instantiate(item.skill);
      item.instantiateSkill.controller = this;
    }
  }

  IEnumerator checkHideComboUI()
  {
    while (true)
    {
      if (Time.time - lastHitTime > 0.5f) // 마지막 타격 후 0.5초가 지나면 콤보 ui 숨김
      {
        SceneSingletonRequireExisting<IngameController>.Instance.comboUI.HideComboUIInGame();
        yield break;
      }

      yield return null;
    }
  }

  public void OnHit(BattleEntity entity, int damage)
  {
    float currentTime = Time.time;
    if (currentTime - lastHitTime > 1.0f)
    {
      Count = 0;
    }
    // Each hit adds countRate: with a rate of 2 the count goes 2, 4, 6.
    Count = Count + 1 * countRate;
    lastHitTime = currentTime;
    checkComboCount();

    // check fire off timer
    StopCoroutine("checkHideComboUI");

    SceneSingleton<UI_InGame>.Instance.SetComboUI(true);
    SceneSingletonRequireExisting<IngameController>.Instance.comboUI.StartComboAnimation(Count);
    // The hide coroutine is stopped by name and restarted after the display update, so its 0.5
    // second check counts from this hit.
    StartCoroutine("checkHideComboUI");

    if (ComboCountListener != null)
    {
      ComboCountListener(Count);
    }
  }

  private void checkComboCount()
  {
    for (int i = 0; i < skillItems.Count; ++i)
    {
      ComboSkillItem item = skillItems[i];

      if (item.needActiveInPower)
      {
        // Fires at every multiple, so activeCount 5 fires at 5, 10 and 15; the other branch fires
        // only when the count equals activeCount exactly, which a rate of 2 never reaches for 5.
        if (Count % item.activeCount == 0)
        {
          ActiveSkill(item);
        }
      }
      else
      {
        if (Count == item.activeCount)
        {
          ActiveSkill(item);
        }
      }
    }
  }

  private void ActiveSkill(ComboSkillItem item)
  {
    item.instantiateSkill.ActiveSkill();

    if (!UtilityFunctions.IsNull(ComboActiveListener))
    {
      ComboActiveListener();
    }
  }

  public void SetCountRate(int rate)
  {
    countRate = rate;
  }
}
