/*
 * Plays the named animation on any collider entering the trigger, without checking what entered.
 */
using UnityEngine;

public class TutorialPlayDangerousAnimation : MonoBehaviour
{
	public Animation dangerous;
	
	public string dangerousAnimationName;
	
	public void OnTriggerEnter(Collider coll)
	{
		dangerous.Play(dangerousAnimationName);
	}
}
