/*
 * Shakes a pipe RectTransform around a fixed anchor while a countdown lasts, then snaps it back.
 * StartShaking sets the countdown, and RealStop ends it at once. SetupGachas passes the call on to
 * GachaController.SetupGacha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaStartShaking : MonoBehaviour
{
    Vector2 AnchorPos =  new Vector2 (0, 160);
    public RectTransform PipePos;
    float shakeIndex;

    public GachaController gachaController;
    private void OnEnable()
    {
        StartCoroutine("UpdateCoroutine");
        shakeIndex = 0;
    }
    private void OnDisable()
    {
        StopCoroutine("UpdateCoroutine");
    }
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {

            if (shakeIndex > 0)
            {
                // Each frame moves the pipe to a random point within 70 units of the anchor; 2.5
                // seconds at 60 fps gives about 150 jumps.
                PipePos.anchoredPosition = AnchorPos + (Random.insideUnitCircle * 70);
                shakeIndex -= Time.deltaTime;
            }
            else
            {
                // Resetting to zero clears any negative value left after the last subtraction.
                shakeIndex = 0;
                PipePos.anchoredPosition = AnchorPos;
            }

            yield return null;
        }
    }

    public void StartShaking()
    {
        shakeIndex = 2.5f;
    }

    public void RealStop()
    {
        shakeIndex = 0;
    }

    public void SetupGachas()
    {
        gachaController.SetupGacha();
    }

}
