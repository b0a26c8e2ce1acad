/*
 * Plays one of two named Animator states on this panel, can hide the panel, and loads the "Game"
 * scene asynchronously while the UIManager's loading panel is shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class AnimationPanel : MonoBehaviour
{
    private Animator ani; //트랜지션 애니
    public string In;
    public string Out;
    public bool IsIn = false;
    public GameObject loadingPanel;

    public void PlayAnimation(bool isIn)
    {
        // The Animator is looked up on the first call and reused afterwards.
        if(ani == null)
        {
            ani = GetComponent<Animator>();
        }

        IsIn = isIn;

        string type = isIn ? In : Out;

        ani.Play(type);
    }

    public void SetActiveFalse()
    {
        this.gameObject.SetActive(false);
    }

    public void EndingToMain()
    {
        StartCoroutine(loadGameScene("Game"));
    }
    

    IEnumerator loadGameScene(string sceneName)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
        UIManager.Instance.loadingPanel.gameObject.SetActive(true);
        // The coroutine waits one frame at a time until the scene finishes loading.
        while(!async.isDone){
            yield return null;
        }
    }
}
