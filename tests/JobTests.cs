/*
 * Each test builds a fresh Game, optionally seeding saved prefs through a setup callback that runs
 * before launch. It then drives the game with Click, Frames, Drag, Hold, Key and Land, and reads
 * the results from the static GameManager fields, the manager singletons, visible panels and
 * texts, the game log and the save file. Game is always disposed through using, so every case
 * starts from its own launch and save. Host.Click returns false when a button refuses the click,
 * which several tests use to prove a button is idle or locked.
 */
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// One test for each job the game offers, driven through the host as a player drives it.
public class JobTests
{
    /// <summary>
    /// Handing these args straight to ProcessPurchase acts as a store that has taken payment. The
    /// shop buttons alone end in OnPurchaseFailed or a "not paid" log, as the purchase tests below
    /// show.
    /// </summary>
    static PurchaseEventArgs Paid(string id) => new PurchaseEventArgs(new Product(new ProductDefinition(id, ProductType.Consumable)));

    [Fact]
    public void Launch_loads_the_save_counts_down_and_opens_the_main_screen()
    {
        // A saved BigShownIndex of 2 comes back as phase 1, the one-step drop that RuleTests
        // checks as max(saved - 1, 0).
        using var game = new Game(() => { ObscuredPrefs.SetInt("Gold", 500); ObscuredPrefs.SetInt("BigShownIndex", 2); });
        Assert.Equal("Game", Engine.ActiveScene);
        Assert.Equal(500, GameManager.Gold);
        Assert.Equal((BigShownPhase)1, GameManager.BigShownIndex);
        Assert.True(Game.Shown("MainPanel"));
        Assert.Equal("500", Game.Text("CoinText").text);
        Assert.NotNull(ADSManager.Instance);
        // Reloading the Loading scene re-runs its setup; the single-instance checks then prove the
        // managers persist without being duplicated.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        game.Host.Frames(10);
        Assert.Single(Object.FindObjectsOfType<ADSManager>());
        Assert.Single(Object.FindObjectsOfType<IAPManager>());
        Assert.Single(Object.FindObjectsOfType<SocialPlatformManager>());
        Assert.Single(Object.FindObjectsOfType<SoundManager>());
        Assert.True(SoundManager.Instance);
    }

    [Fact]
    public void A_round_clears_the_prompt_lands_upright_and_bounces_higher_with_bonus_gold()
    {
        using var game = new Game();
        game.StartRound();
        // Starting a round queues exactly one prompt, and spinning until bonusIndex rises clears
        // it.
        Assert.Single(MissionManager.currentMission);
        game.Spin(() => game.Player.bonusIndex > 0);
        Assert.Empty(MissionManager.currentMission);
        Assert.Contains("Flip Bonus", Game.Text("ComboText").text);
        // The bonus is read before landing because the upright landing credits exactly that much
        // gold on an empty save, raises the launch power and queues new prompts.
        int bonus = game.Player.bonusIndex;
        game.Land();
        Assert.True(GameManager.gameStarted);
        Assert.True(PlayerController.CurrentUpPow > game.Player.StartUpPow);
        Assert.Equal(bonus, GameManager.Gold);
        Assert.NotNull(game.UI.stamp.sprite);
        Assert.NotEmpty(MissionManager.currentMission);
        Assert.StartsWith("HIGH ", Game.Text("HighText").text);
        // On an empty save this round's best is also the best of all rounds.
        Assert.Equal(GameManager.AllbestScorePoint, GameManager.CurrentBestPoint);
        // Spinning again spawns AutoSuicide objects, and all of them are gone within 61 frames.
        game.Spin(() => game.Player.bonusIndex > 0);
        game.Host.Frames(61);
        Assert.Empty(Object.FindObjectsOfType<AutoSuicide>());
    }

    [Fact]
    public void A_tilted_landing_ends_the_round_with_the_dead_screen()
    {
        // The saved ad cooldown of 2 drops by one at this game over; RuleTests shows it stops at
        // zero.
        using var game = new Game(() => ObscuredPrefs.SetInt("CurrentADSCount", 2));
        game.StartRound();
        // Holding the input keeps the hero turning, so it is tilted past the survivable angle when
        // it lands and the round ends.
        game.Host.Hold(true, 20);
        game.Land();
        Assert.False(GameManager.gameStarted);
        Assert.Equal("<size=100>Game Over</size>", game.UI.CountText.text);
        Assert.True(Game.Shown("DeadPanel"));
        Assert.Contains("BEST", game.UI.TopScoreText.text);
        Assert.Contains("SCORE", game.UI.CurrentDeadScoreText.text);
        Assert.Equal(1, GameManager.CurrentADSCount);
        // The round's best is submitted as the one and only leaderboard score.
        Assert.Equal((long)GameManager.CurrentBestPoint, PlayGamesPlatform.Scores.Single().score);
        Assert.True(Game.Shown("RespawnPanel"));
        Assert.Contains(SoundManager.Instance.DeadPanelOnClip, SoundManager.Instance.GetComponent<AudioSource>().shots);
        Transform body = game.Player.currentBody.transform;
        // On death the last child of the current body is moved to the DeadBody layer.
        Assert.Equal(LayerMask.NameToLayer("DeadBody"), body.GetChild(body.childCount - 1).gameObject.layer);
    }

