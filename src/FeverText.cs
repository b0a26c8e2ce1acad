/*
 * Animates a UI Text in two modes: on enable it shrinks the text from double size to normal, then
 * keeps easing its color toward random targets until disabled. OnEnable and OnDisable start and
 * stop the coroutine chosen by textType, and both coroutines draw their targets from returnColor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum TextType
{
    sexyflip,
    bonus
}

public class FeverText : MonoBehaviour {
    /// <summary>
    /// Must not change while the object is enabled, or OnDisable stops a coroutine that was never
    /// started.
    /// </summary>
    public TextType textType;
    Text myText;

    Color[] RanColor = { Color.blue, Color.green, Color.cyan, Color.grey, Color.red, Color.magenta, Color.yellow, Color.white };
    Color[] bonusRanColor = { Color.white, Color.yellow };

    void OnEnable()
    {
        if (myText == null)
        {
            myText = this.GetComponent<Text>();
        }
        if (textType == TextType.sexyflip)
        {
            // Started by name so that the string form of StopCoroutine in OnDisable can stop it.
            StartCoroutine("ChangeColor");
        }
        else if (textType == TextType.bonus)
        {
            StartCoroutine("ChangeColorBonus");
        }

    }

    void OnDisable()
    {
        if (textType == TextType.sexyflip)
        {
            StopCoroutine("ChangeColor");
        }
        else if (textType == TextType.bonus)
        {
            StopCoroutine("ChangeColorBonus");
        }
    }

    IEnumerator ChangeColor()
    {
        float t = 0f; //1회만.
        float t2 = 0f; //반복만
        Color ranColor = returnColor(true);


        // 처음 스케일이 작아지면서 팽창효과.
        while (t < 1f)
        {
            // At 11 per second the shrink from scale 2 to 1 takes about 0.09 s, roughly six frames
            // at 60 fps.
            t += Time.deltaTime * 11f;
            myText.rectTransform.localScale = Vector3.Lerp(new Vector3(2, 2, 2), Vector3.one, t);
            yield return null;
        }
        // 지속적 컬러효과 반복
        while (true)
        {
            t2 += Time.deltaTime * 0.5f;
            // Lerping by deltaTime closes about 1/60 of the remaining gap per frame at 60 fps, so
            // a target may not be reached before t2 passes 1 after about 2 s and another is
            // picked.
            myText.color = Color.Lerp(myText.color, ranColor, Time.deltaTime);
            if (t2 > 1f)
            {
                ranColor = returnColor(true);
                t2 = 0;
            }
            yield return null;
        }
    }

    IEnumerator ChangeColorBonus()
    {
        float t = 0f; //1회만.
        float t2 = 0f; //반복만
        Color ranColor = returnColor(false);


        // 처음 스케일이 작아지면서 팽창효과.
        while (t < 1f)
        {
            t += Time.deltaTime * 11f;
            myText.rectTransform.localScale = Vector3.Lerp(new Vector3(2, 2, 2), Vector3.one, t);
            yield return null;
        }
        // 지속적 컬러효과 반복
        while (true)
        {
            // A rate of 0.2 keeps each target for about 5 s.
            t2 += Time.deltaTime * 0.2f;
            myText.color = Color.Lerp(myText.color, ranColor, Time.deltaTime);
            if (t2 > 1f)
            {
                ranColor = returnColor(false);
                t2 = 0;
            }
            yield return null;
        }
    }

    Color returnColor(bool isSexyFlip)
    {
        if (isSexyFlip)
        {
            // Integer Random.Range excludes the max, so the index stays inside the array.
            return RanColor[UnityEngine.Random.Range(0, RanColor.Length)];
        }
        else
        {
            return bonusRanColor[UnityEngine.Random.Range(0, bonusRanColor.Length)];
        }
    }
}
