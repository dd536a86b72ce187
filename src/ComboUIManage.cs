/*
 * Shows the combo number as one sprite image per digit and animates it. A hit grows the digits and
 * the combo label from 0.8 to 1.5 times their base size, then shrinks them back to base size, and
 * hiding fades everything out. AnimationState tracks the phase (0 hidden or fresh, 1 growing, 2
 * shrinking) and decides how StartComboAnimation restarts the animation. Coroutines are started
 * and stopped by name, so a new hit can cut one short.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class ComboUIManage : MonoBehaviour
{
  public GameObject parent;
  public GameObject comboUIObj;
  public Image comboImage;
  public Image comboXImage;
  public GameObject comboNumberObj;
  public GameObject numberObj;
  public Sprite[] numberSprites;
  private System.Collections.Generic.List<Image> numberObjList;
  private bool UIState; // 현재 ui 온오프 체크용
  private Vector2 numSize = new Vector2(40, 52);
  private Vector2 comboSize = new Vector2(118, 38);
  private Vector2 setNumSize;
  private Vector2 setComboSize;

  private int AnimationState;

  private void SetView(int number)
  {
    numberObjList = new System.Collections.Generic.List<Image>();
    //콤보 숫자 마다 프리팹을 통해 만듬 
    Transform[] allParent = comboNumberObj.GetComponentsInChildren<Transform>();
    // GetComponentsInChildren includes comboNumberObj's own transform at index 0, so the loop
    // starts at 1 to destroy only the old digits.
    for (int i = 1; i < allParent.Length; i++)
    {
      Destroy(allParent[i].gameObject);
    }
    string numberString = number.ToString();
    for (int i = 0; i < numberString.Length; i++)
    {
      GameObject digit = Instantiate(numberObj);
      Image img = digit.GetComponentInChildren<Image>();
      numberObjList.Add(img);
      // Each character indexes numberSprites by its digit value, so the array must be ordered 0 to
      // 9.
      img.sprite = numberSprites[int.Parse((numberString[i]).ToString())];
      digit.transform.SetParent(comboNumberObj.transform);
      Utility.ResetRectTransform(digit);
      digit.SetActive(true);
    }

    // 콤보 ui 텍스트 길이에 따른 위치 조절
    comboNumberObj.GetComponent<RectTransform>().sizeDelta =
      new Vector2(
        ((numberObj.GetComponent<RectTransform>().sizeDelta.x - 20) * numberString.Length) + 20,
        numberObj.GetComponent<RectTransform>().sizeDelta.y);

    // The digit row above is (digit width − 20) × digits + 20, so a 40 wide prefab with 3 digits
    // gives 80; the label here is 60 per digit plus 152, so two digits give 272.
    comboUIObj.GetComponent<RectTransform>().sizeDelta =
        new Vector2(60 * numberString.Length + 152, 52);
  }

  public void StartComboAnimation(int number)
  {
    if (!gameObject.activeSelf)
      return;

    switch (AnimationState)
    {
      case 0:
        setNumSize = numSize * 0.8f;
        setComboSize = comboSize * 0.8f;
        // ui 온오프
        if (UIState == false)
        {
          // HideView sets UIState false, so a hit during a fade stops the fade and restores full
          // opacity.
          StopCoroutine("HideView");
          comboImage.color = new Color(1, 1, 1, 1);
          comboXImage.color = new Color(1, 1, 1, 1);
          UIState = true;
        }
        SetView(number);
        StartCoroutine("SmallToBigAnimation");
        break;

      case 1:
        // While growing, only the digits are rebuilt; the running grow loop sizes the new images
        // on the next frame.
        SetView(number);
        break;

      case 2:
        // While shrinking, the shrink is cut and growth restarts from the current size rather than
        // from 0.8.
        StopCoroutine("BigToSmallAnimation");
        SetView(number);
        StartCoroutine("SmallToBigAnimation");
        break;
    }
  }

  IEnumerator SmallToBigAnimation()
  {
    AnimationState = 1;
    while (setNumSize.x < numSize.x * 1.5)
    {
      // Growth is 3 base sizes per second, so going from 0.8 to 1.5 takes about 0.23 seconds; the
      // clamp below stops any overshoot.
      setNumSize += numSize * 3 * Time.deltaTime;
      setComboSize += comboSize * 3 * Time.deltaTime;
      if ((setNumSize.x > numSize.x * 1.5) || (setNumSize.y > numSize.y * 1.5))
      {
        setNumSize = numSize * 1.5f;
        setComboSize = comboSize * 1.5f;
      }
      for (int i = 0; i < numberObjList.Count; i++)
      {
        numberObjList[i].gameObject.GetComponent<RectTransform>().sizeDelta = setNumSize;
      }
      comboImage.gameObject.GetComponent<RectTransform>().sizeDelta = setComboSize;
      yield return null;
    }
    StartCoroutine("BigToSmallAnimation");
  }

  IEnumerator BigToSmallAnimation()
  {
    AnimationState = 2;
    while (setNumSize.x > numSize.x)
    {
      // Shrinks at 1.67 base sizes per second, so going from 1.5 back to 1.0 takes about 0.3
      // seconds.
      setNumSize -= numSize * 1.67f * Time.deltaTime;
      setComboSize -= comboSize * 1.67f * Time.deltaTime;
      if ((setNumSize.x < numSize.x) || (setNumSize.y < numSize.y))
      {
        setNumSize = numSize;
        setComboSize = comboSize;
      }
      for (int i = 0; i < numberObjList.Count; i++)
      {
        numberObjList[i].gameObject.GetComponent<RectTransform>().sizeDelta = setNumSize;
      }
      comboImage.gameObject.GetComponent<RectTransform>().sizeDelta = setComboSize;
      yield return null;
    }
    yield return null;
  }

  public void HideComboUIInGame()
  {
    StartCoroutine("HideView");
  }

  public IEnumerator HideView()
  {
    UIState = false;
    AnimationState = 0;
    float alpha = 1;
    // Alpha drops by 2 per second, so the fade lasts about half a second; numberObjList must
    // already exist from SetView.
    while (alpha > 0)
    {
      alpha += -Time.deltaTime * 2;
      comboImage.color = new Color(1, 1, 1, alpha);
      comboXImage.color = new Color(1, 1, 1, alpha);
      for (int i = 0; i < numberObjList.Count; i++)
      {
        numberObjList[i].color = new Color(1, 1, 1, alpha);
      }

      yield return null;
    }
  }
}
