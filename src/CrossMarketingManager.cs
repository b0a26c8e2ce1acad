/*
 * Fetches a cross-promotion banner when the object wakes. It posts game_id to GetDataURL and reads
 * game_img and game_android_url from the JSON reply. The image is then downloaded into img. Start
 * decides only once per app run, through the static checkLogin, whether to show the banner when
 * the network is reachable.
 */
using UnityEngine;
using Boomlagoon.JSON;
using System.Collections;
using UnityEngine.UI;

public class CrossMarketingManager : MonoBehaviour
{
    public string GetDataURL = "http://203.0.113.10/get_url";
    private const string key = "game_id";
    private const int value = 14;
    public RawImage img;
    public GameObject crossCanvas;
    public Animator crossAnimator;
    string MarketURL;
    JSONObject json = new JSONObject();

    int width = 800;
    int height = 1200;
    public static bool checkLogin = false;
    void Awake()
    {
        StartCoroutine(post());
    }

    void Start()
    {
        if (!checkLogin)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                GetIn();
            }
            // Set even when offline, so a later scene load never retries the banner in this run.
            checkLogin = true;
        }
    }

    public void GoMarket()
    {
        // MarketURL is only set after a successful post, so it is empty until the reply arrives.
        Application.OpenURL(MarketURL);
        UIOut();
    }

    public void UIOut()
    {
        crossAnimator.Play("CrossMarketing_Out");
    }
    public void GetIn()
    {
        if (GameManager.BigShownIndex == BigShownPhase.Happening)
        {
            // Only when BigShownIndex is Happening: a count of 2 or more shows the banner and
            // resets the count to 3. A lower count hides it and decrements, for example 1 becomes
            // 0.
            bool checkCon = GameManager.CurrentCrossMarketingCount >= 2 ? true : false;
            this.crossCanvas.gameObject.SetActive(checkCon);
            if (!checkCon)
            {
                GameManager.CurrentCrossMarketingCount--;
                Debug.Log("GameManager.CurrentCrossMarketingCount--;\t\t" + GameManager.CurrentCrossMarketingCount);
            }
            else
            {
                GameManager.CurrentCrossMarketingCount = 3;
                Debug.Log("GameManager.CurrentCrossMarketingCount Reset\t\t" + GameManager.CurrentCrossMarketingCount);
            }
        }
    }

    IEnumerator post()
    {
        WWWForm form = new WWWForm();
        form.AddField(key, value);

        WWW www = new WWW(GetDataURL, form);
        yield return www;

        if (www.error == null) // 성공
        {
            JSONObject json = JSONObject.Parse(www.text);
            StartCoroutine(GetTexture(json.GetString("game_img")));
            MarketURL = json.GetString("game_android_url");
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
        // Disposed on both paths once the reply has been read.
        www.Dispose();
    }

    IEnumerator GetTexture(string link)
    {
        WWW www = new WWW(link);
        yield return www;

        if (www.error == null)
        {
            img.texture = www.texture;
        }
        else
        {
            yield return null;
        }
        www.Dispose();
    }
}
