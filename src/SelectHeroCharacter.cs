/*
 * Shows one selectable hero card. On enable it reads the card's bought flag from
 * GameManager.CharacterArray at myIndex and shows either the body or the not-bought image. A
 * per-frame loop then eases the card's scale toward double size while IsCenter is set and back to
 * normal otherwise. SetPurchase repeats the flag lookup so a card that is already enabled can
 * refresh after a purchase.
 */
using UnityEngine;
using System.Collections;

public class SelectHeroCharacter : MonoBehaviour
{
    public int myIndex;

    Transform MyBody;
    Transform notBoughtImage;

    public bool isBought;
    public bool IsCenter;
    public bool isLegendary;
    public string M_Name, M_Type;

    /// <summary>
    /// GivePow gives each of these bodies an upward impulse of 100.
    /// </summary>
    public Rigidbody2D[] handRig;
    public int myLegendIndex;

    void OnEnable()
    {
        StartCoroutine("UpdateCoroutine");
        isBought = GameManager.CharacterArray[myIndex];
        transform.localScale = Vector2.one;
        // Child 0 is taken as the body and child 1 as the not-bought image, so the prefab's child
        // order must match.
        if (MyBody == null)
        {
            MyBody = transform.GetChild(0).transform;
        }

        if (notBoughtImage == null)
        {
            notBoughtImage = transform.GetChild(1).transform;
        }

        // Centring is cleared so a re-enabled card starts shrinking toward normal scale until
        // something sets IsCenter again.
        IsCenter = false;
        MyBody.gameObject.SetActive(isBought);
        notBoughtImage.gameObject.SetActive(!isBought);




    }

    void OnDisable()
    {

        StopCoroutine("UpdateCoroutine");
    }

    public void GivePow()
    {
        for (int i = 0; i < handRig.Length; i++)
        {
            handRig[i].AddForce(Vector2.up * 100f, ForceMode2D.Impulse);
        }
    }

    

    IEnumerator UpdateCoroutine()
    { 
        while (true)
        {
            // Each frame closes part of the remaining gap. At 60 fps that is 12/60 = 0.2 of the
            // way toward scale 2 when centred, or 15/60 = 0.25 of the way toward 1 otherwise.
            transform.localScale = IsCenter ?
                Vector2.Lerp(transform.localScale, Vector2.one + Vector2.one, Time.deltaTime * 12f) :
                Vector2.Lerp(transform.localScale, Vector2.one, Time.deltaTime * 15f);

            yield return null;
        }
    }

    public void SetPurchase()
    {
        isBought = GameManager.CharacterArray[myIndex];

        if (MyBody == null)
        {
            MyBody = transform.GetChild(0).transform;
        }

        if (notBoughtImage == null)
        {
            notBoughtImage = transform.GetChild(1).transform;
        }

        MyBody.gameObject.SetActive(isBought);
        notBoughtImage.gameObject.SetActive(!isBought);
    }

}
