/*
 * Builds and shows a queue of turn missions. ReceiveNewMission clears the old queue and picks a
 * mission count from PlayerController.CurrentUpPow, using the threshold table made in Awake. It
 * fills the static currentMission list with random 0 or 1 values and creates one image for each. A
 * coroutine eases the first image to full size and white, and chains the others behind it. While
 * the game has started, it sets PlayerController.needRotation from the first mission. The
 * game-finished event clears everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MissionManager : MonoBehaviour
{
    public static MissionManager Instance;
    [Header("Mission UI")]
    public Transform parent;
    Vector3 MissionImagedefaultPos;
    public Vector3 howMuchSetit;
    public Image[] missionImage;
    public Color changeColor;
    public Image holdMissionImageBox;
    public static List<int> currentMission = new List<int>();
    public static List<Image> currentImage = new List<Image>();

    public int[] scorePerMissionCount;
    public int maxLevelCount;

    public List<int> testcurrentMission = new List<int>();
    public List<Image> testcurrentImage = new List<Image>();
    private void Awake()
    {
        Instance = GetComponent<MissionManager>();
        // The table maps level to score threshold: 0 goes to 0, 1 to 17, and every later i to
        // 9i+24, so 2 gives 42 and 3 gives 51.
        scorePerMissionCount = new int[300];
        for (int i = 0; i < scorePerMissionCount.Length; i++)
        {
            if (i == 0)
            {
                scorePerMissionCount[i] = 0;

            }
            else if (i == 1)
            {
                scorePerMissionCount[i] = 17;
            }
            else if (i > 1)
            {
                scorePerMissionCount[i] = (i * 9) + 24;
            }
        }
    }
    void Update()
    {
        // These copy the static list references, not their contents, so the inspector fields show
        // the live lists.
        testcurrentMission = currentMission;
        testcurrentImage = currentImage;
    }
    private void OnEnable()
    {
        if(!Instance)
        {
                 Instance = GetComponent<MissionManager>();

        }
        StartCoroutine("UpdateCoroutine");

        // The default slot sits 10 units above the holder box and is captured each time the object
        // is enabled.
        MissionImagedefaultPos = new Vector3(holdMissionImageBox.rectTransform.anchoredPosition3D.x, holdMissionImageBox.rectTransform.anchoredPosition3D.y + 10, 0);
        GameManager.OnGameFinished += OnPlayerDead;
        GameManager.OnGameRespawn += OnPlayerRespawn;
        GameManager.OnGameStartGame += OnPlayerStart;

        // This overwrites any inspector value with 300; Awake has already filled the table by this
        // point.
        maxLevelCount = scorePerMissionCount.Length;


    }
    private void OnDisable()
    {
        StopCoroutine("UpdateCoroutine");
        GameManager.OnGameFinished -= OnPlayerDead;
        GameManager.OnGameRespawn -= OnPlayerRespawn;
        GameManager.OnGameStartGame -= OnPlayerStart;
    }

    IEnumerator UpdateCoroutine()
    {



        while (true)
        {
            for (int i = 0; i < currentImage.Count; i++)
            {
                if (i > 0)
                {
                    // Each follower moves toward its predecessor's position plus howMuchSetit at a
                    // rate of 5×deltaTime, which forms a trailing chain.
                    currentImage[i].rectTransform.anchoredPosition3D = Vector3.Lerp(currentImage[i].rectTransform.anchoredPosition3D, new Vector3(currentImage[i - 1].rectTransform.anchoredPosition3D.x, currentImage[i - 1].rectTransform.anchoredPosition3D.y, 0) + howMuchSetit, Time.deltaTime * 5);
                    currentImage[i].rectTransform.localScale = Vector3.Lerp(currentImage[i].rectTransform.localScale, Vector3.one * 0.5f, Time.deltaTime * 5);
                    currentImage[i].color = Color.Lerp(currentImage[i].color, changeColor, Time.deltaTime * 5);
                }
                else
                {
                    // 위치 결정
                    currentImage[0].rectTransform.anchoredPosition3D = Vector3.Lerp(currentImage[0].rectTransform.anchoredPosition3D, MissionImagedefaultPos, Time.deltaTime * 5);
                    currentImage[0].rectTransform.localScale = Vector3.Lerp(currentImage[0].rectTransform.localScale, Vector3.one, Time.deltaTime * 5);
                    currentImage[0].color = Color.Lerp(currentImage[i].color, Color.white, Time.deltaTime * 5);
                }
            }
            if (GameManager.gameStarted)
            {
                SetReturnMission();
            }
            yield return null;
        }
    }

    void SetReturnMission()
    {
        if (currentMission.Count > 0)
        {
            returnMission(currentMission[0]);
        }
    }
    void returnMission(int index)
    {
        if (index == 0)
        {
            // Only 0 and 1 occur, because missions come from Random.Range(0, 2).
            PlayerController.needRotation = NeedRotaion.RotLeft;
        }
        else if (index == 1)
        {
            PlayerController.needRotation = NeedRotaion.RotRight;
        }
    }
    public void ReceiveNewMission(int currentPow)
    {
        InitNewMission();
        // The Magician reduction applies only when the base count is above 1. Example: a base of 4
        // with MagicianBonus 1 gives 3 missions.
        int RandomCount = PlayerController.Instance.currentBody.myType == HeroType.Magician && returnCount() > 1 ? returnCount() - PlayerController.Instance.MagicianBonus : returnCount();
        for(int i = 0; i < RandomCount; i++)
        {
            currentMission.Add(Random.Range(0, 2));
        }
        for (int c = 0; c < currentMission.Count; c++)
        {
            // currentImage.Count grows with each pass, so the third image spawns at the default
            // slot plus 2×howMuchSetit.
            Vector3 spawnPos = MissionImagedefaultPos + howMuchSetit * currentImage.Count;
            Image tempImage = GameObject.Instantiate(missionImage[currentMission[c]], Vector2.zero, Quaternion.identity);
            tempImage.gameObject.transform.parent = parent;
            // New images start at half size and tinted; the coroutine later grows only the front
            // image to full size and white.
            tempImage.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            tempImage.color = changeColor;
            tempImage.rectTransform.anchoredPosition3D = spawnPos;
            tempImage.rectTransform.anchorMax = new Vector2(0.5f, 1);
            tempImage.rectTransform.anchorMin = new Vector2(0.5f, 1);
            currentImage.Add(tempImage);
        }
        UIManager.Instance.feverText.gameObject.SetActive(false);
    }
    int returnCount()
    {
        // Example: a CurrentUpPow of 45.4 rounds to 45, which falls in the 42 to 51 band at i=2,
        // so the count is 3. A value of 10 gives 1, and a negative value matches no band, so the
        // count is 0.
        int myupPow = Mathf.RoundToInt(PlayerController.CurrentUpPow);
        int count = 0;
        for (int i = 0; i < maxLevelCount; i++)
        {
            if (i < maxLevelCount - 1)
            {
                if (scorePerMissionCount[i] <= myupPow && myupPow < scorePerMissionCount[i + 1])
                {
                    count = i + 1;
                    break;
                }
            }
            else
            {
                // From the last threshold (299 * 9 + 24 = 2715) on, the count is 300.
                if(myupPow >= scorePerMissionCount[maxLevelCount - 1])
                {
                      count = i + 1;
                     break;
                }
            }
        }

        return count;
    }

    void InitNewMission()
    {
        if(currentImage != null)
        {
            for (int i = 0; i < currentImage.Count; i++)
            {
                // Destroy takes effect at the end of the frame, but the lists are cleared at once,
                // so the coroutine stops touching these images right away.
                Destroy(currentImage[i].gameObject);

            }
        }

        currentImage.Clear();
        currentMission.Clear();

    }
    public void ClearOneMission()
    {

    }

    public void OnPlayerStart()
    {

    }
    public void OnPlayerDead()
    {
        InitNewMission();
    }
    public void OnPlayerRespawn()
    {

    }

    public void UIInit()
    {

    }
}
