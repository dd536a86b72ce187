/*
 * Tracks which boxes are open as bits of one 64-bit flag and opens a box through a server chest
 * request. GetCompleteBoxs must run before OpenBox, because it stores the region and difficulty
 * that OpenBox uses to build the purchase name. Each region and difficulty pair owns three
 * consecutive box ids, and each id matches one bit of OpenFlag.
 */
using System;
using System.Collections.Generic;
using Weldarix.JSON;

public class CompleteBoxManager
{
  public class CompleteBox
  {
    int boxId;
    bool isOpen;

    public CompleteBox(int boxId)
    {
      this.boxId = boxId;
    }

    public int BoxId { get { return boxId; } }
    public bool IsOpen { get { return isOpen; } set { isOpen = value; } }
  }

  public long OpenFlag { get; private set; }
  Int32 region;
  Int32 difficult;
  public List<ResourceContent> award = new List<ResourceContent>();

  public CompleteBoxManager()
  {
    OpenFlag = 0;
  }

  public List<CompleteBox> GetCompleteBoxs(int region, int difficult)
  {
    return FindBox(region, difficult);
  }

  List<CompleteBox> FindBox(int region, int difficult)
  {
    // Index에서 서버 시트상 Index로 변경
    this.region = region + 1;
    // Stored one-based for purchase names: indices 1 and 2 become region 2 and difficulty 3,
    // giving Map2_3_Box1 for the first box.
    this.difficult = difficult + 1;

    // Nine ids per region and three per difficulty: region 1 with difficulty 2 gives ids 15, 16
    // and 17.
    int boxId = (region * 3 * 3) + (difficult * 3);

    List<CompleteBox> boxes = new List<CompleteBox>();

    boxes.Add(new CompleteBox(boxId));
    boxes.Add(new CompleteBox(boxId + 1));
    boxes.Add(new CompleteBox(boxId + 2));

    for (int i = 0; i < 3; ++i, ++boxId)
    {
      boxes[i].IsOpen = GetBoxOpenState(boxId);
    }

    return boxes;
  }

  bool GetBoxOpenState(int boxId)
  {
    // A set bit boxId in OpenFlag means the box is open; the shift uses only the low six bits of
    // boxId.
    return ((OpenFlag & (1L << boxId)) != 0 ? true : false);
  }

  public void OpenBox(int boxId, int boxIndex, Action<int> callback)
  {
    string purchaseName = "Map" + region + "_" + difficult + "_" + "Box" + (boxIndex + 1);
    string orderId = Utility.generateUniqueOrderId();

    GenericRequest request = new GenericRequest("chest", new List<Pair<string, JSONValue>>
    {
      Pair.Of("purchaseName", new JSONValue(purchaseName)),
      Pair.Of("orderId", new JSONValue(orderId)),
    });

    Singleton<GameController>.Instance.ServerHandler.DoRequest(request, (json) =>
    {
      if (NetworkRequestHandler.CheckResponseThenLoadGameState(json, true))
      {
        award = Utility.LoadResourceContents(json.GetArray("rewards"));
        SendAward();

        // The same bit is set on success and on an already claimed reply, so the box reads as open
        // either way.
        OpenFlag |= (1L << (boxId & (64 - 1)));
        callback.Invoke(0 /* ErrorCode : 없음 */);
      }
      else
      {
        if (json != null && json.ContainsKey("error"))
        {
          JSONObject error = json.GetObject("error");
          if (error.ContainsKey("code") && error.ContainsKey("message") && error.GetString("code") == "openMapChestFailed" && error.GetString("message") == "claimed already")
          {
            OpenFlag |= (1L << (boxId & (64 - 1)));
            callback.Invoke(2 /* ErrorCode : 이미 오픈된 박스 */);
            return;
          }
        }

        callback.Invoke(1 /* ErrorCode : 알수 없는 오류 */);
      }
    }, true);
  }

  void SendAward()
  {

  }

  public void SetFlag(long flag)
  {
    OpenFlag = flag;
  }
}