    [Fact]
    public void Retry_from_the_dead_screen_plays_a_new_round()
    {
        using var game = new Game();
        game.StartRound();
        // With no spin the prompt is never cleared, so this landing ends the round and opens the
        // dead screen.
        game.Land();
        game.Click("Retry");
        // Retry needs some frames before the new round starts, so the test polls with a cap of 200
        // frames.
        for (int i = 0; i < 200 && !GameManager.gameStarted; i++) game.Host.Frames(1);
        game.Spin(() => game.Player.ClearingMission);
        game.Land();
        Assert.True(GameManager.gameStarted);
        Assert.True(PlayerController.CurrentUpPow > game.Player.StartUpPow);
    }

    [Fact]
    public void Respawn_after_a_video_brings_the_hero_back_with_its_power()
    {
        using var game = new Game();
        game.StartRound();
        game.Spin(() => game.Player.ClearingMission);
        // The first landing clears the prompt and raises the power; the second comes with nothing
        // cleared and ends the round, with the raised power kept.
        game.Land();
        game.Land();
        float power = PlayerController.CurrentUpPow;
        Assert.True(power > game.Player.StartUpPow);
        game.Click("RespawnVideo");
        Assert.False(Game.Shown("RespawnPanel"));
        Assert.Equal("<size=80>READY</size>", game.UI.CountText.text);
        for (int i = 0; i < 200 && !GameManager.gameStarted; i++) game.Host.Frames(1);
        // The respawn launches the hero with the kept power as its upward speed.
        Assert.Equal(power, game.Player.myRig.velocity.y);
        Assert.Contains(SoundManager.Instance.respawnClip, SoundManager.Instance.GetComponent<AudioSource>().shots);
    }

    [Fact]
    public void Free_gold_from_a_video_then_the_button_waits()
    {
        using var game = new Game();
        game.Click("FreeGold");
        // Free gold adds a random 800 to 999 and sets the ad cooldown to 4, and the button refuses
        // clicks while that cooldown is above zero.
        Assert.InRange(GameManager.Gold, 800, 999);
        Assert.Equal(4, GameManager.CurrentADSCount);
        Assert.False(game.Host.Click("FreeGold"));
    }

    [Fact]
    public void Buying_gold_unpaid_grants_nothing_and_a_paid_purchase_grants_and_saves()
    {
        using var game = new Game();
        game.Click("Shop");
        game.Click("Coin5000");
        // The unpaid click fails and grants nothing; only ProcessPurchase credits gold, and it
        // also writes the JSON save.
        Assert.Contains("OnPurchaseFailed", game.Log);
        Assert.Equal(0, GameManager.Gold);
        IAPManager.Instance.ProcessPurchase(Paid("coin_5000"));
        Assert.Equal(5000, GameManager.Gold);
        Assert.Contains("\"Gold\": 5000", File.ReadAllText(game.SavePath));
    }

    [Fact]
    public void The_carousel_hides_unowned_heroes_and_selects_an_owned_one()
    {
        // The mask 0b101 owns heroes 0 and 2 only. Each drag of -200 moves one card right, so the
        // first drag reaches unowned hero 1, shown as "????" with Select refused.
        using var game = new Game(() => ObscuredPrefs.SetInt("CharacterArray", 0b101));
        game.Click("Heroes");
        game.Host.Drag(-200);
        Assert.Equal("????", Game.Text("HeroNameText").text);
        Assert.False(game.Host.Click("Select"));
        game.Host.Drag(-200);
        Assert.Equal(Scenes.HeroNames[2], Game.Text("HeroNameText").text);
        // A further -4800 is 24 more cards, landing on hero 26, a legendary one offered for
        // purchase; dragging 4800 goes back to hero 2.
        game.Host.Drag(-4800);
        Assert.Equal("More Bonus Coin", Game.Text("HeroTypeText").text);
        Assert.Equal(Color.green, Game.Text("HeroTypeText").color);
        Assert.True(Game.Shown("BuyLegendary"));
        game.Host.Drag(4800);
        game.Click("Select");
        Assert.Equal(2, GameManager.ChrIndex);
        Assert.False(Game.Shown("HeroSelectionPanel"));
        Assert.Equal(Scenes.HeroNames[2] + "(Clone)", game.Player.currentBody.name);
    }

