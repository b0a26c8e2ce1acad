/*
 * Runs a gacha screen. A coroutine refreshes the gold text every frame and enables the draw button
 * only while gold covers GameManager.gachaCost. StartGacha takes the cost and plays the
 * "Gacha_Start" animation. SetupGacha, which GachaStartShaking.SetupGachas calls, draws a random
 * object, marks it owned in GameManager.CharacterArray and fills the result texts. LoadGameScene
 * saves and loads the "Game" scene behind a loading panel. The coroutine and StartGacha share the
 * PlayingGacha flag, and only OnEnable resets it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GachaController : MonoBehaviour
{
    public Image gachaImg;
    public Button gachaButton;
    bool PlayingGacha;

    public GachaObject[] gachaObjects;
    public Image flashImage;

    public Text NameText;
    public Text TypeText;
    public Text CoinText;

    public Button backButton;
    GachaObject currentGachaObject;

    public GameObject LoadingPanel;

    public Animator ani;
    public Image gotHeroImage;
    private void OnEnable()
    {
        // The coroutine is started by name so that the name-based StopCoroutine in OnDisable can
        // stop it.
        StartCoroutine("UpdateCoroutine");
        PlayingGacha = false;
    }
    private void OnDisable()
    {
        StopCoroutine("UpdateCoroutine");
    }

    void Start()
    {
        ADSManager.Instance.ShowInterstitial();
    }
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            CoinText.text = string.Format("{0}",GameManager.Gold);
            if (!PlayingGacha)
            {
                // Example: with 90 gold and a cost of 100, the image turns gray and the button is
                // disabled until gold reaches 100.
                gachaImg.color = GameManager.Gold >= GameManager.gachaCost ? Color.white : Color.gray;
                gachaButton.enabled = GameManager.Gold >= GameManager.gachaCost ? true : false;
            }
            else
            {
                // While a draw is playing, the button state is no longer refreshed and the draw
                // image stays hidden.
                gachaImg.gameObject.SetActive(false);
            }
            yield return null;
        }
    }
    public void StartGacha()
    {
        // There is no gold check here, so gold must already be at least the cost; the coroutine
        // keeps that true by disabling the button.
        GameManager.Gold = (GameManager.Gold - GameManager.gachaCost);
        PlayingGacha = true;
        ani.Play("Gacha_Start");
        SoundManager.Instance.SFX_UI_Button();
        SoundManager.Instance.SFX_GACHA_Valve();
    }
    public void LoadGameScene()
    {
        StartCoroutine("loadGameScene");
        // Data is saved right after the asynchronous load starts, while the current scene is still
        // running.
        GameManager.SaveData();
        SoundManager.Instance.SFX_UI_Button();
    }

    IEnumerator loadGameScene()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("Game");
        LoadingPanel.gameObject.SetActive(true);

        while (!async.isDone)
        {
            yield return null;
        }
    }

    public void SetupGacha()
    {
        // getRandomGacha must run before the next line, because it sets GameManager.ChrIndex,
        // which that line reads; the sprite comes from the first child's SpriteRenderer.
        gotHeroImage.sprite = getRandomGacha().transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
        gotHeroImage.SetNativeSize();
        currentGachaObject = gachaObjects[GameManager.ChrIndex];
        NameText.text = "" + currentGachaObject.myName;
        TypeText.text = "" + currentGachaObject.myType;
        TypeText.color = returnColor(currentGachaObject.myType);
        SoundManager.Instance.SFX_GACHA_Panpare();
        SocialPlatformManager.Instance.CheckCharacterAchivement();
    }
    GachaObject getRandomGacha()
    {
        // The integer Random.Range excludes its maximum and starts at 1, so index 0 is never
        // drawn; with five objects, indices 1 to 4 are possible.
        int drawnIndex = Random.Range(1, gachaObjects.Length);
        GameManager.ChrIndex = drawnIndex;
        GameManager.CharacterArray[drawnIndex] = true;
        return gachaObjects[drawnIndex];
    }
    Color returnColor (string Type)
    {
        // An unrecognised type keeps the default Color, all zero, which is transparent black.
        Color myColor = new Color();
        if (Type == "NORMAL")
        {
            myColor = Color.white;
        }else if(Type == "UNIQUE")
        {
            myColor = Color.yellow;
        }
        else if (Type == "LEGENDARY")
        {
            myColor = Color.red;
        }
        return myColor;
    }
}
