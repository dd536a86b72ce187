/*
 * Spins two light images each frame at different speeds and in opposite directions. The second
 * image's alpha pulses between about 0.375 and 0.5, roughly once per turn.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class RotatingLight : MonoBehaviour
{
    public Transform roundLight;
    public Image roundLight_1;


    private Vector3 rotateSpeed = new Vector3(0, 0, 29);
    private Vector3 rotateSpeed_1 = new Vector3(0, 0, -47);

    private float TimePerRound_1;

    private float timeStart;

    private Color roundLight_1_C;

    private void Awake()
    {
        // Equals 360/47, the seconds one full turn takes at the 47 degrees per second of
        // rotateSpeed_1.
        TimePerRound_1 = 7.6595745f;
        timeStart = 0;
        roundLight_1_C = roundLight_1.color;
    }



    private void Update()
    {
        roundLight.Rotate(rotateSpeed * Time.deltaTime);
        roundLight_1.transform.Rotate(rotateSpeed_1 * Time.deltaTime);

        // This is the distance from mid-cycle as a fraction. At timeStart 0 it is 0.5, giving an
        // alpha of 0.375. Halfway through it is 0, giving the peak of 0.5.
        float trueValue = Mathf.Abs(TimePerRound_1 * 0.5f - timeStart) / TimePerRound_1;
        roundLight_1_C.a = Mathf.Lerp(0.5f, 0.25f, trueValue);

        if (timeStart < TimePerRound_1)
        {
            timeStart += Time.deltaTime;
        }
        else
        {
            timeStart = 0;
        }

        // Color is a struct copy, so the new alpha only takes effect once assigned back.
        roundLight_1.color = roundLight_1_C;


    }
}