    [Fact]
    public void A_legendary_hero_is_refused_unpaid_and_unlocked_when_paid()
    {
        using var game = new Game();
        game.Click("Heroes");
        // Dragging -200 per card for 26 cards reaches hero 26.
        game.Host.Drag(-200 * 26);
        game.Click("BuyLegendary");
        Assert.Contains("Store: purchase of hero_rich not paid", game.Log);
        Assert.False(GameManager.CharacterArray[26]);
        IAPManager.Instance.ProcessPurchase(Paid("hero_rich"));
        Assert.True(GameManager.CharacterArray[26]);
        Assert.True(ScrollSnapRect.Instance.HeroArray[26].isBought);
        Assert.True(ScrollSnapRect.Instance.HeroArray[26].transform.GetChild(0).gameObject.activeSelf);
        // The unlock is saved as bit 26 of the CharacterArray mask.
        Assert.NotEqual(0, ObscuredPrefs.GetInt("CharacterArray") & 1 << 26);
    }

    [Fact]
    public void The_gacha_charges_gold_unlocks_a_hero_and_goes_back()
    {
        // With 2500 gold, the draw costs 1000 and leaves 1500, and the Draw button stays locked
        // while the draw runs and again after it ends.
        using var game = new Game(() => ObscuredPrefs.SetInt("Gold", 2500));
        game.Click("Gacha");
        game.Host.Frames(2);
        Assert.Equal("Gacha", Engine.ActiveScene);
        Assert.Contains("interstitial", game.Log);
        game.Click("Draw");
        Assert.False(game.Host.Click("Draw"));
        Assert.Equal(1500, GameManager.Gold);
        game.Host.Frames(160);
        int drawn = GameManager.ChrIndex;
        Assert.InRange(drawn, 1, 25);
        Assert.True(GameManager.CharacterArray[drawn]);
        Assert.Equal(Scenes.HeroNames[drawn], Game.Text("NameText").text);
        // Drawn heroes from 20 up are shown in yellow, the others in white.
        Assert.Equal(drawn >= 20 ? Color.yellow : Color.white, Game.Text("TypeText").color);
        Assert.Equal(100d, PlayGamesPlatform.Achievements["CgkIityt-dkHEAIQBw"]);
        Assert.False(game.Host.Click("Draw"));
        game.Click("Back");
        game.Host.Frames(2);
        Assert.Equal("Game", Engine.ActiveScene);
        // Going back to the Game scene saves the charged gold.
        Assert.Equal(1500, ObscuredPrefs.GetInt("Gold"));
    }

    [Fact]
    public void Below_the_cost_the_gacha_button_does_nothing()
    {
        using var game = new Game(() => ObscuredPrefs.SetInt("Gold", 999));
        // At 999 gold, one short of the 1000 cost, the Gacha button refuses the click and the
        // scene stays.
        Assert.False(game.Host.Click("Gacha"));
        game.Host.Frames(2);
        Assert.Equal("Game", Engine.ActiveScene);
        Assert.Equal("Need 1000 Coin", Game.Text("GachaText").text);
    }

    [Fact]
    public void Pause_sound_toggles_tutorial_credits_and_quit()
    {
        using var game = new Game();
        game.Click("Pause");
        // Pause stops time by setting timeScale to 0, and Resume sets it back to 1.
        Assert.Equal(0, Time.timeScale);
        game.Click("BGM");
        Assert.False(GameManager.BGMOn);
        Assert.False(SoundManager.Instance.bgmParent.GetComponent<AudioSource>().isPlaying);
        game.Click("SFX");
        Assert.False(GameManager.SFXOn);
        game.Click("Tutorial");
        game.Click("TutorialClose");
        game.Click("Credits");
        Assert.True(Game.Shown("CreditPanel"));
        game.Click("CreditsClose");
        game.Click("Resume");
        Assert.Equal(1, Time.timeScale);
        game.Host.Key(KeyCode.Escape);
        Assert.True(Game.Shown("QuitPanel"));
        game.Click("QuitNo");
        game.Host.Key(KeyCode.Escape);
        game.Click("QuitYes");
        Assert.True(Engine.QuitRequested);
        // The music toggle is saved, so BGMOn reads 0 rather than its default of 1.
        Assert.Equal(0, ObscuredPrefs.GetInt("BGMOn", 1));
    }

