/*
 * Keeps the game's shared state as static fields, which stay alive between rounds, and raises the
 * round events that other scripts subscribe to. StartGame sets the score to zero and then fires
 * OnGameStartGame. GameOver first clears gameStarted and fires OnGameFinished. It then plays the
 * dead-panel sound, reports the current best to the leaderboard, opens the respawn panel when
 * canRespawn is set, and saves. The SoundManager, SocialPlatformManager and UIManager instances
 * must exist before GameOver runs. SaveData and LoadData read and write the same keys, with hero
 * ownership packed into one int bitmask.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public enum BigShownPhase
{
    Happening
}

/// <summary>
/// The game's shared state and its round events. Saved values are kept in ObscuredPrefs under
/// their field names.
/// </summary>
public static class GameManager
{
    public static event System.Action OnGameStartGame;
    public static event System.Action OnGameFinished;
    public static event System.Action OnGameRespawn;

    public static bool gameStarted;
    public static bool canRespawn;

    public static int Gold;
    public static int gachaCost = 1000;
    public static int ChrIndex;
    /// <summary>
    /// One flag per hero, 30 in all. SaveData stores flag i as bit i of one int. In C#, 1 &lt;&lt;
    /// i only gives distinct bits while i is below 32, so past 32 entries some flags would share a
    /// bit.
    /// </summary>
    public static bool[] CharacterArray = new bool[30];

    /// <summary>
    /// ScorePoint and CurrentBestPoint are never written by SaveData, so only AllbestScorePoint is
    /// kept across restarts.
    /// </summary>
    public static ObscuredFloat ScorePoint;
    public static float CurrentBestPoint;
    public static float AllbestScorePoint;

    public static bool FirstVisit = true;
    public static bool BGMOn = true;
    public static bool SFXOn = true;
    public static int CurrentADSCount;
    public static int CurrentCrossMarketingCount = 3;
    public static BigShownPhase BigShownIndex;

    public static void StartGame()
    {
        ScorePoint = 0f;
        if (OnGameStartGame != null) OnGameStartGame();
    }

    public static void GameOver()
    {
        gameStarted = false;
        if (OnGameFinished != null) OnGameFinished();
        SoundManager.Instance.SFX_UI_DeadPanel();
        // The cast drops the fraction, so a best of 123.9 is reported as 123.
        SocialPlatformManager.Instance.ReportLeaderBoardScore((long)CurrentBestPoint);
        if (canRespawn)
        {
            UIManager.Instance.RespawnPanelOn();
        }
        // Runs even when the respawn panel has just been opened, so the data is saved before the
        // player decides.
        SaveData();
    }

    public static void OnPlayerRespawn()
    {
        SoundManager.Instance.SFX_INGAME_Respawn();
        if (OnGameRespawn != null) OnGameRespawn();
    }

    public static void ChangeLayersRecursively(Transform trans, string layerName)
    {
        // Sets the layer on this object, then on every descendant, depth first.
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        for (int i = 0; i < trans.childCount; i++)
        {
            ChangeLayersRecursively(trans.GetChild(i), layerName);
        }
    }

    public static void SaveData()
    {
        int owned = 0;
        for (int i = 0; i < CharacterArray.Length; i++)
        {
            // Example: if heroes 0 and 2 are owned, owned becomes 1 | 4 = 5.
            if (CharacterArray[i]) owned |= 1 << i;
        }
        ObscuredPrefs.SetInt("Gold", Gold);
        ObscuredPrefs.SetInt("CharacterArray", owned);
        ObscuredPrefs.SetInt("ChrIndex", ChrIndex);
        ObscuredPrefs.SetFloat("AllbestScorePoint", AllbestScorePoint);
        ObscuredPrefs.SetBool("FirstVisit", FirstVisit);
        ObscuredPrefs.SetBool("BGMOn", BGMOn);
        ObscuredPrefs.SetBool("SFXOn", SFXOn);
        ObscuredPrefs.SetInt("CurrentADSCount", CurrentADSCount);
        ObscuredPrefs.SetInt("CurrentCrossMarketingCount", CurrentCrossMarketingCount);
        ObscuredPrefs.SetInt("BigShownIndex", (int)BigShownIndex);
        ObscuredPrefs.Save();
    }

    public static void LoadData()
    {
        Gold = ObscuredPrefs.GetInt("Gold", 0);
        // The default of 1 sets only bit 0, so on a first run only hero 0 is owned.
        int owned = ObscuredPrefs.GetInt("CharacterArray", 1);
        for (int i = 0; i < CharacterArray.Length; i++)
        {
            CharacterArray[i] = (owned & 1 << i) != 0;
        }
        ChrIndex = ObscuredPrefs.GetInt("ChrIndex", 0);
        AllbestScorePoint = ObscuredPrefs.GetFloat("AllbestScorePoint", 0f);
        FirstVisit = ObscuredPrefs.GetBool("FirstVisit", true);
        BGMOn = ObscuredPrefs.GetBool("BGMOn", true);
        SFXOn = ObscuredPrefs.GetBool("SFXOn", true);
        CurrentADSCount = ObscuredPrefs.GetInt("CurrentADSCount", 0);
        CurrentCrossMarketingCount = ObscuredPrefs.GetInt("CurrentCrossMarketingCount", 3);
        // Cast straight from the saved int, so a number with no matching enum member still
        // converts and is not rejected.
        BigShownIndex = (BigShownPhase)ObscuredPrefs.GetInt("BigShownIndex", 0);
    }
}
