/*
 * Runs the hero select carousel. Each frame it measures every hero button's distance from a centre
 * marker, wraps buttons that drift too far to the other end, and treats the closest one as the
 * selected hero. Its labels, buy button and select button follow that hero's bought and legendary
 * state, and while not dragged the panel eases until that button sits on the centre. SelectHero
 * saves a bought hero and restarts the player with it, and BuyLegendary hands legendary heroes to
 * in-app purchase calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollSnapRect : MonoBehaviour
{
    public RectTransform panel;
    public Button[] bttn;
    public RectTransform center;
    /// <summary>
    /// Per-button distance from the centre marker: distRePosition keeps the sign and distance the
    /// absolute value.
    /// </summary>
    float[] distance;
    float[] distRePosition;
    bool dragging = false;
    /// <summary>
    /// Spacing between neighbouring buttons, taken from the first two in Awake, so at least two
    /// buttons are needed.
    /// </summary>
    int bttnDistance;
    int minButtonNum;
    float minDistance;
    int bttnLength;
    float newX;
    Vector2 newPos;

    [Header("Hero Setting")]
    public SelectHeroCharacter[] HeroArray;
    SelectHeroCharacter currentSelectedHero;
    public Text HeroNameText;
    public Text HeroTypeText;
    public Text LegendaryText;
    public Button SelectImage;
    public Button BuyLegendaryButton;
    public Button RestoreButton;
    public Image RestoreButtonImage; 


    public static ScrollSnapRect Instance = null;

    void Awake()
    {
        Instance = this;
        bttnLength = bttn.Length;
        distance = new float[bttnLength];
        distRePosition = new float[bttnLength];
        bttnDistance = (int)Mathf.Abs(bttn[1].GetComponent<RectTransform>().anchoredPosition.x - bttn[0].GetComponent<RectTransform>().anchoredPosition.x);
    }

    /// <summary>
    /// SetCenter snaps the panel to the saved hero and selects it before its name and type are
    /// shown; the coin text stays hidden while the panel is open, and OnDisable shows it again.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine("UpdateCoroutine");
        SetCenter();
        HeroNameText.text = string.Empty + currentSelectedHero.M_Name;
        HeroTypeText.text = string.Empty + currentSelectedHero.M_Type;
        RestoreButton.gameObject.SetActive(false);
        RestoreButtonImage.gameObject.SetActive(false);
        UIManager.Instance.SetCoinText(false);
    }


    void OnDisable()
    {
        StopCoroutine("UpdateCoroutine");
        UIManager.Instance.SetCoinText(true);
    }

    /// <summary>
    /// Refreshes the labels from the centred hero and marks HeroArray[index] as bought; the next
    /// frame of the loop repaints the labels according to the new bought state.
    /// </summary>
    public void PurchaseHero(int index)
    {
        HeroNameText.text = string.Empty + currentSelectedHero.M_Name;
        HeroTypeText.text = string.Empty + currentSelectedHero.M_Type;
        HeroArray[index].SetPurchase();
    }

    /// <summary>
    /// Per-frame loop: wrap far buttons, pick the nearest one as the selected hero, update the
    /// labels and buttons, then ease the panel toward it.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            for (int i = 0; i < bttn.Length; i++)
            {
                distRePosition[i] = center.GetComponent<RectTransform>().position.x - bttn[i].GetComponent<RectTransform>().position.x;
                distance[i] = Mathf.Abs(distRePosition[i]);

                // A button more than 400 left of centre jumps right by the whole row length, and
                // one more than 400 right jumps left, so the row repeats endlessly; e.g. 5 buttons
                // 200 apart move by 1000.
                if (distRePosition[i] > 400)
                {
                    float curX = bttn[i].GetComponent<RectTransform>().anchoredPosition.x;
                    float curY = bttn[i].GetComponent<RectTransform>().anchoredPosition.y;

                    Vector2 newAnchoredPos = new Vector2(curX + (bttnLength * bttnDistance), curY);
                    bttn[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
                }

                if (distRePosition[i] < -400)
                {
                    float curX = bttn[i].GetComponent<RectTransform>().anchoredPosition.x;
                    float curY = bttn[i].GetComponent<RectTransform>().anchoredPosition.y;

                    Vector2 newAnchoredPos = new Vector2(curX - (bttnLength * bttnDistance), curY);
                    bttn[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
                }
            }

            // On an exact tie the later button wins, because each match overwrites minButtonNum.
            minDistance = Mathf.Min(distance);

            for (int i = 0; i < bttn.Length; i++)
            {
                if (minDistance == distance[i])
                {
                    minButtonNum = i;
                    // GivePow and the slide sound run only when the selected hero changes, not on
                    // every frame it stays centred.
                    if (currentSelectedHero != HeroArray[i])
                    {
                        currentSelectedHero = HeroArray[i];
                        currentSelectedHero.GivePow();
                        SoundManager.Instance.SFX_UI_ChrSlide();
                    }

                    HeroArray[i].IsCenter = true;

                    // A locked hero hides its name; a legendary one shows its perk in green
                    // instead of question marks and offers the buy button.
                    if (currentSelectedHero.isBought == false)
                    {
                        HeroNameText.text = "????";
                        HeroTypeText.text = currentSelectedHero.myLegendIndex != 0 ? legendPerkText(currentSelectedHero.myLegendIndex) : "?????";
                        HeroTypeText.color = currentSelectedHero.myLegendIndex != 0 ? Color.green : Color.white;

                        if (currentSelectedHero.isLegendary == true)
                        {
                            BuyLegendaryButton.gameObject.SetActive(true);
                        }

                        else
                        {
                            BuyLegendaryButton.gameObject.SetActive(false);
                        }
                    }

                    else
                    {
                        HeroNameText.text = string.Empty + currentSelectedHero.M_Name;
                        HeroTypeText.text = string.Empty + currentSelectedHero.M_Type;
                        HeroTypeText.color = returnColor(currentSelectedHero.M_Type);
                        BuyLegendaryButton.gameObject.SetActive(false);
                    }

                    LegendaryText.text = currentSelectedHero.myLegendIndex != 0 && currentSelectedHero.isBought ? legendPerkText(currentSelectedHero.myLegendIndex) : string.Empty;
                }

                else
                {
                    HeroArray[i].IsCenter = false;
                }
            }

            // Selecting is possible only for a bought hero.
            SelectImage.gameObject.SetActive(currentSelectedHero.isBought);

            if (dragging == false)
            {
                // Targets the negative of the button's anchored x, which brings that button to the
                // panel origin.
                LerpToBttn(-bttn[minButtonNum].GetComponent<RectTransform>().anchoredPosition.x);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Only a bought hero is stored: its index is saved, the panel closes, and Init(false) rebuilds
    /// the player with the new body and canRespawn false. The button sound plays either way.
    /// </summary>
    public void SelectHero()
    {
        if (currentSelectedHero.isBought)
        {
            GameManager.ChrIndex = currentSelectedHero.myIndex;
            GameManager.SaveData();
            this.gameObject.SetActive(false);

            PlayerController.Instance.Init(false);
        }

        SoundManager.Instance.SFX_UI_Button();
    }

    /// <summary>
    /// Legend indices 1 to 4 each start their own purchase; values past 4 fall through to the final
    /// return.
    /// </summary>
    public void BuyLegendary()
    {
        SoundManager.Instance.SFX_UI_Button();

        //레전더리 히어로 정보에 아무것도 없으면 보류
        if (currentSelectedHero.myLegendIndex == 0)
            return;

        if (currentSelectedHero.myLegendIndex == 1)
        {
            IAPManager.Instance.PurchaseHero_Rich();
        }

        else if (currentSelectedHero.myLegendIndex == 2)
        {
            IAPManager.Instance.PurchaseHero_Sausage();
        }

        else if (currentSelectedHero.myLegendIndex == 3)
        {
            IAPManager.Instance.PurchaseHero_Magician();
        }

        else if(currentSelectedHero.myLegendIndex ==4)
        {
            IAPManager.Instance.PurchaseHero_KingKong();
        }

        else
        {
            return;
        }
    }

    /// <summary>
    /// Perk label for each legend index, using the same 1 to 4 numbering as BuyLegendary; any other
    /// value gives an empty string.
    /// </summary>
    string legendPerkText(int index)
    {
        string perkText = string.Empty;

        if (index == 0)
        {
            perkText = string.Empty;
        }

        else if (index == 1)
        {
            perkText = "More Bonus Coin";
        }

        else if (index == 2)
        {
            perkText = "More Easy Landing";
        }

        else if (index == 3)
        {
            perkText = "More Easy Mission";
        }

        else if(index == 4)
        {
            perkText = "More Bounce Power";
        }

        return perkText;
    }


    /// <summary>
    /// Moves the panel's x by a share of the remaining gap each frame: at 60 frames per second the
    /// factor is about 0.05, so the gap shrinks by about 5% per frame and the panel eases in.
    /// </summary>
    void LerpToBttn(float position)
    {

        newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * 3f);
        newPos = new Vector2(newX, panel.anchoredPosition.y);
        panel.anchoredPosition = newPos;

    }

    /// <summary>
    /// While dragging, the snap in the update loop is paused so the panel follows the user; EndDrag
    /// resumes it.
    /// </summary>
    public void StartDrag()
    {
        dragging = true;
    }

    public void EndDrag()
    {
        dragging = false;
    }

    /// <summary>
    /// Jumps the panel without easing so the saved hero's entry sits at the origin, and makes that
    /// hero the selection.
    /// </summary>
    public void SetCenter()
    {
        panel.anchoredPosition = -HeroArray[GameManager.ChrIndex].GetComponent<RectTransform>().anchoredPosition;
        currentSelectedHero = HeroArray[GameManager.ChrIndex];
    }

    /// <summary>
    /// Colour for a hero type label; an unknown type returns the default new Color(), which is all
    /// zero and fully transparent.
    /// </summary>
    Color returnColor(string Type)
    {
        Color MyColor = new Color();

        if (Type == "NORMAL")
        {
            MyColor = Color.white;
        }

        else if (Type == "UNIQUE")
        {
            MyColor = Color.yellow;
        }

        else if (Type == "LEGENDARY")
        {
            MyColor = Color.red;
        }

        return MyColor;
    }
}
