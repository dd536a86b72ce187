/*
 * Keeps a target object shown for a given time, then blinks it with ever faster toggles over the
 * last timeToStartFlickering seconds and shows it again at the end. StartFlicker stores the time
 * and target in fields that Flicker reads when it starts, so each call restarts the sequence.
 * StopFlicker halts it at once and leaves the object in its current active state. A time of 0 or
 * less does nothing.
 */
using UnityEngine;
using System.Collections;

public class FlickerGameObjects : MonoBehaviour 
{
	protected float originalFlickeringTime;
	protected float flickeringTimeRemaining;
	protected GameObject gameObjectToFlicker;
	public float timeToStartFlickering = 4f;
	public float flickerSpeed = 2f;
	public float flickerSpeedRatio = 1.2f;

	public void StartFlicker(float time = 0f, GameObject gameObject = null) 
	{
		originalFlickeringTime = time;
		gameObjectToFlicker = gameObject;
		// Started by string name so that StopFlicker can stop it with StopCoroutine by name; a
		// flicker still running is stopped first.
		StopCoroutine("Flicker");
		StartCoroutine("Flicker");
	}
	
	public void StopFlicker(float time = 0f, GameObject gameObject = null)
	{
		originalFlickeringTime = time;
		gameObjectToFlicker = gameObject;
		StopCoroutine("Flicker");
	}

	public IEnumerator Flicker() 
	{
		float time = originalFlickeringTime;
		flickeringTimeRemaining = originalFlickeringTime;
		while(flickeringTimeRemaining > 0f) {
			float speed = flickerSpeed;
			float speedRatio = flickerSpeedRatio;
			// A missing or destroyed target ends the flicker at any of these checks.
			if(gameObjectToFlicker == null) {
				yield break;
			}
			gameObjectToFlicker.SetActive(true);

			// flickering speed: increase
			if(flickeringTimeRemaining > timeToStartFlickering) {
				// With time 10 and timeToStartFlickering 4, this waits 6 seconds and leaves 4
				// seconds of blinking.
				float diff = time - timeToStartFlickering;
				yield return new WaitForSeconds(diff);
				flickeringTimeRemaining = timeToStartFlickering;
			}
			bool show = true;
			float currentState = 0f;
			// currentState gains speed per second, and each time it reaches 1 the object toggles
			// and speed is multiplied by flickerSpeedRatio; with 2 and 1.2 the gaps run about 0.5
			// s, 0.42 s, then 0.35 s.
			while(flickeringTimeRemaining >= 0f && flickeringTimeRemaining <= timeToStartFlickering) {
				currentState += speed * Time.deltaTime;
				if(gameObjectToFlicker == null) {
					yield break;
				}
				if(currentState >= 1f) {
					currentState = 0f;
					speed *= speedRatio;
					show = !show;
					gameObjectToFlicker.SetActive(show);
				} 
				
				flickeringTimeRemaining -= Time.deltaTime;
				yield return null;
			}
			if(gameObjectToFlicker == null) {
				yield break;
			}
			// Leaves the object shown once blinking ends.
			gameObjectToFlicker.SetActive(true);
		}

	}
}
