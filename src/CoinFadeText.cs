/*
 * Shows a "+N" coin popup that slides from defaultPos to endPos and fades from white to clear. The
 * motion and fade follow the curve ac over 1 / FadePow seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CoinFadeText : MonoBehaviour {
    public static CoinFadeText Instance;
    public Text fadeText;
    
    public float FadePow;
    public AnimationCurve ac;

    [Header("Set Positions")]
    public Vector3 defaultPos;
    public Vector3 endPos;

    private bool isPlaying;
    void Awake()
    {
        Instance = GetComponent<CoinFadeText>();
    }

    public void FadeCoin(int Coin)
    {
        if (isPlaying)
        {
            StartCoroutine("StartFade", Coin);
        }
        else
        {
            // Stopping by name before restarting makes a new amount restart the motion, so two
            // fades never write the same text.
            StopCoroutine("StartFade");
            StartCoroutine("StartFade",Coin);
        }
    }
    
    IEnumerator StartFade(int Coin)
    {
        float t = 0;
        // The "#" format writes nothing for 0, so a zero amount shows just "+".
        fadeText.text = string.Format("+{0}", Coin.ToString("#"));
        while (t < 1)
        {
            t += Time.deltaTime * FadePow;
            fadeText.rectTransform.anchoredPosition3D = Vector3.Lerp(defaultPos, endPos, ac.Evaluate(t));
            fadeText.color = Color.Lerp(Color.white, Color.clear, ac.Evaluate(t));
            yield return null;
        }
    }
}
