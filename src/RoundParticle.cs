/*
 * Moves two transforms around the edges of a box centered on the local origin, one lap per
 * roundTime seconds. Awake precomputes the four corners and a speed equal to the perimeter divided
 * by roundTime. OnEnable starts one coroutine per particle. Both go the same way round (left side
 * down, bottom to the right, right side up, top to the left), but they start at opposite corners.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class RoundParticle : MonoBehaviour
{
    public float roundTime;
    //长方形范围
    public Vector3 box;
    public Transform particle_A;
    public Transform particle_B;

    Vector2 leftTop;
    Vector2 leftBottom;
    Vector2 rightTop;
    Vector2 rightBottom;

    /// <summary>
    /// This is in units per second. With a 4 by 2 box and roundTime 3, the perimeter is 12 and
    /// speed is 4. roundTime has to be above zero, since it is the divisor.
    /// </summary>
    float speed;


    private void Awake()
    {
        leftTop = new Vector2(-0.5f * box.x, 0.5f * box.y);
        leftBottom = new Vector2(-0.5f * box.x, -0.5f * box.y);
        rightTop = new Vector2(0.5f * box.x, 0.5f * box.y);
        rightBottom = new Vector2(0.5f * box.x, -0.5f * box.y);

        speed = (box.x + box.y) * 2 / roundTime;
    }

    /// <summary>
    /// Unity stops a behaviour's coroutines when its object is deactivated, so each enable restarts
    /// both particles from their starting corners. Corners and speed come from Awake only, so later
    /// changes to box or roundTime have no effect.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(doMoveA());
        StartCoroutine(doMoveB());
    }

    private IEnumerator doMoveA()
    {
        while (true)
        {

            Vector2 currentPosition = leftTop;
            particle_A.localPosition = currentPosition;

            // Each edge loop advances one coordinate by speed times the frame time, waits a frame,
            // and stops once the corner is passed. The position then snaps to that corner.
            while (particle_A.localPosition.y > leftBottom.y)
            {
                currentPosition.y -= speed * Time.deltaTime;
                particle_A.localPosition = currentPosition;
                yield return null;
            }

            particle_A.localPosition = leftBottom;

            while (particle_A.localPosition.x < rightBottom.x)
            {
                currentPosition.x += speed * Time.deltaTime;
                particle_A.localPosition = currentPosition;
                yield return null;
            }

            particle_A.localPosition = rightBottom;

            while (particle_A.localPosition.y < rightTop.y)
            {
                currentPosition.y += speed * Time.deltaTime;
                particle_A.localPosition = currentPosition;
                yield return null;
            }

            particle_A.localPosition = rightTop;

            while (particle_A.localPosition.x > leftTop.x)
            {
                currentPosition.x -= speed * Time.deltaTime;
                particle_A.localPosition = currentPosition;
                yield return null;
            }
        }
    }


    private IEnumerator doMoveB()
    {
        while (true)
        {
            // Starts at rightBottom, diagonally opposite particle A's start, and visits the
            // corners in the same order from there.
            Vector2 currentPosition = rightBottom;
            particle_B.localPosition = currentPosition;

            while (particle_B.localPosition.y < rightTop.y)
            {
                currentPosition.y += speed * Time.deltaTime;
                particle_B.localPosition = currentPosition;
                yield return null;
            }

            particle_B.localPosition = rightTop;

            while (particle_B.localPosition.x > leftTop.x)
            {
                currentPosition.x -= speed * Time.deltaTime;
                particle_B.localPosition = currentPosition;
                yield return null;
            }

            particle_B.localPosition = leftTop;

            while (particle_B.localPosition.y > leftBottom.y)
            {
                currentPosition.y -= speed * Time.deltaTime;
                particle_B.localPosition = currentPosition;
                yield return null;
            }

            particle_B.localPosition = leftBottom;

            while (particle_B.localPosition.x < rightBottom.x)
            {
                currentPosition.x += speed * Time.deltaTime;
                particle_B.localPosition = currentPosition;
                yield return null;
            }


        }

    }




}
