/*
 * Drives the player through a flip-and-land jumping round. A countdown launches the body upward. A
 * loop that runs after each physics step then turns screen-half touches into torque, clears
 * mission check boxes hit by a ray along the body, and judges each landing. A per-frame coroutine
 * updates the score, calls CheckSuccess once enough boxes are cleared, and shows the flip text.
 * GameManager events call OnPlayerStart, OnPlayerDead and OnPlayerRespawn, which reset state
 * through Init or RespawnInit and spawn the selected body.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// testMode unlocks every character in Awake and passes true to the start tutorial; normal unlocks
/// only the first character.
/// </summary>
public enum IsThisTestMode
{
    normal,
    testMode
}

/// <summary>
/// Direction a flip must be made in: needRotation holds the required one and lastPressedRot the
/// last screen half touched, with Wating meaning none.
/// </summary>
public enum NeedRotaion
{
    RotLeft,
    RotRight,
    Wating
}

public class PlayerController : MonoBehaviour
{
    public IsThisTestMode TestModeOn;
    /// <summary>
    /// Set in Awake; the hero select panel reaches the player through it to call Init.
    /// </summary>
    public static PlayerController Instance;

    [Header("About Player")]
    public AnimationCurve PlayerRotationCurve;
    public AnimationCurve RollBackCurve;
    public Rigidbody2D myRig;
    /// <summary>
    /// Input passed to PlayerRotationCurve; the curve's output at this value is the torque added
    /// each physics step while touching.
    /// </summary>
    public float rotPow;
    public float StartUpPow;
    /// <summary>
    /// Launch speed for every jump, shared statically: Init resets it to StartUpPow, each
    /// successful landing raises it, and RespawnInit keeps it.
    /// </summary>
    public static float CurrentUpPow;
    /// <summary>
    /// Band for angular velocity: torque is added only strictly inside it, and a touch outside it
    /// snaps the spin to the bound on its side.
    /// </summary>
    public float MinRot, MaxRot;
    /// <summary>
    /// Multiplier on the torque when the touch pushes against the current spin, so reversing is
    /// faster than speeding up.
    /// </summary>
    public float FlipRotPow;
    /// <summary>
    /// Scales the time fed to RollBackCurve, which gives the per-step lerp factor that decays spin
    /// toward zero after release.
    /// </summary>
    public float releaseHandPow;
    bool isOver0;
	
    [Header("Skin Body")]
    public BodyStats currentBody;

    [Header("RayCast")]
    Ray2D ray;
    RaycastHit2D hit;

    [Header("CheckGround\t**********")]
    public Transform Grounder;
    public LayerMask GroundLayer;
    public float radius;
    bool isGrounded;

    [Header("Rotation \t**********")]
    public int RotSuccessIndex;
    int RealRotSuccessIndex;

    [Header("Player Mission Stats *****************************")]
    bool IsAlive;
    public static NeedRotaion needRotation;
    /// <summary>
    /// Side last touched; on release, boxes still under the ray count only if this matches
    /// needRotation.
    /// </summary>
    NeedRotaion lastPressedRot;
    public LayerMask checkBoxLayer;
    /// <summary>
    /// Mission check boxes, moved every physics step to the player position plus the
    /// checkBoxPositions entry with the same index, so that array needs at least as many entries.
    /// </summary>
    public Transform[] checkBoxes;
    public Vector2[] checkBoxPositions;
    /// <summary>
    /// Boxes cleared in the current flip; a wrong-way touch lowers it by one but not below zero,
    /// and landing or a mission clear resets it to 0.
    /// </summary>
    public static int missionIndex;
    bool NeedFlip;
    /// <summary>
    /// False after Init or respawn so that ground contact at the start position is not judged as a
    /// landing; the StartGame loop sets it true after its first step.
    /// </summary>
    public bool getFirstJump = false;
    [HideInInspector]
    public int successAddPow = 3;
    [HideInInspector]
    public bool ClearingMission;
    [HideInInspector]
    public int bonusIndex;
    /// <summary>
    /// Number of cleared boxes that counts as one completed flip for CheckSuccess.
    /// </summary>
    public int countIndex;

    [Header("ETC Setting *****************************")]
    public ParticleSystem boosterParticle;
    public ParticleSystem[] MultipleBoosterParticles;
    [HideInInspector]
    public int bonusAddPow;
    [HideInInspector]
    public int randingBonus;
    public static bool isTouching;
    bool StartGameIsOn;

    [Header("Body Settings *****************************")]
    public BodyStats[] bodyArray;

    [Header("Legendary Hero Value")]
    public float KingkongBonus = 1.3f;
    public int RichBonus = 3;
    public int SauSageBonus = 20;
    public int MagicianBonus = 1;
    float UpBonusValue;

    [Header("SexyFlip")]
    public Text SexyFlipText;
    public ParticleSystem sexyBooster;
    /// <summary>
    /// Progress toward the flip bonus during ClearingMission: correct-way touches raise it and a
    /// wrong-way touch resets it. At 1 or more the flip text shows and a landing adds 3 power.
    /// </summary>
    float sexyFlipIndex;
    public float sexyBoosterAddPow;
    bool sexyFlipOn;

    void Awake()
    {
        Instance = GetComponent<PlayerController>();

        if(TestModeOn == IsThisTestMode.testMode)
        {
            for(int i = 0; i< GameManager.CharacterArray.Length; i++)
            {
                GameManager.CharacterArray[i] = true;
            }
        }
        else
        {
            GameManager.CharacterArray[0] = true;
        }
    }

    void OnEnable()
    {
        GameManager.OnGameFinished += OnPlayerDead;
        GameManager.OnGameRespawn += OnPlayerRespawn;
        GameManager.OnGameStartGame += OnPlayerStart;
        // Cleared so that the next start event can begin a countdown.
        StartGameIsOn = false;
        // Started by name so that OnDisable can stop it with StopCoroutine and the same string.
        StartCoroutine("UpdateCoroutine");
    }

    void OnDisable()
    {
        GameManager.OnGameFinished -= OnPlayerDead;
        GameManager.OnGameRespawn -= OnPlayerRespawn;
        GameManager.OnGameStartGame -= OnPlayerStart;
        StopCoroutine("UpdateCoroutine");
    }

    /// <summary>
    /// Runs the countdown and launch, then the control loop, which repeats after every physics step
    /// until stopped. StartGameIsOn blocks a second countdown from OnPlayerStart or OnPlayerRespawn
    /// while this one is running.
    /// </summary>
    IEnumerator StartGame()
    {
        StartGameIsOn = true;
        UIManager.Instance.CountText.text = "<size=80>READY</size>";

        // A first mission is requested only if none is queued, sized by the launch power rounded
        // to an integer, e.g. 12.6 gives 13.
        if (MissionManager.currentMission.Count == 0)
        {
            MissionManager.Instance.ReceiveNewMission(Mathf.RoundToInt(CurrentUpPow));
        }

        SoundManager.Instance.SFX_INGAME_StartJumping();
        yield return new WaitForSeconds(1);

        if(TestModeOn == IsThisTestMode.testMode) 
        {
            UIManager.Instance.FirstVisitTutorial(true);
        }
        else if (GameManager.FirstVisit)
        {
             UIManager.Instance.FirstVisitTutorial(false);
        }

        UIManager.Instance.CountText.text = "<size=80>GO</size>";
        yield return new WaitForSeconds(1f);
        UIManager.Instance.CountText.text = string.Empty;
        // KingKong launches at CurrentUpPow × KingkongBonus and every other body at CurrentUpPow.
        myRig.velocity = currentBody.myType == HeroType.KingKong ? Vector2.up * (CurrentUpPow * KingkongBonus) : Vector2.up * CurrentUpPow;
        GameManager.gameStarted = true;
        CameraStats.Instance.InitProgress();

        // The body acts only while GameManager.gameStarted is set, but getFirstJump is set true on
        // every pass regardless.
        while(true)
        {
            if (GameManager.gameStarted)
            {
                for(int i = 0; i< checkBoxes.Length; i++)
                {
                    checkBoxes[i].transform.position = new Vector2(transform.position.x + checkBoxPositions[i].x, transform.position.y + checkBoxPositions[i].y);
                }
            
                // Ray of length 2 from the player along the body's up direction; a check box it
                // hits is the one a correct-way touch clears.
                ray = new Ray2D(transform.position, currentBody.transform.up);
                hit = Physics2D.Raycast(ray.origin, ray.direction, 2, checkBoxLayer);

                // The ground probe sits at x 0, half a unit below the player, so the check depends
                // only on the player's height.
                Grounder.transform.position = new Vector2(0, transform.position.y - 0.5f);
                isGrounded = Physics2D.OverlapCircle(Grounder.transform.position, radius, GroundLayer);

                // getFirstJump keeps the launch step, when the player still sits on the ground,
                // from being judged as a landing.
                if (isGrounded && IsAlive && getFirstJump)
                {
                    CheckRotationAndJump();
                }
              
                if (Input.GetMouseButton(0))
                {
                    isTouching = true;
                    // Inside the band, the left half of the screen adds positive
                    // (counterclockwise) torque and the right half adds negative torque.
                    if (myRig.angularVelocity > MinRot && myRig.angularVelocity < MaxRot)
                    {
                        if (Input.mousePosition.x < Screen.width / 2)
                        {

                            lastPressedRot = NeedRotaion.RotLeft;
                            SexyFlipText.text = "LEFT\nFlip";
                            // NeedFlip is true when the body already spins clockwise against a
                            // left touch, so the FlipRotPow factor applies.
                            NeedFlip = myRig.angularVelocity < 0 ? true : false;

                            if (!NeedFlip)
                            {
                                myRig.AddTorque(PlayerRotationCurve.Evaluate(rotPow), ForceMode2D.Force);
                            }
                            else
                            {
                                myRig.AddTorque(PlayerRotationCurve.Evaluate(rotPow) * FlipRotPow, ForceMode2D.Force);
                            }

                            // Touching the required way clears the box under the ray and counts
                            // it; touching the wrong way restores every box and takes one count
                            // back.
                            if (needRotation == NeedRotaion.RotLeft)
                            {
                                if (hit.collider != null)
                                {
                                    hit.collider.gameObject.SetActive(false);
                                    missionIndex++;
                                }

                                if(ClearingMission)
                                {
                                    // Below 1 it grows by deltaTime × sexyBoosterAddPow, e.g. 0.02
                                    // × 5 = 0.1 per step; once at 1 it jumps by 1 per step.
                                    sexyFlipIndex += sexyFlipIndex < 1 ? Time.deltaTime * sexyBoosterAddPow : 1;
                                }
                            }
                            else
                            {
                                TurnOnOffColliders(true);
                                missionIndex = missionIndex > 0 ? missionIndex - 1 : 0 ;

                                if(ClearingMission)
                                {
                                    sexyFlipIndex = 0;
                                }
                                
                            }
                        }

                        else
                        {
                            // Mirror of the left branch, with negative torque and with
                            // counterclockwise spin as the case that takes FlipRotPow.
                            lastPressedRot = NeedRotaion.RotRight;
                            SexyFlipText.text = "RIGHT\nFlip";
                            NeedFlip = myRig.angularVelocity > 0 ? true : false;

                            if (!NeedFlip)
                            {
                                myRig.AddTorque(-PlayerRotationCurve.Evaluate(rotPow), ForceMode2D.Force);
                            }
                            else
                            {
                                myRig.AddTorque(-PlayerRotationCurve.Evaluate(rotPow) * FlipRotPow, ForceMode2D.Force);
                            }

                            if (needRotation == NeedRotaion.RotRight)
                            {
                                if (hit.collider != null)
                                {
                                    hit.collider.gameObject.SetActive(false);
                                    missionIndex++;
                                }
                                
                                if(ClearingMission)
                                {
                                    sexyFlipIndex += sexyFlipIndex < 1 ? Time.deltaTime * sexyBoosterAddPow : 1;
                                }
                            }
                            else
                            {
                                TurnOnOffColliders(true);
                                missionIndex = missionIndex > 0 ? missionIndex - 1 : 0;

                                if (ClearingMission)
                                {
                                    sexyFlipIndex = 0;
                                }
                            }
                        }
                    }

                    else
                    {
                        // isOver0 is true for positive spin, so positive spin is clamped to
                        // MaxRot and the rest to MinRot.
                        if (isOver0)
                        {
                            myRig.angularVelocity = MaxRot;
                        }

                        else
                        {
                            myRig.angularVelocity = MinRot;
                        }
                    }
                }

                else
                {
                    isTouching = false;
                    // After release, spin decays toward zero; e.g. a curve value of 0.1 removes a
                    // tenth of the remaining spin each step.
                    myRig.angularVelocity = Mathf.Lerp(myRig.angularVelocity, 0, RollBackCurve.Evaluate(Time.deltaTime * releaseHandPow));

                    // Boxes still count on release as long as the last touch matched the required
                    // direction.
                    if (needRotation == lastPressedRot && hit.collider != null)
                    {
                        hit.collider.gameObject.SetActive(false);
                        missionIndex++;
                    }
                }
            }
            getFirstJump = true;
            // WaitForFixedUpdate ties each pass to a physics step, so torque is added once per
            // step rather than once per frame.
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Per-frame loop started in OnEnable. It sets the score, triggers CheckSuccess when the count
    /// reaches countIndex, tracks the spin sign for clamping, and shows the flip text while alive.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (GameManager.gameStarted)
            {
                // Score is height times UpBonus of that height, e.g. y 100 gives 100 × 2 = 200.
                GameManager.ScorePoint = transform.position.y * UpBonus(transform.position.y);

                if (missionIndex == countIndex)
                {
                    CheckSuccess();
                }

                // Updated per frame here, not in the physics loop; a spin of exactly 0 counts as
                // not positive and so clamps to MinRot.
                isOver0 = myRig.angularVelocity > 0 ? true : false;

                if (IsAlive)
                {
                    sexyFlipOn = sexyFlipIndex >= 1 ? true : false;
                    SexyFlipText.gameObject.SetActive(sexyFlipOn);
                }

                else
                {
                    SexyFlipText.gameObject.SetActive(false);
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Judges a landing from the body's z angle, then relaunches if the player survives. The angle
    /// is folded into a tilt from upright: 180 to 359 map to 359 minus the angle, and 0 or 360
    /// become 1. With RealRotSuccessIndex 30, a landing at 350 folds to 9 and passes, while 200
    /// folds to 159 and fails.
    /// </summary>
    void CheckRotationAndJump()
    {
        int tempRotVal = Mathf.Abs(Mathf.RoundToInt(transform.rotation.eulerAngles.z));

        if(tempRotVal >= 359 - RealRotSuccessIndex && tempRotVal <= RealRotSuccessIndex)
        {
            tempRotVal = 359 - tempRotVal;
        }
        if(tempRotVal >= 180 && tempRotVal <= 359)
        {
            tempRotVal = 359 - tempRotVal;
        }
        if(tempRotVal == 360 || tempRotVal == 0)
        {
            tempRotVal = 1;
        }

        // A landing succeeds only after all missions are cleared and within the allowed tilt;
        // every other case stamps a failure, marks the player dead, kills the body and ends the
        // game.
        if (ClearingMission)
        {
            if (tempRotVal <= RealRotSuccessIndex && tempRotVal > 0)
            {
                SuccessMission(tempRotVal);
            }

            else
            {
                UIManager.Instance.CheckStamp(RealRotSuccessIndex, tempRotVal, false, false);
                IsAlive = false;
                ClearingMission = false;
                currentBody.SetOnDead();
                GameManager.GameOver();
                StartGameIsOn = false;
                SoundManager.Instance.SFX_INGAME_PlayerDead();
            }
        }

        else
        {
            UIManager.Instance.CheckStamp(RealRotSuccessIndex, tempRotVal, false, false);
            IsAlive = false;
            SexyFlipText.gameObject.SetActive(false);
            ClearingMission = false;
            currentBody.SetOnDead();
            GameManager.GameOver();
            StartGameIsOn = false;
            SoundManager.Instance.SFX_INGAME_PlayerDead();
        }

        // These resets run for success and death alike; only a living player is relaunched, using
        // the power SuccessMission has just raised.
        SexyFlipText.gameObject.SetActive(false);
        UIManager.Instance.feverText.gameObject.SetActive(false);
        CameraStats.Instance.InitProgress();
        TurnOnOffColliders(true);
        missionIndex = 0;
        if (IsAlive)
        {
            myRig.velocity = currentBody.myType == HeroType.KingKong ? Vector2.up * (CurrentUpPow * KingkongBonus) : Vector2.up * CurrentUpPow;
        }
        sexyFlipIndex = 0;
      
    }

    /// <summary>
    /// Called when missionIndex reaches countIndex. The first queued mission and its image are
    /// removed; once none are left, each further flip adds a flip bonus instead. When both queues
    /// are empty, the round enters ClearingMission and shows the fever text.
    /// </summary>
    public void CheckSuccess()
    {
        if (MissionManager.currentImage.Count > 0 && MissionManager.currentMission.Count > 0)
        {
            // The image object is destroyed before its list entry is removed, and the mission is
            // dropped at the same index, so the two lists stay paired.
            Destroy(MissionManager.currentImage[0].gameObject);
            MissionManager.currentImage.Remove(MissionManager.currentImage[0]);
            MissionManager.currentMission.Remove(MissionManager.currentMission[0]);
        }
        else
        {
            bonusIndex++;
            CameraStats.Instance.AddComboText(bonusIndex, " Flip Bonus");
            ParticleManager.Instance.SpawnBonusParticle(transform.position, bonusIndex);
            SoundManager.Instance.SFX_INGAME_GetBonus();
        }

        if (MissionManager.currentImage.Count == 0 && MissionManager.currentMission.Count == 0)
        {
            ClearingMission = true;
            UIManager.Instance.feverText.gameObject.SetActive(true);
        }

        SoundManager.Instance.SFX_INGAME_MissionClear();
        missionIndex = 0;
        TurnOnOffColliders(true);
        CameraStats.Instance.InitProgress();
    }

    /// <summary>
    /// Handles an upright landing after the missions are cleared: the boosters fire, a new mission
    /// is queued if needed, and the launch power grows. E.g. successAddPow 3, two flip bonuses and
    /// the flip text shown give 3 + 2 + 0 + 3 = 8 more power.
    /// </summary>
    void SuccessMission(int RotIndex)
    {
        StartCoroutine(SetBoosterOn());
        if (sexyFlipOn)
        {
            StartCoroutine(SexyBoosterOn());
        }
        
        if (MissionManager.currentMission.Count == 0)
        {
            MissionManager.Instance.ReceiveNewMission(Mathf.RoundToInt(CurrentUpPow));
        }

        // BonusReturn must run before the power sum because it sets bonusAddPow from bonusIndex.
        if (bonusIndex > 0)
        {
            BonusReturn(bonusIndex);
        }

        ClearingMission = false;
        int sexyBonusAdd = sexyFlipOn == true ? 3 : 0;
        CurrentUpPow += successAddPow + bonusAddPow + randingBonus + sexyBonusAdd;
        // The bonuses are used up by this landing, so the next flip starts from zero.
        bonusIndex = 0; bonusAddPow = 0; randingBonus = 0;
        CameraStats.Instance.InitProgress();

        TurnOnOffColliders(true);
        UIManager.Instance.CheckStamp(RealRotSuccessIndex, RotIndex, true, sexyFlipOn);
        CameraStats.Instance.CombineIndex(randingBonus, sexyFlipOn);
        UIManager.Instance.feverText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Enables or disables every check box; each caller here passes true to restore the boxes
    /// cleared during a flip.
    /// </summary>
    public void TurnOnOffColliders(bool isOn)
    {
        for (int i = 0; i < checkBoxes.Length; i++)
        {
            checkBoxes[i].gameObject.SetActive(isOn);
        }
    }

    /// <summary>
    /// Pays out flip bonuses as gold and stores the count in bonusAddPow for the power sum in
    /// SuccessMission.
    /// </summary>
    void BonusReturn(int index)
    {
        bonusAddPow = index;
        // Rich heroes get bonus times RichBonus in gold, and the fade text shows the same amount.
        GameManager.Gold += currentBody.myType == HeroType.Rich ? index * RichBonus : index;
        if(currentBody.myType == HeroType.Rich)
        {
            CoinFadeText.Instance.FadeCoin(index * RichBonus);
        }
        else
        {
           CoinFadeText.Instance.FadeCoin(index); 
        }
    }

    /// <summary>
    /// Sets the required direction from an index: 0 is left and 1 is right, and any other value
    /// leaves it unchanged.
    /// </summary>
    void returnMission(int index)
    {
        if (index == 0)
        {
            needRotation = NeedRotaion.RotLeft;
        }

        else if (index == 1)
        {
            needRotation = NeedRotaion.RotRight;
        }
    }

    /// <summary>
    /// Turns the extra booster on for one second; the emission module is a handle into the particle
    /// system, so changing the local copy changes the system.
    /// </summary>
    IEnumerator SexyBoosterOn()
    {
        var emission = sexyBooster.emission;
        emission.enabled = true;

        yield return new WaitForSeconds(1);
        emission.enabled = false;
    }

    /// <summary>
    /// Plays the booster sound and runs the body's booster particles for one second, using either
    /// its single particle system or each of its multiple ones.
    /// </summary>
    IEnumerator SetBoosterOn()
    {
        SoundManager.Instance.SFX_INGAME_Booster();
        if (currentBody.ismultiple == isMultiple.normal)
        {
            var emission = boosterParticle.emission;
            emission.enabled = true;

            yield return new WaitForSeconds(1);
            emission.enabled = false;
        }

        else if (currentBody.ismultiple == isMultiple.multiple)
        {
            // The array is sized from the body's own list, which SpawnBody also copied into
            // MultipleBoosterParticles.
            var emission = new ParticleSystem.EmissionModule[currentBody.MultipleBoosterParticle.Length];

            for (int i = 0; i < emission.Length; i++)
            {
                emission[i] = MultipleBoosterParticles[i].emission;
                emission[i].enabled = true;
            }

            yield return new WaitForSeconds(1);

            for (int i = 0; i < emission.Length; i++)
            {
                emission[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Runs on GameManager.OnGameFinished: it stops all motion, clears the required direction, and
    /// puts the rigidbody to sleep so it stays put until the next start.
    /// </summary>
    public void OnPlayerDead()
    {
        isGrounded = false;
        StartGameIsOn = false;
        needRotation = NeedRotaion.Wating;
        myRig.velocity = Vector3.zero;
        myRig.angularVelocity = 0;
        CameraStats.Instance.ComboText.text = string.Empty;
        UIManager.Instance.feverText.gameObject.SetActive(false);
        myRig.Sleep();
    }

    public void OnPlayerStart()
    {
        // Full reset first; the countdown starts only if one is not already running. A control
        // loop left from a round that ended is stopped, so that only one loop runs.
        Init(true);
        if (StartGameIsOn == false)
        {
            StopCoroutine("StartGame");
            StartCoroutine("StartGame");
        }
    }

    /// <summary>
    /// Starts the short countdown unless one is already running, then rebuilds the player state
    /// while keeping the launch power.
    /// </summary>
    public void OnPlayerRespawn()
    {
        if (StartGameIsOn == false)
            StartCoroutine("DelayStart");
        RespawnInit();
    }

    /// <summary>
    /// Full reset for a new round: the old body is destroyed and the selected one spawned, launch
    /// power returns to StartUpPow, and the player returns upright to (0, 1). RealRotSuccessIndex
    /// is set after SpawnBody because it reads the new body's type; e.g. RotSuccessIndex 30 with
    /// SauSageBonus 20 gives 50 for Sausage.
    /// </summary>
    public void Init(bool CanRespawn)
    {
        SpawnBody(false);
        isGrounded = false;
        ClearingMission = false;
        bonusIndex = 0;
        sexyFlipIndex = 0;

        lastPressedRot = NeedRotaion.Wating;
        getFirstJump = false;
        transform.position = Vector2.up;
        transform.rotation = Quaternion.Euler(0, 0, 0);
        myRig.angularVelocity = 0;
        myRig.velocity = Vector2.zero;
        IsAlive = true;
        CurrentUpPow = StartUpPow;
        randingBonus = 0;
        RealRotSuccessIndex = currentBody.myType == HeroType.Sausage ? RotSuccessIndex + SauSageBonus : RotSuccessIndex;

        TurnOnOffColliders(true);
        GameManager.CurrentBestPoint = 0;
        GameManager.canRespawn = CanRespawn;
    }

    /// <summary>
    /// Reset for another try: the dead body is left in place and a new one spawned, CurrentUpPow is
    /// kept, and a mission is queued if none remain.
    /// </summary>
    public void RespawnInit()
    {
        SpawnBody(true);
        lastPressedRot = NeedRotaion.Wating;
        IsAlive = true;
        ClearingMission = false;
        bonusIndex = 0;
        getFirstJump = false;
        randingBonus = 0;
        sexyFlipIndex = 0;
        RealRotSuccessIndex = currentBody.myType == HeroType.Sausage ? RotSuccessIndex + SauSageBonus : RotSuccessIndex;

        if (MissionManager.currentMission.Count == 0)
        {
            MissionManager.Instance.ReceiveNewMission(Mathf.RoundToInt(CurrentUpPow));
        }
        TurnOnOffColliders(true);
    }

    /// <summary>
    /// Respawn countdown: puts the player back at (0, 1), waits two seconds on READY and one on GO,
    /// then launches. It has no control loop of its own; input and landing checks come from the
    /// StartGame loop, which a death does not stop.
    /// </summary>
    IEnumerator DelayStart()
    {
        StartGameIsOn = true;

        transform.position = Vector2.up;
        transform.rotation = Quaternion.Euler(0, 0, 0);
        myRig.angularVelocity = 0;
        myRig.velocity = Vector2.zero;

        CameraStats.Instance.InitProgress();
        ClearingMission = false;

        SoundManager.Instance.SFX_INGAME_StartJumping();
        UIManager.Instance.CountText.text = "<size=80>READY</size>";
        yield return new WaitForSeconds(2);

        UIManager.Instance.CountText.text = "<size=80>GO</size>";
        yield return new WaitForSeconds(1f);
        UIManager.Instance.CountText.text = string.Empty;
        myRig.velocity = currentBody.myType == HeroType.KingKong ? Vector2.up * (CurrentUpPow * KingkongBonus) : Vector2.up * CurrentUpPow;
        GameManager.gameStarted = true;
    }

    /// <summary>
    /// Replaces currentBody with a new copy of the selected body prefab, parented to the player 0.4
    /// below its centre and linked to the rigidbody through SetTopArmPiece. With needDeadBody true
    /// the old body is left in its dead state; with false it is destroyed.
    /// </summary>
    public void SpawnBody(bool needDeadBody)
    {
        if (currentBody != null)
        {
            if (needDeadBody)
            {
                currentBody.SetOnDead();
            }

            else
            {
                Destroy(currentBody.gameObject);
            }
        }

        var temp = Instantiate(CurrentSelectedBodyNum(), Vector2.zero, Quaternion.identity);

        temp.gameObject.transform.SetParent(transform);
        // The booster fields that SetBoosterOn reads are taken from the new body.
        if (temp.ismultiple == isMultiple.normal)
        {
            boosterParticle = temp.BoosterParticle;
        }

        else
        {
            MultipleBoosterParticles = new ParticleSystem[temp.MultipleBoosterParticle.Length];

            for (int i = 0; i < temp.MultipleBoosterParticle.Length; i++)
            {
                MultipleBoosterParticles = temp.MultipleBoosterParticle;
            }
        }

        temp.gameObject.transform.localPosition = new Vector2(0, -0.4f);
        temp.SetTopArmPiece(myRig);
        currentBody = temp;
    }

    /// <summary>
    /// GameManager.ChrIndex must be a valid index into bodyArray.
    /// </summary>
    BodyStats CurrentSelectedBodyNum()
    {
        return bodyArray[GameManager.ChrIndex];
    }

    /// <summary>
    /// Returns 1 plus one percent of the value, capped at 11: 250 gives 3.5, and 1000 or more gives
    /// 11.
    /// </summary>
    public float UpBonus(float valueIndex)
    {
        UpBonusValue = valueIndex*0.01f < 10f ? valueIndex*0.01f : 10f;
        return 1f + UpBonusValue;
    }
}
