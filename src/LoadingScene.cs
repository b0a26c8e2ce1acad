/*
 * Turns vsync off and targets 60 fps, starts loading "Game" asynchronously, loads saved data, and
 * lowers GameManager.BigShownIndex by one without going below zero, then waits for the load to
 * finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{

    IEnumerator Start()
    {
                 QualitySettings.vSyncCount = 0;  
                 Application.targetFrameRate = 60;
                  AsyncOperation async = SceneManager.LoadSceneAsync("Game");

                GameManager.LoadData();
        #region FIRST LOAD
                // Example: 3 becomes 2; 0 or any negative value becomes 0.
                if(GameManager.BigShownIndex > 0)
                {
                                    GameManager.BigShownIndex--;
                }else
                {
                                   GameManager.BigShownIndex = 0;
                }

        #endregion



                while (!async.isDone)
                {
                                   yield return null;
                }
    }
}
