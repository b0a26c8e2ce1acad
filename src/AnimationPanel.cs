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

    public void PlayAnimation(bool tru)
    {
        // The Animator is fetched lazily, so this can be called before Start.
        if(ani == null)
        {
            ani = GetComponent<Animator>();
        }

        IsIn = tru;

        string type = tru ? In : Out;

        // The state name is played on the default layer from its start; an empty In or Out names
        // no state.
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
        AsyncOperation acync = SceneManager.LoadSceneAsync(sceneName);
        // The loading panel is shown through UIManager, not the loadingPanel field.
        UIManager.Instance.loadingPanel.gameObject.SetActive(true);
        while(!acync.isDone){
            yield return null;
        }
    }
}