    [Fact]
    public void The_first_round_clears_the_first_visit_for_good()
    {
        using var game = new Game();
        // An empty save counts as a first visit; starting a round clears the flag and saves it as
        // false.
        Assert.True(GameManager.FirstVisit);
        game.StartRound();
        Assert.False(GameManager.FirstVisit);
        Assert.False(ObscuredPrefs.GetBool("FirstVisit", true));
    }

    [Fact]
    public void In_test_mode_the_tutorial_holds_the_round_until_it_is_closed()
    {
        // In test mode every hero is owned. The first-visit tutorial stops time, so 120 frames
        // pass without the round starting, and closing it lets the round begin within 61 frames.
        using var game = new Game(testMode: true);
        Assert.All(GameManager.CharacterArray, Assert.True);
        game.StartRound();
        Assert.True(Game.Shown("FirstVisitTutorialPanel"));
        Assert.Equal(0, Time.timeScale);
        game.Host.Frames(120);
        Assert.False(GameManager.gameStarted);
        game.Click("FirstVisitClose");
        game.Host.Frames(61);
        Assert.True(GameManager.gameStarted);
    }

    [Fact]
    public void The_page_and_rating_links_open()
    {
        using var game = new Game();
        // Link buttons log their target as "OpenURL: " followed by the address.
        game.Click("Page");
        game.Click("Rate");
        Assert.Contains("OpenURL: https://www.facebook.com/taltatix/", game.Log);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.jump", game.Log);
    }

    [Fact]
    public void Sign_in_at_launch_then_leaderboard_and_achievements_screens()
    {
        using var game = new Game();
        // Sign-in happens during launch, before any click.
        Assert.True(Social.localUser.authenticated);
        game.Click("Leaderboard");
        game.Click("Achievements");
        Assert.Contains("Leaderboard CgkIityt-dkHEAIQAQ", game.Log);
        Assert.Contains("Achievements:", game.Log);
    }

    [Fact]
    public void Cross_promotion_is_fetched_shown_and_opens_the_market()
    {
        // A local server answers the cross-promotion request. The stub WWW finishes on the thread
        // pool, so the loop sleeps 10 ms between frames, up to 300 times, until the banner texture
        // arrives.
        var server = new CrossPromotionServer();
        server.Start();
        try
        {
            using var game = new Game(crossUrl: server.Url);
            RawImage banner = GameObject.Find("CrossPromotionPanel").GetComponent<RawImage>();
            for (int i = 0; i < 300 && banner.texture == null; i++) { System.Threading.Thread.Sleep(10); game.Host.Frames(1); }
            Assert.Equal(2, banner.texture.width);
            // Showing the promotion resets its count to 3; clicking opens a market link and the
            // panel hides within 31 frames.
            Assert.Equal(3, GameManager.CurrentCrossMarketingCount);
            game.Click("CrossPromotion");
            Assert.Contains("OpenURL: market://details?id=", game.Log);
            game.Host.Frames(31);
            Assert.False(Game.Shown("CrossPromotionPanel"));
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void An_unreachable_cross_promotion_server_is_logged_and_the_game_goes_on()
    {
        using var game = new Game();
        // With no server given, the request fails and the failure is logged as "WWW Error" while
        // the game keeps running.
        for (int i = 0; i < 300 && !game.Log.Contains("WWW Error"); i++) { System.Threading.Thread.Sleep(10); game.Host.Frames(1); }
        Assert.Contains("WWW Error", game.Log);
        game.StartRound();
        Assert.True(GameManager.gameStarted);
    }

    [Fact]
    public void Saved_progress_survives_a_restart()
    {
        // A unique temp path keeps the save file apart from other runs; the file is deleted at the
        // end.
        string path = Path.Combine(Path.GetTempPath(), "game-restart-" + System.Guid.NewGuid() + ".json");
        int gold;
        using (var game = new Game(savePath: path))
        {
            game.Click("FreeGold");
            gold = GameManager.Gold;
            game.Host.Key(KeyCode.Escape);
            game.Click("QuitYes");
        }
        // Zeroing Gold between launches proves the second Game reads it back from the file.
        GameManager.Gold = 0;
        using (new Game(savePath: path))
        {
            Assert.Equal(gold, GameManager.Gold);
            Assert.Equal(4, GameManager.CurrentADSCount);
        }
        File.Delete(path);
    }

    [Fact]
    public void Restore_purchases_is_refused_on_android()
    {
        using var game = new Game();
        game.Click("Shop");
        game.Click("Restore");
        // Restore is refused because the current platform is reported as Android.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", game.Log);
    }
}
