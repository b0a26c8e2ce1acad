/*
 * Runs a per-frame coroutine while enabled that follows the player and updates the visuals around
 * them. Each frame it darkens the skybox gradient with the player's height and keeps the
 * rotation-progress ring over the player on the canvas. During play it also zooms the camera out
 * with height. The combo text shows a flip multiplier from AddComboText, and CombineIndex replaces
 * it with a full bonus breakdown. GameManager start, finish and respawn events show or hide this
 * UI.
 */
using EZ_Pooling;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CameraStats : MonoBehaviour
{
    public static CameraStats Instance;
    public Camera cam;
    public Transform playerObj;
    public float MinYIndex = 3f;
    public int defaultFontSize;

    [Header("RotProcess")]
    public Image rotProcessImg;
    public Image rotImgBG;
    public Text ComboText;

    public Canvas canvas;
    public Camera mainCam;

    public float defaultCamIndex;
    float targetPosY;
    public float orthographicSizeIndex;

    Color clearColor = new Color(255, 255, 255, 0);
    Vector3 textDefaultPos = new Vector3(15, 0, 0);
    Vector2 yesyes;

    [Header("Lerp Index")]
    public float lerpIndex;

    [Header("SKY BOX")]
    public Material SkyBoxMaterial;

    public Color TopDefaultColor, BottomDefaultColor;

    public int HowUpGradientChange;

    public float FollowIndex;

    bool isScaling, textFadeOut;

    int bonusindex, bonusMultiple;
    private void Awake()
    {
        Instance = GetComponent<CameraStats>();
    }

    void OnEnable()
    {
        // Started by name so that StopCoroutine with the same string in OnDisable can stop it.
        StartCoroutine("StartCoroutine");
        GameManager.OnGameFinished += OnPlayerDead;
        GameManager.OnGameRespawn += OnPlayerRespawn;
        GameManager.OnGameStartGame += OnPlayerStart;
    }

    void OnDisable()
    {
        StopCoroutine("StartCoroutine");
        GameManager.OnGameFinished -= OnPlayerDead;
        GameManager.OnGameRespawn -= OnPlayerRespawn;
        GameManager.OnGameStartGame -= OnPlayerStart;
    }

    IEnumerator StartCoroutine()
    {
        while (true)
        {
            // Distance from the origin, not height: a player at (3, 4) gives 5, and the camera y
            // becomes 2.5.
            targetPosY = Vector2.Distance(Vector2.zero, playerObj.transform.position);

            SkyBoxMaterial.SetColor("_TopColor", new Color(TopDefaultColor.r, TopDefaultColor.g, TopDefaultColor.b, 255));

            SkyBoxMaterial.SetColor("_BottomColor", new Color(BottomDefaultColor.r, BottomDefaultColor.g, BottomDefaultColor.b, 255));

            SkyBoxMaterial.SetColor("_TopColor", returnColorTOP());
            SkyBoxMaterial.SetColor("_BottomColor", returnColorBottom());

            RectTransform CanvasRect = canvas.GetComponent<RectTransform>();

            Vector3 playerPos = mainCam.WorldToViewportPoint(playerObj.transform.position);

            // Converts the viewport point (0 to 1) into anchored canvas coordinates around the
            // centre. With 0.46 instead of 0.5 the ring sits slightly higher: viewport (0.5, 0.5)
            // on an 800x1200 canvas gives (0, 48).
            Vector2 WorldObject_ScreenPosition = new Vector2((playerPos.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f),
                        (playerPos.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.46f));

            rotImgBG.rectTransform.anchoredPosition3D = Vector2.Lerp(rotImgBG.rectTransform.anchoredPosition, WorldObject_ScreenPosition, Time.deltaTime * FollowIndex);

            SetProcess(PlayerController.missionIndex);

            if (GameManager.gameStarted)
            {
                // Orthographic size grows with height, for example (10 + 5) / 3 = 5; the camera
                // stays fixed until the player passes MinYIndex.
                cam.orthographicSize = (defaultCamIndex + playerObj.transform.position.y) / orthographicSizeIndex;
                if (playerObj.transform.position.y > MinYIndex)      //처음에는 고정하고 가다가 쯤 카메라 움직여주기 
                {
                    cam.transform.position = new Vector3(0, targetPosY / 2, -10);
                }
            }
            else
            {
                // Before the game starts, the camera eases back toward (0, 3, -10).
                cam.transform.position = Vector3.Lerp(new Vector3(cam.transform.position.x, cam.transform.position.y, -10), new Vector3(0, 3, -10), Time.deltaTime * 5);
            }
            yield return null;
        }
    }

    Color returnColorTOP()
    {
        // Fades each channel linearly from the default at height 0 to black at
        // HowUpGradientChange, which must be nonzero. With a limit of 100, a red value of 0.8 and
        // a height of 25, red becomes 0.8 - 0.008 * 25 = 0.6. Heights below zero make a channel
        // brighter than its default.
        int Clampint = playerObj.transform.position.y > HowUpGradientChange ? HowUpGradientChange : Mathf.RoundToInt(playerObj.transform.position.y);
        float red = TopDefaultColor.r - ((TopDefaultColor.r / HowUpGradientChange) * Clampint);
        float green = TopDefaultColor.g - ((TopDefaultColor.g / HowUpGradientChange) * Clampint);
        float blue = TopDefaultColor.b - ((TopDefaultColor.b / HowUpGradientChange) * Clampint);
        return new Color(red, green, blue, 255);
    }

    Color returnColorBottom()
    {
        int Clampint = playerObj.transform.position.y > HowUpGradientChange ? HowUpGradientChange : Mathf.RoundToInt(playerObj.transform.position.y);
        float red = BottomDefaultColor.r - ((BottomDefaultColor.r / HowUpGradientChange) * Clampint);
        float green = BottomDefaultColor.g - ((BottomDefaultColor.g / HowUpGradientChange) * Clampint);
        float blue = BottomDefaultColor.b - ((BottomDefaultColor.b / HowUpGradientChange) * Clampint);
        return new Color(red, green, blue, 255);
    }

    public void CombineIndex(int HitGroundBonus, bool isSexy)
    {
        int groundIndex = 1;

        // A ground count of 0 or less gives 1, 1 gives 2, 2 gives 4, and anything above 2 gives
        // 16.
        if (HitGroundBonus == 1)
            groundIndex = 2;
        else if (HitGroundBonus == 2)
            groundIndex = 4;
        else if (HitGroundBonus > 2)
            groundIndex = 16;

        bonusMultiple = groundIndex;

        // 콤보 X 그라운드몇번인비
        ComboText.text += "\n\tX " + groundIndex;
        StartCoroutine(CompleteTextSizeForm(ComboText, isSexy));
    }

    public void SetProcess(int count)
    {
        // The ring fills in steps of 1 / countIndex: with countIndex 4 and count 3 it is half
        // full; countIndex must not be 0.
        float fillPerStep = 1f / PlayerController.Instance.countIndex;

        rotProcessImg.fillAmount = fillPerStep * (count - 1);
    }

    public void AddComboText(int index,string comboname)
    {
        // The multiplier is 2 to the power of index, so index 3 shows x 8; the same value is kept
        // in bonusindex for the final breakdown.
        ComboText.text = string.Format("\n<size=26>{0} <size=18>x </size><size=32>{1}</size></size>", comboname, Mathf.RoundToInt(Mathf.Pow(2,index)));
        ComboText.fontSize = defaultFontSize + index;
        bonusindex = Mathf.RoundToInt(Mathf.Pow(2,index));
        StartCoroutine("TextSizeForm", ComboText);
    }

    IEnumerator TextSizeForm(Text text)
    {
        isScaling = true;
        float t = 0;
        while (t < 1)
        {
            // Scales the text from 1.5 down to 1 over about 0.2 seconds.
            t += Time.deltaTime * 5;
            text.gameObject.transform.localScale = Vector2.Lerp(new Vector2(1.5f, 1.5f), Vector2.one, t);
            yield return null;
        }
        isScaling = false;
    }

    IEnumerator CompleteTextSizeForm(Text text, bool isSexy)
    {
        textFadeOut = true;
        // Only runs the breakdown when AddComboText has set a flip bonus since the last reset;
        // otherwise the text is cleared at once.
        if (bonusindex > 0)
        {
            float t = 0;
            int sexyBonus = isSexy ? 100 : 1;
            // The total is computed as long, so products such as 2^25 * 16 * 100 do not overflow
            // int.
            ComboText.text = string.Format("<size=26>Flip Bonus <size=18>x </size><size=32>{0}</size></size>\n<size=26>Land Bonus <size=18>x </size><size=32>{1}</size></size>\n<size=26>1Way Bonus <size=18>x </size><size=32>{2}</size></size>\n<size=50>TOTAL <size=36>x </size><size=80>{3}</size></size>",
                bonusindex, bonusMultiple, sexyBonus, (long)bonusindex * bonusMultiple * sexyBonus);
            while (t < 1)
            {
                t += Time.deltaTime * 5;
                text.gameObject.transform.localScale = Vector2.Lerp(new Vector2(1.5f, 1.5f), Vector2.one, t);
                yield return null;
            }
            yield return new WaitForSeconds(1.2f);
        }
       
        textFadeOut = false;
        // Clearing the bonus means the next CombineIndex without a new flip combo shows nothing.
        bonusindex = 0;
        ComboText.text = string.Empty;
    }

    public void InitProgress()
    {
        rotProcessImg.fillAmount = 0;
        ComboText.fontSize = defaultFontSize;
    }

    public void OnPlayerStart()
    {
        ComboText.text = string.Empty;
        rotProcessImg.gameObject.SetActive(true);
        rotImgBG.gameObject.SetActive(true);
    }

    public void OnPlayerDead()
    {
        ComboText.text = string.Empty;
        rotProcessImg.gameObject.SetActive(false);
        rotImgBG.gameObject.SetActive(false);
    }

    public void OnPlayerRespawn()
    {
        ComboText.text = string.Empty;
        rotProcessImg.gameObject.SetActive(true);
        rotImgBG.gameObject.SetActive(true);
        rotProcessImg.fillAmount = 0;
    }
}
