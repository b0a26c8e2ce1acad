/*
 * While enabled, pulses the attached Text's colour between white and clearColor. StopThis halts
 * the pulse and hides the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TapToStart : MonoBehaviour {

    public Text img;
    public Color clearColor;
    
    void Awake()
    {
        img = gameObject.GetComponent<Text>();
    }

    void OnEnable()
    {
        // The coroutine is started by name so that StopCoroutine with the same string can end it.
        StartCoroutine("updateCoroutine");
    }

    void OnDisable()
    {
        StopCoroutine("updateCoroutine");
    }

    IEnumerator updateCoroutine()
    {
        while (true)
        {
            // PingPong(Time.time, 1) rises from 0 to 1 over one second and falls back over the
            // next, so one full pulse takes two seconds; at 0.5 s the colour is halfway.
            img.color = Color.Lerp(Color.white, clearColor, Mathf.PingPong(Time.time, 1.0f));
            yield return null;
        }
    }

    public void StopThis()
    {
        StopCoroutine("updateCoroutine");
        gameObject.SetActive(false);
    }
	
}
