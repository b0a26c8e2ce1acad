/*
 * Plays the game's sound effects and keeps the background music in step with GameManager's
 * settings. Awake keeps one persistent instance and takes the AudioSource on this object for
 * effects and the one on bgmParent for music. A per-frame coroutine starts or stops the music
 * whenever GameManager.BGMOn changes. Each SFX_ method plays one clip through PlayOneShot only
 * when GameManager.SFXOn is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake, after which later instances destroy their own GameObject.
    /// </summary>
    static bool created = false;
    //get set
    public static SoundManager Instance { get; set; } // singleton

    //compontent
    AudioSource SFXSource;
    AudioSource BGMSource;
    
    //Transform
    public Transform bgmParent;
    
    [Header("UI")]
    public AudioClip buttonClip;

    public AudioClip DeadPanelOnClip;

    public AudioClip ChrSlideClip;

    public AudioClip CoinPurchaseCallbackClip;

    [Header("InGame")]
    public AudioClip startJumpingClip;

    public AudioClip boosterClip;

    public AudioClip getbonusCoinClip;
    
    public AudioClip missionclearClip;

    public AudioClip playerdeadClip;

    public AudioClip respawnClip;

    [Header("Gacha")]
    public AudioClip ValveClip;

    public AudioClip PanPareClip;

    //__**__**__awake__start__update
    private void Awake()
    {
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            Destroy(this.gameObject);
        }
        // The component lookups below run on every instance, even one being destroyed, so
        // bgmParent must be assigned in the Inspector or Awake throws.
        if (Instance == null) Instance = GetComponent<SoundManager>();

        //compoent
        SFXSource = GetComponent<AudioSource>();
        //Components 추출
        //2 audio sources are needed for sound overlapping
        BGMSource = bgmParent.GetComponent<AudioSource>();
    }

    private void OnEnable()
    {
        // Started by name so that the string form of StopCoroutine in OnDisable can stop it.
        StartCoroutine("UpdateCoroutine");
    }

    private void OnDisable()
    {
        StopCoroutine("UpdateCoroutine");
    }

    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            // The flag is polled every frame, so a toggle takes effect on the next frame. Play
            // after a Stop restarts the clip from the beginning.
            if (GameManager.BGMOn)
            {
                if (!BGMSource.isPlaying)
                {
                    BGMSource.Play();
                }
            }

            else
            {
                if (BGMSource.isPlaying)
                {
                    BGMSource.Stop();
                }
            }

            yield return null;
        }
    }

    //__**__**__awake__start__update







    public void SFX_UI_Button()
    {
        if (GameManager.SFXOn)
        {

            // PlayOneShot lets repeated taps overlap instead of cutting each other off. With SFXOn
            // false the method does nothing.
            SFXSource.PlayOneShot(buttonClip, 1.0f);

        }
        else
        {
            return;
        }
    }

    public void SFX_UI_DeadPanel()
    {
        if (GameManager.SFXOn)
        {

            SFXSource.PlayOneShot(DeadPanelOnClip, 1.0f);

        }
        else
        {
            return;
        }
    }

    public void SFX_UI_ChrSlide()
    {
        if (GameManager.SFXOn)
        {

            SFXSource.PlayOneShot(ChrSlideClip, 1.0f);

        }
        else
        {
            return;
        }
    }



    public void SFX_UI_CoinCallback()
    {
        if (GameManager.SFXOn)
        {

            SFXSource.PlayOneShot(CoinPurchaseCallbackClip, 1.0f);

        }
        else
        {
            return;
        }
    }
    
    //InGame








    //start jump
    public void SFX_INGAME_StartJumping()
    {
        if (GameManager.SFXOn)
        {

            // The jump, booster and bonus clips play at half volume, and all the others at full
            // volume.
            SFXSource.PlayOneShot(startJumpingClip,0.5f);
            
        }
        else
        {
            return;
        }
    }

    //booster on
    public void SFX_INGAME_Booster()
    {
        if (GameManager.SFXOn)
        {

            SFXSource.PlayOneShot(boosterClip, 0.5f);

        }
        else
        {
            return;
        }
    }

    //bonus coin
    public void SFX_INGAME_GetBonus()
    {
        if (GameManager.SFXOn)
        {

            SFXSource.PlayOneShot(getbonusCoinClip, 0.5f);

        }
        else
        {
            return;
        }
    }

    //mission clear
    public void SFX_INGAME_MissionClear()
    {
        if (GameManager.SFXOn)
        {

            SFXSource.PlayOneShot(missionclearClip, 1.0f);

        }
        else
        {
            return;
        }
    }

    //player dead
    public void SFX_INGAME_PlayerDead()
    {
        if (GameManager.SFXOn)
        {

            SFXSource.PlayOneShot(playerdeadClip, 1.0f);

        }
        else
        {
            return;
        }
    }

    //respawn
    public void SFX_INGAME_Respawn()
    {
        if (GameManager.SFXOn)
        {

            SFXSource.PlayOneShot(respawnClip, 1.0f);

        }
        else
        {
            return;
        }
    }

    //Gacha


    public void SFX_GACHA_Valve()
    {
        if (GameManager.SFXOn)
        {

            SFXSource.PlayOneShot(ValveClip, 1.0f);

        }
        else
        {
            return;
        }
    }
    public void SFX_GACHA_Panpare()
    {
        if (GameManager.SFXOn)
        {

            SFXSource.PlayOneShot(PanPareClip, 1.0f);

        }
        else
        {
            return;
        }
    }






}
