// The three scenes of the game, built as the engine would load them: every field is set here, and
// Awake and OnEnable run after the builder returns. Art and sound are blank placeholders.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Loading, Game and Gacha scenes and holds the helpers they share. Each builder creates
/// the objects, adds their components and sets fields and button callbacks directly.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Read only inside Game, which copies it into the cross-marketing manager's GetDataURL. A new
    /// value takes effect the next time that scene is built.
    /// </summary>
    public static string CrossPromotionUrl = "http://127.0.0.1:1/get_url";
    /// <summary>
    /// Read only inside Game: true sets the player's TestModeOn to testMode, false sets it to
    /// normal.
    /// </summary>
    public static bool TestMode;

    /// <summary>
    /// Indexed by hero number, 0 to 29. Hero, Entry and the gacha prizes take their names from
    /// here, and HeroType and Hero's myType switch depend on the same positions, so reordering this
    /// list changes all of them.
    /// </summary>
    public static readonly string[] HeroNames =
    {
        "Jumper", "Runner", "Ninja", "Pirate", "Robot", "Cowboy", "Chef", "Diver", "Farmer", "Knight",
        "Clown", "Doctor", "Miner", "Pilot", "Boxer", "Surfer", "Skater", "Viking", "Wizard", "Zombie",
        "Astronaut", "Samurai", "Vampire", "Mummy", "Alien", "Dragon", "Rich", "Sausage", "Magician", "KingKong",
    };

    public static void Register()
    {
        // Pairs each scene name with the builder method that creates that scene's objects.
        Engine.RegisterScene("Loading", Loading);
        Engine.RegisterScene("Game", Game);
        Engine.RegisterScene("Gacha", Gacha);
    }

    /// <summary>
    /// Chooses by index alone: 0–19 is NORMAL, 20–25 is UNIQUE and 26–29 is LEGENDARY, so 22 gives
    /// UNIQUE. Gacha only draws indices 0–25, so its prizes are never LEGENDARY.
    /// </summary>
    public static string HeroType(int i) => i >= 26 ? "LEGENDARY" : i >= 20 ? "UNIQUE" : "NORMAL";

    static void Loading()
    {
        Go("LoadingScene").AddComponent<LoadingScene>();
        GameObject ads = Go("ADSManager");
        // The analytics component sits on the same object as the ADS manager, which receives it as
        // a field.
        GoogleAnalyticsV3 analytics = ads.AddComponent<GoogleAnalyticsV3>();
        ads.AddComponent<ADSManager>().analytics = analytics;
        Go("IAPManager").AddComponent<IAPManager>();
        GameObject sound = Go("SoundManager");
        sound.AddComponent<AudioSource>();
        // BGM is a child of SoundManager, so there are two AudioSources: one on the manager object
        // and one on this child, which is passed in as bgmParent.
        GameObject bgm = Go("BGM", sound.transform);
        bgm.AddComponent<AudioSource>();
        SoundManager manager = sound.AddComponent<SoundManager>();
        manager.bgmParent = bgm.transform;
        // Fills every public AudioClip field of SoundManager with a clip named after that field,
        // so adding a new clip field needs no change here.
        foreach (var field in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(manager, new AudioClip(field.Name));
        Go("SocialPlatformManager").AddComponent<SocialPlatformManager>();
    }

    static void Game()
    {
        Go("BodyPieceParents");
        GameObject ground = Go("Ground");
        ground.layer = LayerMask.NameToLayer("Ground");
        // The ground is 1 unit tall and centred at y = -0.5, so its top is at y = 0. At 100 wide
        // it spans x from -50 to 50.
        ground.transform.position = new Vector2(0, -0.5f);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(100, 1);

        // The player, its check boxes and its 30 hero bodies.
        GameObject player = Go("Player");
        player.layer = LayerMask.NameToLayer("Player");
        // The player starts at y = 1 with a collider 2 units tall, so it spans y 0 to 2 and its
        // bottom meets the top of the ground.
        player.transform.position = Vector2.up;
        Rigidbody2D rig = player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        PlayerController pc = player.AddComponent<PlayerController>();
        pc.TestModeOn = TestMode ? IsThisTestMode.testMode : IsThisTestMode.normal;
        pc.PlayerRotationCurve = Line();
        pc.RollBackCurve = Line();
        pc.myRig = rig;
        pc.rotPow = 25;
        pc.StartUpPow = 15;
        pc.MinRot = -900;
        pc.MaxRot = 900;
        pc.FlipRotPow = 2;
        pc.releaseHandPow = 20;
        pc.Grounder = Go("Grounder").transform;
        pc.GroundLayer = LayerMask.GetMask("Ground");
        pc.radius = 0.6f;
        pc.RotSuccessIndex = 30;
        pc.checkBoxLayer = LayerMask.GetMask("CheckBox");
        // Four offsets 1.5 units above, left of, below and right of the centre. The check box at
        // index i is built from position i, so both arrays must keep the same order.
        pc.checkBoxPositions = new[] { new Vector2(0, 1.5f), new Vector2(-1.5f, 0), new Vector2(0, -1.5f), new Vector2(1.5f, 0) };
        pc.checkBoxes = pc.checkBoxPositions.Select((p, i) =>
        {
            // Each box is a 1.4 by 1.4 trigger on the CheckBox layer, the layer that checkBoxLayer
            // masks. It is created at the scene root.
            GameObject box = Go("CheckBox" + i);
            box.layer = LayerMask.NameToLayer("CheckBox");
            BoxCollider2D c = box.AddComponent<BoxCollider2D>();
            c.size = new Vector2(1.4f, 1.4f);
            c.isTrigger = true;
            return box.transform;
        }).ToArray();
        pc.countIndex = 4;
        // One prefab per hero. Index i is built from HeroNames[i], so bodyArray lines up with the
        // carousel entries built by Entry.
        pc.bodyArray = Enumerable.Range(0, 30).Select(Hero).ToArray();
        pc.sexyBooster = Go("SexyBooster", player.transform).AddComponent<ParticleSystem>();
        pc.sexyBoosterAddPow = 2;

        // The screen.
        GameObject canvasGo = Ui("Canvas", null);
        Canvas canvas = canvasGo.AddComponent<Canvas>();
        ((RectTransform)canvasGo.transform).sizeDelta = new Vector2(720, 1280);
        Transform root = canvasGo.transform;
        // These start as null so the button callbacks below can capture them before the components
        // exist. Each lambda reads the variable when it is clicked, and ui and snap are assigned
        // further down, so a click during building would find null.
        UIManager ui = null;
        ScrollSnapRect snap = null;

        // Only the main panel starts active; the game, dead and respawn panels start hidden.
        AnimationPanel main = Panel("MainPanel", root, "Main", true);
        Transform m = main.transform;
        GameObject tap = Ui("TapToStart", m);
        tap.AddComponent<Text>().text = "TAP TO START";
        Btn("Tap", m, () => ui.TapToStartGame());
        Btn("Heroes", m, () => ui.ShowChrSelection(true));
        Btn("Shop", m, () => ui.ShowInappPanel(true));
        Button freeGold = Btn("FreeGold", m, () => ui.GetFreeCoin());
        Button gacha = Btn("Gacha", m, () => ui.GoGacha());
        Text gachaText = Label("GachaText", m);
        Btn("Page", m, () => ui.GoFB());
        Btn("Rate", m, () => ui.GoRating());
        Btn("Leaderboard", m, () => ui.ShowLeaderBoard());
        Btn("Achievements", m, () => ui.ShowAchivement());
        GameObject[] ratings = { Ui("RatingStars", m), Ui("RatingHearts", m) };

        AnimationPanel game = Panel("GamePanel", root, "Game", false);
        Transform g = game.transform;
        Text count = Label("CountText", g), high = Label("HighText", g), current = Label("ScoreText", g), best = Label("BestText", g);
        Text combo = Label("ComboText", g);
        Image progressBg = Img("RotProgressBG", g), progress = Img("RotProgress", g);
        Image promptBox = Img("PromptBox", g);
        // The prompt box sits 100 units left of and 500 units above its anchor.
        promptBox.rectTransform.anchoredPosition3D = new Vector3(-100, 500, 0);
        Transform prompts = Ui("Prompts", g).transform;
        Image stamp = Img("Stamp", g);
        stamp.gameObject.SetActive(false);
        // The stamp's animator knows one state, Stamp_Enable, with no events, and the stamp object
        // starts inactive.
        Animator stampAnimator = stamp.gameObject.AddComponent<Animator>();
        stampAnimator.states["Stamp_Enable"] = new AnimationEvent[0];
        Text fever = Label("FeverText", g, false);
        fever.text = "FEVER";
        Text sexyFlip = Label("SexyFlipText", g, false);

        AnimationPanel dead = Panel("DeadPanel", root, "Dead", false);
        Text top = Label("TopScoreText", dead.transform), deadScore = Label("DeadScoreText", dead.transform), deadCoin = Label("DeadCoinText", dead.transform);
        Btn("Home", dead.transform, () => dead.EndingToMain());
        Btn("Retry", dead.transform, () => ui.TapToStartGame());

        AnimationPanel respawn = Panel("RespawnPanel", root, "Respawn", false);
        // Goes through ADSManager.Instance rather than a field set here; the only ADSManager built
        // in this file is in the Loading scene.
        Btn("RespawnVideo", respawn.transform, () => ADSManager.Instance.ShowRewardVideo(true));
        // Declining only plays the respawn panel's Out state, which carries the SetActiveFalse
        // event at 0.5 that Panel adds.
        Btn("RespawnNo", respawn.transform, () => respawn.PlayAnimation(false));

        // The shop stays active and slides in and out.
        AnimationPanel shop = Panel("ShopPanel", root, "Inapp", true, false);
        // Panel built the shop active with no hide event on Out, so putting its animator in the
        // Out state is what keeps it from starting shown.
        shop.GetComponent<Animator>().currentState = shop.Out;
        Btn("Coin1000", shop.transform, () => ui.Purchase1000());
        Btn("Coin2000", shop.transform, () => ui.Purchase2000());
        Btn("Coin5000", shop.transform, () => ui.Purchase5000());
        Btn("Coin12000", shop.transform, () => ui.Purchase12000());
        Btn("Restore", shop.transform, () => ui.SetRestore());
        Btn("ShopClose", shop.transform, () => ui.ShowInappPanel(false));

        Btn("Pause", root, () => ui.ShowPausePanel(true));
        // The pause, tutorial, credit, quit and first-visit panels are plain inactive objects with
        // no Animator. Their buttons only ask UIManager to show or hide them.
        GameObject pause = Ui("PausePanel", root, false);
        Btn("Resume", pause.transform, () => ui.ShowPausePanel(false));
        Image bgmImage = Btn("BGM", pause.transform, () => ui.BGMControl()).image;
        Image sfxImage = Btn("SFX", pause.transform, () => ui.SFXControl()).image;
        Btn("Tutorial", pause.transform, () => ui.ShowTutorialPanel(true));
        Btn("Credits", pause.transform, () => ui.ShowCredit(true));
        GameObject tutorial = Ui("TutorialPanel", root, false);
        Btn("TutorialClose", tutorial.transform, () => ui.ShowTutorialPanel(false));
        GameObject credit = Ui("CreditPanel", root, false);
        Btn("CreditsClose", credit.transform, () => ui.ShowCredit(false));
        GameObject quit = Ui("QuitPanel", root, false);
        Btn("QuitYes", quit.transform, () => ui.QuitGame());
        Btn("QuitNo", quit.transform, () => ui.ShowQuitPanel(false));
        GameObject firstVisit = Ui("FirstVisitTutorialPanel", root, false);
        Btn("FirstVisitClose", firstVisit.transform, () => ui.FirstVisitTutorial(false));

        Text coinText = Label("CoinText", root);
        Image coinImage = Img("CoinImage", root);
        Transform callbackCoins = Ui("CallbackCoins", root).transform;
        // The coin template has no parent, so it sits outside the canvas. It becomes a prefab, and
        // UIManager gets its RectTransform as CoinObject and CallbackCoins as callBackCoinParent.
        GameObject callbackCoin = Ui("CallbackCoin", null);
        callbackCoin.AddComponent<Image>();
        Engine.MakePrefab(callbackCoin);
        GameObject loadingPanel = Ui("LoadingPanel", root, false);
        Image loadingImage = Img("LoadingImage", loadingPanel.transform);

        // The hero carousel: the strip of 30 entries is scaled so that it spans 800 units, the
        // distance at which ScrollSnapRect wraps an entry round to the other end.
        GameObject selection = Ui("HeroSelectionPanel", root, false);
        // Worked numbers: 800 / (30 × 200) ≈ 0.1333. The strip is 6000 local units long, so it
        // spans 800, and entry 29 at local x 5800 sits about 773 units along.
        selection.transform.localScale = Vector3.one * (800f / (30 * 200));
        Transform center = Ui("Center", selection.transform).transform;
        RectTransform strip = (RectTransform)Ui("HeroStrip", selection.transform).transform;
        Text heroName = Label("HeroNameText", selection.transform), heroType = Label("HeroTypeText", selection.transform), legendary = Label("LegendaryText", selection.transform);
        Button select = Btn("Select", selection.transform, () => snap.SelectHero());
        Button buyLegendary = Btn("BuyLegendary", selection.transform, () => snap.BuyLegendary());
        Button restoreHero = Btn("RestoreHero", selection.transform, () => ui.SetRestore());
        Btn("HeroesClose", selection.transform, () => ui.ShowChrSelection(false));
        // Entry i is placed at x = i × 200 and named from HeroNames[i], so entries[i] and
        // snap.HeroArray[i] refer to the same hero.
        Button[] entries = Enumerable.Range(0, 30).Select(i => Entry(i, strip)).ToArray();

        GameObject cross = Ui("CrossPromotionPanel", root, false);
        Animator crossAnimator = cross.AddComponent<Animator>();
        // Only the Out state is registered here, with the same SetActiveFalse event at 0.5 that
        // Panel gives a panel that hides.
        crossAnimator.states["CrossMarketing_Out"] = new[] { new AnimationEvent(0.5f, "SetActiveFalse") };
        RawImage banner = cross.AddComponent<RawImage>();
        // Assigned at the end of this builder; the two cross-promotion buttons read it only when
        // they are clicked.
        CrossMarketingManager crossManager = null;
        Btn("CrossPromotion", cross.transform, () => crossManager.GoMarket());
        Btn("CrossPromotionClose", cross.transform, () => crossManager.UIOut());

        GameObject fade = Ui("CoinFade", root);
        Text fadeText = Label("CoinFadeText", fade.transform);

        // The game's scripts, in the order their Awake needs.
        pc.SexyFlipText = sexyFlip;
        // The sexy-flip label gets a FeverText of type sexyflip and goes to the player as
        // SexyFlipText. The FEVER label's FeverText, of type bonus, is the one UIManager receives.
        sexyFlip.gameObject.AddComponent<FeverText>().textType = TextType.sexyflip;
        FeverText feverText = fever.gameObject.AddComponent<FeverText>();
        feverText.textType = TextType.bonus;

        MissionManager missions = Go("MissionManager").AddComponent<MissionManager>();
        missions.parent = prompts;
        missions.howMuchSetit = new Vector3(70, 0, 0);
        // Two prompt prefabs, left then right. prompts is their parent and promptBox is the
        // holdMissionImageBox.
        missions.missionImage = new[] { Prompt("PromptLeft"), Prompt("PromptRight") };
        missions.changeColor = Color.gray;
        missions.holdMissionImageBox = promptBox;

        GameObject camGo = Go("Main Camera");
        // The camera sits 3 units up and 10 units back, on the negative z side of the scene.
        camGo.transform.position = new Vector3(0, 3, -10);
        Camera cam = camGo.AddComponent<Camera>();
        CameraStats cs = camGo.AddComponent<CameraStats>();
        cs.cam = cam;
        // The same Camera serves as both cam and mainCam.
        cs.mainCam = cam;
        cs.playerObj = player.transform;
        cs.defaultFontSize = 30;
        cs.rotProcessImg = progress;
        cs.rotImgBG = progressBg;
        cs.ComboText = combo;
        cs.canvas = canvas;
        cs.defaultCamIndex = 10;
        cs.orthographicSizeIndex = 2;
        cs.SkyBoxMaterial = new Material("Sky");
        cs.TopDefaultColor = new Color(0.3f, 0.6f, 1);
        cs.BottomDefaultColor = new Color(0.8f, 0.9f, 1);
        cs.HowUpGradientChange = 100;
        cs.FollowIndex = 5;

        ParticleManager particles = Go("ParticleManager").AddComponent<ParticleManager>();
        particles.bonusParticle = particles.gameObject.AddComponent<ParticleSystem>();
        GameObject coin = Go("Coin");
        coin.AddComponent<Rigidbody2D>();
        coin.AddComponent<SpriteRenderer>().sprite = Art("coin");
        coin.AddComponent<AutoSuicide>().DeadTime = 1;
        // The coin becomes a prefab, and ParticleManager receives only its transform. Each copy
        // carries a Rigidbody2D, the coin sprite and AutoSuicide with DeadTime 1.
        particles.CoinObject = Engine.MakePrefab(coin).transform;

        CoinFadeText coinFade = fade.AddComponent<CoinFadeText>();
        coinFade.fadeText = fadeText;
        coinFade.FadePow = 1;
        coinFade.ac = Line();
        // endPos is 100 units above the CoinFade object's origin.
        coinFade.endPos = new Vector3(0, 100, 0);

        // UIManager's wiring reads this TapToStart back with GetComponent, so it must be added
        // before that point.
        tap.AddComponent<TapToStart>().clearColor = Color.clear;
        stamp.gameObject.AddComponent<Stamp>();
        RandomLoadingImage loading = loadingPanel.AddComponent<RandomLoadingImage>();
        loading.img = loadingImage;
        loading.Images = new[] { Art("loading1"), Art("loading2") };

        // UIManager is added only after every object its fields point to exists. This assignment
        // is what the earlier button callbacks capture.
        ui = canvasGo.AddComponent<UIManager>();
        ui.chrSelectionPanel = selection;
        ui.TapToStart = tap.GetComponent<TapToStart>();
        ui.ratingObjs = ratings;
        ui.ingameObjs = g;
        ui.ALL_highMeterText = best;
        ui.highestMeterText = high;
        ui.currentMeterText = current;
        // RotText and missionClearText are created here, also under the game panel, rather than
        // with the other game-panel labels.
        ui.RotText = Label("RotText", g);
        ui.CountText = count;
        ui.missionClearText = Label("MissionClearText", g);
        ui.canvas = canvas;
        ui.CoinText = coinText;
        ui.CoinImage = coinImage;
        ui.FirstVisitTutorialPanel = firstVisit;
        ui.feverText = feverText;
        ui.RespawnPanel = respawn.gameObject;
        ui.PausePanel = pause;
        ui.CreditPanel = credit;
        ui.QuitPanel = quit;
        ui.a_MainPanel = main;
        ui.a_GamePanel = game;
        ui.a_DeadPanel = dead;
        ui.a_RespawnPanel = respawn;
        ui.a_InappPanel = shop;
        ui.TopScoreText = top;
        ui.CurrentDeadScoreText = deadScore;
        ui.DeadCoinTxt = deadCoin;
        // The shop's two sub-panels are created here as children of the shop.
        ui.Inapp_SelectButtonPanel = (RectTransform)Ui("SelectButtons", shop.transform).transform;
        ui.Inapp_IAPPanel = (RectTransform)Ui("Packs", shop.transform).transform;
        ui.showADSButton = freeGold;
        ui.GachaButton = gacha;
        ui.GachaText = gachaText;
        ui.stamp = stamp;
        // Sprites in the order Perfect, Excellent, Good, Fail. The sexy set holds only the first
        // three.
        ui.StampSprites = new[] { Art("Perfect"), Art("Excellent"), Art("Good"), Art("Fail") };
        ui.SexyStampSprites = new[] { Art("SexyPerfect"), Art("SexyExcellent"), Art("SexyGood") };
        ui.stampFloatingTime = 1;
        ui.TutorialPanel = tutorial;
        ui.BGMImg = bgmImage;
        ui.SFXImg = sfxImage;
        // Order: BGM on, BGM off, SFX on, SFX off.
        ui.SoundImages = new[] { Art("BGMOn"), Art("BGMOff"), Art("SFXOn"), Art("SFXOff") };
        ui.loadingPanel = loadingPanel;
        ui.CoinObject = (RectTransform)callbackCoin.transform;
        ui.callBackCoinParent = callbackCoins;

        snap = selection.AddComponent<ScrollSnapRect>();
        snap.panel = strip;
        // bttn and HeroArray come from the same entries in the same order, so an index means the
        // same hero in both.
        snap.bttn = entries;
        snap.center = (RectTransform)center;
        snap.HeroArray = entries.Select(e => e.GetComponent<SelectHeroCharacter>()).ToArray();
        snap.HeroNameText = heroName;
        snap.HeroTypeText = heroType;
        snap.LegendaryText = legendary;
        snap.SelectImage = select;
        snap.BuyLegendaryButton = buyLegendary;
        snap.RestoreButton = restoreHero;
        snap.RestoreButtonImage = restoreHero.image;

        GameObject sub = Go("SubCamera");
        sub.AddComponent<Camera>();
        // The second camera gets the same player transform as the main camera's CameraStats.
        sub.AddComponent<SubCamera>().playerObj = player.transform;

        crossManager = Go("CrossMarketing").AddComponent<CrossMarketingManager>();
        crossManager.GetDataURL = CrossPromotionUrl;
        crossManager.img = banner;
        crossManager.crossCanvas = cross;
        crossManager.crossAnimator = crossAnimator;
        // Added last and built by hand, not through Panel. Only the Out state of its animator was
        // given an event above.
        AnimationPanel crossPanel = cross.AddComponent<AnimationPanel>();
        crossPanel.In = "CrossMarketing_In";
        crossPanel.Out = "CrossMarketing_Out";
    }

    static void Gacha()
    {
        Transform root = Ui("Canvas", null).transform;
        GachaController gc = Go("GachaController").AddComponent<GachaController>();
        GameObject machine = Ui("GachaMachine", root);
        Animator animator = machine.AddComponent<Animator>();
        // Gacha_Start fires StartShaking at its start and SetupGachas at 2.5.
        animator.states["Gacha_Start"] = new[] { new AnimationEvent(0, "StartShaking"), new AnimationEvent(2.5f, "SetupGachas") };
        gc.gachaImg = Img("GachaImage", root);
        // The Draw button is a child of the gacha image. Its callback reads gc, which is already
        // assigned at this point.
        gc.gachaButton = Btn("Draw", gc.gachaImg.transform, () => gc.StartGacha());
        // Only indices 0–25 become prizes. Each prize takes its name, type and sprite from its
        // index, so prize 21 is Samurai, UNIQUE.
        gc.gachaObjects = Enumerable.Range(0, 26).Select(i =>
        {
            GameObject prize = Go("Prize" + i);
            GachaObject o = prize.AddComponent<GachaObject>();
            o.myName = HeroNames[i];
            o.myType = HeroType(i);
            Go("Sprite", prize.transform).AddComponent<SpriteRenderer>().sprite = Art(HeroNames[i]);
            // The sprite sits on a child named Sprite, and the array holds the GachaObject prefabs
            // themselves.
            return Engine.MakePrefab(o);
        }).ToArray();
        gc.flashImage = Img("Flash", root);
        gc.NameText = Label("NameText", root);
        gc.TypeText = Label("TypeText", root);
        gc.CoinText = Label("CoinText", root);
        gc.backButton = Btn("Back", root, () => gc.LoadGameScene());
        gc.LoadingPanel = Ui("LoadingPanel", root, false);
        gc.ani = animator;
        gc.gotHeroImage = Img("GotHeroImage", root);
        // This goes on the same machine object as the animator whose events call StartShaking and
        // SetupGachas.
        GachaStartShaking shaking = machine.AddComponent<GachaStartShaking>();
        shaking.PipePos = (RectTransform)Ui("Pipe", machine.transform).transform;
        shaking.gachaController = gc;
        GameObject cam = Go("GachaCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<GachaCamera>();
    }

    /// <summary>
    /// Builds hero i as a prefab: a root named after the hero holding Head, Body and two hinged
    /// arms, plus a Booster particle system.
    /// </summary>
    static BodyStats Hero(int i)
    {
        GameObject root = Go(HeroNames[i]);
        BodyStats b = root.AddComponent<BodyStats>();
        b.Head = Go("Head", root.transform).transform;
        b.Body = Go("Body", root.transform).transform;
        b.LArmPiece = Arm("LArm", root.transform);
        b.RArmPiece = Arm("RArm", root.transform);
        // hinges lists the left arm, then the right; the head is the only break point.
        b.hinges = new[] { b.LArmPiece, b.RArmPiece };
        b.breakPoint = new[] { b.Head };
        b.ChangedLayer = "DeadBody";
        b.BoosterParticle = Go("Booster", root.transform).AddComponent<ParticleSystem>();
        // global:: is needed because this class's own HeroType method hides the HeroType enum
        // inside it. Indices 26–29 match Rich, Sausage, Magician and KingKong in HeroNames; every
        // other hero is Normal.
        b.myType = i switch { 26 => global::HeroType.Rich, 27 => global::HeroType.Sausage, 28 => global::HeroType.Magician, 29 => global::HeroType.KingKong, _ => global::HeroType.Normal };
        b.ismultiple = i == 29 ? isMultiple.multiple : isMultiple.normal;
        // Only KingKong, index 29, is multiple. Its list holds the main booster plus Booster2, and
        // every other hero gets an empty array rather than null.
        b.MultipleBoosterParticle = i == 29 ? new[] { b.BoosterParticle, Go("Booster2", root.transform).AddComponent<ParticleSystem>() } : new ParticleSystem[0];
        return Engine.MakePrefab(b);
    }

    static HingeJoint2D Arm(string name, Transform parent)
    {
        GameObject arm = Go(name, parent);
        // The Rigidbody2D is added before the HingeJoint2D, and the joint is what the method
        // returns.
        arm.AddComponent<Rigidbody2D>();
        return arm.AddComponent<HingeJoint2D>();
    }

    // One carousel entry: child 0 is the hero's body with a hand on a hinge, child 1 the locked image.
    static Button Entry(int i, Transform strip)
    {
        GameObject entry = Ui("Entry" + i, strip);
        ((RectTransform)entry.transform).anchoredPosition = new Vector2(i * 200, 0);
        Button button = entry.AddComponent<Button>();
        entry.AddComponent<Image>();
        GameObject body = Ui("Body", entry.transform);
        Rigidbody2D bodyRig = body.AddComponent<Rigidbody2D>();
        // Gravity is off on the body, and the hand's hinge below is connected to this body.
        bodyRig.gravityScale = 0;
        HingeJoint2D hand = Ui("Hand", body.transform).AddComponent<HingeJoint2D>();
        hand.connectedBody = bodyRig;
        Ui("Locked", entry.transform);
        SelectHeroCharacter hero = entry.AddComponent<SelectHeroCharacter>();
        hero.myIndex = i;
        hero.M_Name = HeroNames[i];
        hero.M_Type = HeroType(i);
        // Indices 26–29 are legendary with legend numbers 1–4: 26 gives 1 and 29 gives 4. Every
        // other entry gets 0.
        hero.isLegendary = i >= 26;
        hero.myLegendIndex = i >= 26 ? i - 25 : 0;
        // The hand gets its own Rigidbody2D, added after its hinge.
        hero.handRig = new[] { hand.gameObject.AddComponent<Rigidbody2D>() };
        return button;
    }

    static Image Prompt(string name)
    {
        // Has no parent and becomes a prefab; the caller gets back the Image rather than the
        // GameObject.
        GameObject prompt = Ui(name, null);
        Image image = prompt.AddComponent<Image>();
        Engine.MakePrefab(prompt);
        return image;
    }

    // A panel whose Out state ends by hiding it, unless it only slides away.
    static AnimationPanel Panel(string name, Transform parent, string state, bool active, bool outHides = true)
    {
        GameObject go = Ui(name, parent, active);
        Animator animator = go.AddComponent<Animator>();
        AnimationPanel panel = go.AddComponent<AnimationPanel>();
        // Example: the state "Dead" gives Dead_In and Dead_Out. Both are registered on the
        // animator, and Out fires SetActiveFalse at 0.5 unless outHides is false.
        panel.In = state + "_In";
        panel.Out = state + "_Out";
        animator.states[panel.In] = new AnimationEvent[0];
        animator.states[panel.Out] = outHides ? new[] { new AnimationEvent(0.5f, "SetActiveFalse") } : new AnimationEvent[0];
        return panel;
    }

    /// <summary>
    /// Runs from 0 at time 0 to 100 at time 100. Each caller gets a new curve of its own.
    /// </summary>
    static AnimationCurve Line() => new AnimationCurve(new Keyframe(0, 0), new Keyframe(100, 100));

    static Sprite Art(string name) => new Sprite(name);

    static GameObject Go(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        Place(go, parent);
        return go;
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        // The object is created with a RectTransform in place of a plain Transform, and its active
        // state is set only after it has been parented.
        var go = new GameObject(name, typeof(RectTransform));
        Place(go, parent);
        go.SetActive(active);
        return go;
    }

    // A new child sits at its parent's origin, at its parent's scale.
    static void Place(GameObject go, Transform parent)
    {
        // A null parent leaves the object at the scene root with its transform untouched.
        if (parent == null) return;
        // SetParent keeps the world position by default, which is why the local values are reset
        // after it.
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// The active flag lets a label start hidden, as the FEVER and sexy-flip labels do.
    /// </summary>
    static Text Label(string name, Transform parent, bool active = true) => Ui(name, parent, active).AddComponent<Text>();

    static Image Img(string name, Transform parent) => Ui(name, parent).AddComponent<Image>();

    static Button Btn(string name, Transform parent, Action onClick)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        // The Image is added before the Button. onClick gets the given action, which runs only
        // when the button is clicked.
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }
}
