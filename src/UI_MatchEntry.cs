/*
 * Shows a countdown to the start or end of the match period and keeps the entry button pinned to a
 * bone of the Spine skeleton. CheckState turns the handler's remaining time into an absolute
 * deadline on the realtime clock, and Update re-reads the state once that deadline passes.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;

public class UI_MatchEntry : MonoBehaviour {

	public Text countDownText;
	public Button entryButton;
	public SkeletonGraphic skeletonTarget;

	private bool matchEnabled;
	private double time;

	void Start () {
		CheckState();
	}

	void Update () {
		if (skeletonTarget != null) {
			Bone bone = skeletonTarget.Skeleton.FindBone("bone2");
			// The bone's world coordinates are scaled by 100 and shifted down 200 into the
			// button's local position.
			entryButton.GetComponent<RectTransform>().localPosition = new Vector3(bone.WorldX * 100, bone.WorldY * 100 - 200, 0);
		}

		// Whole seconds left, truncated; 3725 prints as 01:02:05. At zero or below, CheckState
		// runs on every frame until the handler returns a future deadline.
		int countDownSeconds = (int)(time - Time.realtimeSinceStartup);
		if (countDownSeconds <= 0) {
			CheckState();
			countDownText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
		} else {
			countDownText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", countDownSeconds / 3600, countDownSeconds / 60 % 60, countDownSeconds % 60);
		}
	}

	private void CheckState () {
		var matchHandler = Singleton<GameState>.Instance.matchHandler;
		matchEnabled = matchHandler.IsMatchEnabled;
		time = matchEnabled ? matchHandler.TimeSpanToMatchEnd : matchHandler.TimeSpanToMatchStart;
		time += Time.realtimeSinceStartup;

		UtilityFunctions.PlayAnimation(skeletonTarget, matchEnabled ? "gift" : "idle");
	}
}
