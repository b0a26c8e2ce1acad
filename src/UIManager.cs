/*
 * Drives the game's UI as a singleton, switching between the main, in-game, dead and respawn
 * panels when GameManager raises its start, finish and respawn events. A per-frame loop refreshes
 * the score, best and coin labels, raises the stored best scores, and enables or greys the gacha
 * and ad buttons. The class also shows landing stamps and sets PlayerController's landing bonus.
 * It pays out ad and purchase coins with pooled coin sprites that fly to the counter, records hero
 * purchases, and opens the pause, quit, credit and tutorial overlays. Time.timeScale is set to 0
 * while those overlays are open.
 */
using UnityEngine;
using System.Collections;
using EZ_Pooling;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIManager : MonoBehaviour {
	
    public enum currentUIOn
    {
        Main,
        Game,
        Dead,
        Quit,
        Respawn
    }

    /// <summary>
    /// Written by MainOn, GameOn, DeadOn and RespawnPanelOn whenever the visible screen changes.
    /// </summary>
    currentUIOn currentUI;

    public static UIManager Instance;

    [Header("Main")]
    public GameObject chrSelectionPanel;

    public TapToStart TapToStart;

    public GameObject[] ratingObjs;

    [Header("InGame")]
    public Transform ingameObjs;

    public Text ALL_highMeterText;
    public Text highestMeterText;
    public Text currentMeterText;
    public Text RotText;
    public Text CountText;
    public Text missionClearText;
    public Canvas canvas;
    public Text CoinText;
    public Image CoinImage;

    public GameObject FirstVisitTutorialPanel;

    public FeverText feverText;

    [Header("Panels")]
    public GameObject RespawnPanel;
    public GameObject PausePanel;
    public GameObject CreditPanel;
    public GameObject QuitPanel;

    public AnimationPanel a_MainPanel;
    public AnimationPanel a_GamePanel;
    public AnimationPanel a_DeadPanel;
    public AnimationPanel a_RespawnPanel;
    public AnimationPanel a_InappPanel;

    [Header("Dead")]
    public Text TopScoreText;
    public Text CurrentDeadScoreText;
    public Text DeadCoinTxt;

    public RectTransform Inapp_SelectButtonPanel;
    public RectTransform Inapp_IAPPanel;

    public Button showADSButton;
    public Button GachaButton;
    public Text GachaText;

    [Header("Stamps")]
    public Image stamp;
    public Sprite[] StampSprites;
    public Sprite[] SexyStampSprites;
    bool stampOn;
    public float stampFloatingTime;

    [Header("Pause Panel")]
    public GameObject TutorialPanel;
    public Image BGMImg;
    public Image SFXImg;

    public Sprite[] SoundImages;

    [Header("ETC")]
    public GameObject loadingPanel;

    public RectTransform CoinObject;

    public Transform callBackCoinParent;

    /// <summary>
    /// Set by ShowPausePanel; ShowQuitPanel does nothing while it is true.
    /// </summary>
    bool PausePanelIsOn;

    /// <summary>
    /// Set by FirstVisitTutorial; while true it blocks both the pause and quit overlays.
    /// </summary>
    bool FirstVisitTutorialIsOn;

    void Awake()
    {
       // Instance is assigned before MainOn runs. MainOn calls
       // PlayerController.Instance.SpawnBody, so PlayerController.Instance must already be set at
       // this point.
       Instance = GetComponent<UIManager>();
       MainOn();
    }

    void OnEnable()
    {
        // These are static events on GameManager, so OnDisable removes the same handlers to stop
        // calls reaching a disabled manager.
        GameManager.OnGameFinished += OnPlayerDead;
        GameManager.OnGameRespawn += OnPlayerRespawn;
        GameManager.OnGameStartGame += OnPlayerStart;
        // Started by name so that OnDisable can stop it with the same string.
        StartCoroutine("UpdateCoroutine");
    }

    void OnDisable()
    {
        GameManager.OnGameFinished -= OnPlayerDead;
        GameManager.OnGameRespawn -= OnPlayerRespawn;
        GameManager.OnGameStartGame -= OnPlayerStart;
        StopCoroutine("UpdateCoroutine");
    }

    IEnumerator UpdateCoroutine()
    {
        while (true)
        {

            // ToString("#") renders zero as an empty string, so each label falls back to a literal
            // 0 text when its value is not positive.
            highestMeterText.text = GameManager.CurrentBestPoint > 0 ?
                string.Format("HIGH {0} KM", GameManager.CurrentBestPoint.ToString("#")) : "HIGH 0 KM";
            // The current distance also stays at 0 KM while the player is at or below height 0.
            currentMeterText.text = GameManager.ScorePoint > 0f && PlayerController.Instance.gameObject.transform.position.y > 0f 
                ? string.Format("{0} KM", GameManager.ScorePoint.ToString("#")) : "0 KM";
            ALL_highMeterText.text = GameManager.AllbestScorePoint > 0 ?
                string.Format("BEST {0} KM", GameManager.AllbestScorePoint.ToString("#")) : "BEST 0 KM";
            CoinText.text = GameManager.Gold > 0 ? string.Format("{0}", GameManager.Gold.ToString("#")) : "0"; 

            DeadCoinTxt.text = GameManager.Gold > 0 ? string.Format("{0}", GameManager.Gold.ToString("#")) : "0"; 

            // Best scores only move upward. The run score lifts CurrentBestPoint, which in turn
            // lifts AllbestScorePoint, and the achievement check runs only when a new all-time
            // best is set.
            if (GameManager.ScorePoint > GameManager.CurrentBestPoint)
            {
                GameManager.CurrentBestPoint = GameManager.ScorePoint;
            }
            if (GameManager.CurrentBestPoint > GameManager.AllbestScorePoint)
            {
                GameManager.AllbestScorePoint = GameManager.CurrentBestPoint;
                SocialPlatformManager.Instance.CheckScoreAchivement();
            }

            // The gacha button is usable only when Gold reaches gachaCost; otherwise it is
            // disabled, greyed and labelled.
            GachaButton.enabled = GameManager.Gold >= GameManager.gachaCost ? true : false;
            GachaButton.image.color = GameManager.Gold >= GameManager.gachaCost ? Color.white : Color.gray;
            GachaText.text = GameManager.Gold >= GameManager.gachaCost ? string.Empty : "Need 1000 Coin";

            // Sound icons are updated only while they are visible. SoundImages holds BGM on/off at
            // indices 0 and 1, and SFX on/off at 2 and 3.
            if (BGMImg.isActiveAndEnabled)
            {
                BGMImg.sprite = GameManager.BGMOn ? SoundImages[0] : SoundImages[1];
            }
            if (SFXImg.isActiveAndEnabled)
            {
                SFXImg.sprite = GameManager.SFXOn ? SoundImages[2] : SoundImages[3];
            }


            // The ad button is usable only when CurrentADSCount is 0. GetADSCoin sets the count to
            // 4 and each DeadOn lowers it by one, so after a reward the button returns on the
            // fourth game over.
            showADSButton.enabled = GameManager.CurrentADSCount == 0 ? true : false;
            showADSButton.image.color = GameManager.CurrentADSCount == 0 ? Color.white : Color.gray;




            // Unity also reports the Android back button as Escape. Either one asks for the quit
            // panel, which ShowQuitPanel ignores while pause or the first-visit tutorial is open.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ShowQuitPanel(true);
            }

            yield return null;
        } 
    }

    #region Event Handlers
    public void OnPlayerStart()
    {

        GameOn();
    }
    public void OnPlayerDead()
    {
        CountText.text = "<size=100>Game Over</size>";
        DeadOn();
    }
    public void OnPlayerRespawn()
    {
        RespawnPanel.gameObject.SetActive(false);
        GameOn();
    }

    public void SFXControl()
    {
        GameManager.SFXOn = GameManager.SFXOn ? false : true;
        SoundManager.Instance.SFX_UI_Button();
    }

    public void BGMControl()
    {
        GameManager.BGMOn = GameManager.BGMOn ? false : true;
        SoundManager.Instance.SFX_UI_Button();
    }
    #endregion
 
    #region UI Control
    public void MainOn()
    {
        // Each screen switch activates the target panel before playing its show animation, and
        // plays the hide animation only on panels that are already active. GameOn and DeadOn
        // follow the same pattern.
        if (!a_MainPanel.gameObject.activeInHierarchy)
        {
            a_MainPanel.gameObject.SetActive(true);
        }

        a_MainPanel.PlayAnimation(true);

        if (a_DeadPanel.gameObject.activeInHierarchy)
        {
            a_DeadPanel.PlayAnimation(false);
        }
        if (a_GamePanel.gameObject.activeInHierarchy)
        {
            a_GamePanel.PlayAnimation(false);
        }

        PlayerController.Instance.SpawnBody(false);
        currentUI = currentUIOn.Main;

        RandomRate();
    }

    public void RandomRate()
    {
        // The int overload of Random.Range excludes the maximum, so randRate is always a valid
        // index and exactly one rating object stays active. With an empty array the loop does
        // nothing.
        int randRate = UnityEngine.Random.Range(0, ratingObjs.Length);

        for (int i = 0; i < ratingObjs.Length; i++)
        {
            if(i == randRate)
            {
                ratingObjs[i].gameObject.SetActive(true);
            }
            else
            {
                ratingObjs[i].gameObject.SetActive(false);
            }
        }
    }

    public void DeadOn()
    {
        currentUI = currentUIOn.Dead;
        // Hides any stamp still showing from the last landing.
        stamp.gameObject.SetActive(false);

        if (!a_DeadPanel.gameObject.activeInHierarchy)
        {
            a_DeadPanel.gameObject.SetActive(true);
        }

        a_DeadPanel.PlayAnimation(true);

        if (a_MainPanel.gameObject.activeInHierarchy)
        {
            a_MainPanel.PlayAnimation(false);
        }
        if (a_GamePanel.gameObject.activeInHierarchy)
        {
            a_GamePanel.PlayAnimation(false);
        }


        // TopScoreText shows the all-time best and CurrentDeadScoreText shows this run's best,
        // both using rich-text size tags.
        TopScoreText.text = string.Format("<size=44>BEST</size><size=56> {0} </size><size=44> KM</size>", GameManager.AllbestScorePoint.ToString("#"));
        CurrentDeadScoreText.text = string.Format("<size=50>SCORE</size><size=62> {0} </size><size=50> KM</size>", GameManager.CurrentBestPoint.ToString("#"));

        // Counts the ad cooldown down by one per death without going below zero.
        if (GameManager.CurrentADSCount > 0)
        {
            GameManager.CurrentADSCount--;
        }
        else
        {
            GameManager.CurrentADSCount = 0;
        }
    }

    public void GameOn()
    {
        RespawnPanel.gameObject.SetActive(false);

        if (!a_GamePanel.gameObject.activeInHierarchy)
        {
            a_GamePanel.gameObject.SetActive(true);
        }

        a_GamePanel.PlayAnimation(true);

        if (a_MainPanel.gameObject.activeInHierarchy)
        {
            a_MainPanel.PlayAnimation(false);
        }
        if (a_DeadPanel.gameObject.activeInHierarchy)
        {
            a_DeadPanel.PlayAnimation(false);
        }

        currentUI = currentUIOn.Game;
        stamp.gameObject.SetActive(false);
    }

    public void RespawnPanelOn()
    {
        RespawnPanel.gameObject.SetActive(true);
        a_RespawnPanel.PlayAnimation(true);
        currentUI = currentUIOn.Respawn;
        stamp.gameObject.SetActive(false);
        GameManager.canRespawn = false;
    }

    public void ShowPausePanel(bool show)
    {
        SoundManager.Instance.SFX_UI_Button();

        // While the first-visit tutorial is open, only the button sound plays. Otherwise timeScale
        // 0 freezes gameplay, and the coin counter is hidden while the pause panel is shown.
        if (!FirstVisitTutorialIsOn)
        {
            Time.timeScale = show ? 0 : 1;
            PausePanel.gameObject.SetActive(show);
            PausePanelIsOn = show;
            SetCoinText(!show);   
        }
    }

    public void CheckStamp(int maxRot, int Rotation, bool isSuccess, bool isSexyFlip)
    {
        // Runs as a coroutine so the stamp can hide itself after stampFloatingTime.
        StartCoroutine(checkStamp(maxRot, Rotation, isSuccess, isSexyFlip));
    }

    public void TapToStartGame()
    {
        // The tap prompt's pulse is stopped and the prompt hidden before GameManager starts the
        // game.
        TapToStart.StopThis();
        GameManager.StartGame();
    }

    public void GoGacha()
    {
        SoundManager.Instance.SFX_UI_Button();
        loadingPanel.gameObject.SetActive(true);
        // The loading panel is shown first because the Gacha scene loads asynchronously and
        // replaces this scene when it finishes.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Gacha");
    }

    public void ShowChrSelection(bool show)
    {
        SoundManager.Instance.SFX_UI_Button();
        chrSelectionPanel.SetActive(show);
    }

    public void ShowInappPanel(bool show)
    {
        SoundManager.Instance.SFX_UI_Button();
        a_InappPanel.PlayAnimation(show);
    }

    public void GetFreeCoin()
    {
        SoundManager.Instance.SFX_UI_Button();
        ADSManager.Instance.ShowRewardVideo(false);
    }

    public void ShowTutorialPanel(bool show)
    {
        SoundManager.Instance.SFX_UI_Button();
        TutorialPanel.gameObject.SetActive(show);
    }

    public void GoFB()
    {
        SoundManager.Instance.SFX_UI_Button();
        Application.OpenURL(SocialPlatformManager.FBLink);
    }
    public void GoRating()
    {
        SoundManager.Instance.SFX_UI_Button();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.jump");
    }

    public void ShowLeaderBoard()
    {
        SoundManager.Instance.SFX_UI_Button();
        SocialPlatformManager.Instance.ShowLeaderBoard();
    }

    public void ShowAchivement()
    {
        SoundManager.Instance.SFX_UI_Button();
        SocialPlatformManager.Instance.ShowAchivements();
    }

    public void ShowCredit(bool show)
    {
        SoundManager.Instance.SFX_UI_Button();
        CreditPanel.gameObject.SetActive(show);
        SetCoinText(!show);
    }

    IEnumerator checkStamp(int maxRot, int rotation, bool isSuccess, bool isSexyFlip)
    {
        // Success bands are fractions of maxRot: [0, 20%) gives bonus 3, [20%, 50%) gives 2, and
        // [50%, 100%] gives 1. With maxRot 100, a rotation of 15 gives bonus 3, 35 gives 2, and 80
        // gives 1.
        float itsPerfect = maxRot * 0.2f;
        float itsExcellent = maxRot * 0.3f;

        stamp.gameObject.SetActive(true);

        if (!isSexyFlip)
        {
            stamp.rectTransform.sizeDelta = new Vector2(460f, 250f);
            if (isSuccess)
            {
                // A successful landing with a rotation below 0 or above maxRot matches no band, so
                // the sprite and randingBonus keep their previous values.
                if (rotation >= 0 && rotation < itsPerfect)
                {
                    stamp.sprite = StampSprites[0];
                    PlayerController.Instance.randingBonus = 3;
                }
                else if (rotation >= itsPerfect && rotation < itsPerfect + itsExcellent)
                {
                    stamp.sprite = StampSprites[1];
                    PlayerController.Instance.randingBonus = 2;
                }
                else if (rotation >= itsPerfect + itsExcellent && rotation <= maxRot)
                {
                    stamp.sprite = StampSprites[2];
                    PlayerController.Instance.randingBonus = 1;
                }
            }
            else
            {
                stamp.sprite = StampSprites[3];
                PlayerController.Instance.randingBonus = 0;
            }   
        }
        else
        {
            // Sexy flips use a larger stamp and their own sprites for the three success bands, but
            // a failure shows the normal StampSprites[3].
            stamp.rectTransform.sizeDelta = new Vector2(500f, 360f);
            if (isSuccess)
            {
                if (rotation >= 0 && rotation < itsPerfect)
                {
                    stamp.sprite = SexyStampSprites[0];
                    PlayerController.Instance.randingBonus = 3;
                }
                else if (rotation >= itsPerfect && rotation < itsPerfect + itsExcellent)
                {
                    stamp.sprite = SexyStampSprites[1];
                    PlayerController.Instance.randingBonus = 2;
                }
                else if (rotation >= itsPerfect + itsExcellent && rotation <= maxRot)
                {
                    stamp.sprite = SexyStampSprites[2];
                    PlayerController.Instance.randingBonus = 1;
                }
            }
            else
            {
                stamp.sprite = StampSprites[3];
                PlayerController.Instance.randingBonus = 0;
            }   
        }
      

        // WaitForSeconds uses scaled time, so a pause with timeScale 0 also keeps the stamp on
        // screen.
        yield return new WaitForSeconds(stampFloatingTime);
        stamp.gameObject.SetActive(false);
    }

    public void GetADSCoin(int lev)
    {
        // Random.Range(0, 200) yields 0 to 199, so the reward is 800 to 999 coins. lev only
        // decides how many coin sprites fly.
        int AddCoin = 800 + UnityEngine.Random.Range(0, 200);
        GameManager.Gold = GameManager.Gold + AddCoin;
        SpawnCoinCallBack(AddCoin, lev);
        // Restarts the ad cooldown that DeadOn counts down.
        GameManager.CurrentADSCount = 4;
        CoinFadeText.Instance.FadeCoin(AddCoin);
        SoundManager.Instance.SFX_UI_CoinCallback();
    }

    public void GetPurchaseCoin(int level)
    {
        int AddCoin = 0;

        // Levels 0 to 3 map to 1000, 2000, 5000 and 12000 coins. Any other level adds nothing and
        // spawns no sprites, but the data is still saved.
        switch (level)
        {
            case 0:
                AddCoin = 1000;
                break;
            case 1:
                AddCoin = 2000;
                break;
            case 2:
                AddCoin = 5000;
                break;
            case 3:
                AddCoin = 12000;
                break;
        }

        GameManager.Gold = GameManager.Gold + AddCoin;
        SpawnCoinCallBack(AddCoin, level);
        SoundManager.Instance.SFX_UI_CoinCallback();
        CoinFadeText.Instance.FadeCoin(AddCoin);
        GameManager.SaveData();
    }

    public void SpawnCoinCallBack(int CoinIndex, int CoinLevel)
    {
        // The sprite count comes only from CoinLevel; the coin amount passed as CoinIndex does not
        // affect it.
        int objCount = ReturnCount(CoinLevel);

        for (int i = 0; i < objCount; i++)
        {
            // Each pooled sprite starts at a random offset between 0 and -400 on x and between 0
            // and -800 on y, relative to callBackCoinParent, at unit scale.
            Vector3 vec = new Vector3(UnityEngine.Random.Range(0, -400), UnityEngine.Random.Range(0, -800), 0);
            Transform callBackObj = EZ_PoolManager.Spawn(CoinObject.transform, Vector2.zero, Quaternion.identity);
            callBackObj.transform.parent = callBackCoinParent.gameObject.transform;
            callBackObj.GetComponent<RectTransform>().anchoredPosition3D = vec;
            callBackObj.GetComponent<RectTransform>().localScale = Vector3.one;



            // Each sprite gets its own MoveCoin coroutine, started by name with the sprite as its
            // argument.
            StartCoroutine("MoveCoin", callBackObj);

        }
    }

    /// <summary>
    /// Maps coin levels 0, 1, 2 and 3 to 10, 15, 20 and 30 sprites; any other value gives 0.
    /// </summary>
    int ReturnCount(int index)
    {
        int counts = 0;

        if (index == 0)
        {
            counts = 10;
        }
        if (index == 1)
        {
            counts = 15;
        }
        if (index == 2)
        {
            counts = 20;
        }
        if (index == 3)
        {
            counts = 30;
        }
        return counts;
    }

    IEnumerator MoveCoin(RectTransform objPos)
    {
        // Waits half a second of scaled time before the sprite starts moving.
        yield return new WaitForSeconds(0.5f);

        float t = 0;
        // The int overload returns 1 or 2, so each sprite moves at one of two speeds.
        float ranSpeed = UnityEngine.Random.Range(1, 3);
        while (t < 1f)
        {
            t += Time.deltaTime * ranSpeed;
            // t grows each frame and is also the lerp fraction from the current position, so the
            // sprite speeds up as it nears the origin. Once t passes 0.95 it is forced to 1, the
            // next lerp lands exactly on zero, the loop ends, and the sprite returns to the pool.
            objPos.anchoredPosition = Vector2.Lerp(objPos.anchoredPosition, Vector2.zero, t);

            if (t > 0.95f)
            {
                t = 1f;
            }

            yield return null;
        }

        EZ_PoolManager.Despawn(objPos.gameObject.transform);
    }
    #endregion


    #region Purchase callbacks

    /// <summary>
    /// Indices 26 to 29 of CharacterArray are hard-coded here, one per callback. Each callback
    /// marks that hero bought, updates the scroll selection, plays the coin sound and saves.
    /// </summary>
    public void GetPurchaseHeroCallback_Rich()
    {
        GameManager.CharacterArray[26] = true;
        ScrollSnapRect.Instance.PurchaseHero(26);
        SoundManager.Instance.SFX_UI_CoinCallback();
        GameManager.SaveData();
    }

    public void GetPurchaseHeroCallback_Sausage()
    {
        GameManager.CharacterArray[27] = true;
        ScrollSnapRect.Instance.PurchaseHero(27);
        SoundManager.Instance.SFX_UI_CoinCallback();
        GameManager.SaveData();
    }

    public void GetPurchaseHeroCallback_Magician()
    {
        GameManager.CharacterArray[28] = true;
        ScrollSnapRect.Instance.PurchaseHero(28);
        SoundManager.Instance.SFX_UI_CoinCallback();
        GameManager.SaveData();
    }

    public void GetPurchaseHeroCallback_KingKong()
    {
        GameManager.CharacterArray[29] = true;
        ScrollSnapRect.Instance.PurchaseHero(29);
        SoundManager.Instance.SFX_UI_CoinCallback();
        GameManager.SaveData();
    }

    #endregion

    #region Inapp

    /// <summary>
    /// Each purchase button forwards its coin pack to IAPManager and plays the click sound.
    /// </summary>
    public void Purchase1000()
    {
        IAPManager.Instance.Buy1000Coin();
        SoundManager.Instance.SFX_UI_Button();
    }

    public void Purchase2000()
    {
        IAPManager.Instance.Buy2000Coin();
        SoundManager.Instance.SFX_UI_Button();
    }

    public void Purchase5000()
    {
        IAPManager.Instance.Buy5000Coin();
        SoundManager.Instance.SFX_UI_Button();
    }

    public void Purchase12000()
    {
        IAPManager.Instance.Buy12000Coin();
        SoundManager.Instance.SFX_UI_Button();
    }

    public void SetRestore()
    {
        IAPManager.Instance.RestorePurchases();
        SoundManager.Instance.SFX_UI_Button();
    }

    #endregion



    public void FirstVisitTutorial(bool show)
    {
        // Time is paused while the tutorial is shown. Closing it stores FirstVisit as false in
        // saved prefs and in GameManager.
        Time.timeScale = show ? 0 : 1;
        FirstVisitTutorialPanel.gameObject.SetActive(show);
        FirstVisitTutorialIsOn = show;
        SetCoinText(!show);
        if (!show)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("FirstVisit", false);
            GameManager.FirstVisit = false;
        }
    }

    public void ShowQuitPanel(bool show)
    {

        // Time.timeScale is changed only when neither pause nor the tutorial is open, so closing
        // the quit panel cannot unpause those overlays.
        if (!PausePanelIsOn && !FirstVisitTutorialIsOn)
        {
            Time.timeScale = show ? 0 : 1;
            QuitPanel.gameObject.SetActive(show);
            SetCoinText(!show); 
        }
        else { return; }

    }

    public void QuitGame()
    {
        // Data is saved before the application quits.
        GameManager.SaveData();
        Application.Quit();
    }

    public void ButtonRinging()
    {
        SoundManager.Instance.SFX_UI_Button();
    }

    /// <summary>
    /// Callers pass the inverse of their show flag, so the coin counter and icon are hidden while
    /// an overlay is open.
    /// </summary>
    public void SetCoinText(bool show)
    {
        CoinText.gameObject.SetActive(show);
        CoinImage.gameObject.SetActive(show);
    }

}
