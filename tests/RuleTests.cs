/*
 * Theory cases check the numeric rules behind the jobs, mostly by seeding prefs and then calling
 * one game method directly, or a private one through reflection. These include prompt counts by
 * power, stamp grades and landing angles, height bonus, coin packs, achievement bands, gacha range
 * and colour, ad cooldown, cross-promotion timing and rich-hero gold. Each case reads the outcome
 * from the same statics, texts and log that the job tests use.
 */
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The rules the jobs rest on, related cases grouped.
public class RuleTests
{
    /// <summary>
    /// A wrong name makes GetMethod return null, so the call then throws instead of passing
    /// silently.
    /// </summary>
    static void Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);

    [Theory]
    [InlineData(16, 0, 1)]
    [InlineData(17, 0, 2)]
    [InlineData(42, 0, 3)]
    [InlineData(17, 28, 1)]
    [InlineData(0, 28, 1)]
    public void Prompts_are_queued_by_power_and_a_magician_gets_one_fewer(float power, int hero, int prompts)
    {
        // A mask of -1 sets every bit, so any hero index is owned. Power 16 gives one prompt, 17
        // gives two and 42 gives three. Hero 28 gets one fewer, yet never fewer than one (17 gives
        // 1, 0 gives 1), and each prompt gets one image.
        using var game = new Game(() => { ObscuredPrefs.SetInt("CharacterArray", -1); ObscuredPrefs.SetInt("ChrIndex", hero); });
        PlayerController.CurrentUpPow = power;
        MissionManager.Instance.ReceiveNewMission(0);
        Assert.Equal(prompts, MissionManager.currentMission.Count);
        Assert.Equal(prompts, MissionManager.currentImage.Count);
    }

    [Theory]
    [InlineData(5, true, false, 3, "Perfect")]
    [InlineData(6, true, false, 2, "Excellent")]
    [InlineData(30, true, false, 1, "Good")]
    [InlineData(5, false, false, 0, "Fail")]
    [InlineData(5, true, true, 3, "SexyPerfect")]
    [InlineData(20, false, true, 0, "Fail")]
    public void A_landing_stamp_is_graded_by_its_angle(int rotation, bool success, bool sexy, int bonus, string sprite)
    {
        using var game = new Game();
        // Rotations of 5, 6 and 30 grade as Perfect (3), Excellent (2) and Good (1). A failed
        // landing is Fail with no bonus even when sexy, and a successful sexy landing shows
        // SexyPerfect; the stamp hides within 61 frames.
        game.UI.CheckStamp(30, rotation, success, sexy);
        Assert.Equal(bonus, game.Player.randingBonus);
        Assert.Equal(sprite, game.UI.stamp.sprite.name);
        game.Host.Frames(61);
        Assert.False(game.UI.stamp.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(0, 0, true)]
    [InlineData(350, 0, true)]
    [InlineData(30, 0, true)]
    [InlineData(31, 0, false)]
    [InlineData(200, 0, false)]
    [InlineData(45, 27, true)]
    public void A_landing_angle_is_folded_to_its_tilt_from_upright(float angle, int hero, bool survives)
    {
        // The angle is folded to its tilt from upright: 350 counts as 10 and survives, 31 fails,
        // and 200 counts as 160 and fails. Hero 27 still survives at 45.
        using var game = new Game(() => { ObscuredPrefs.SetInt("CharacterArray", -1); ObscuredPrefs.SetInt("ChrIndex", hero); });
        game.StartRound();
        game.Player.ClearingMission = true;
        game.Player.transform.rotation = Quaternion.Euler(0, 0, angle);
        Call(game.Player, "CheckRotationAndJump");
        Assert.Equal(survives, GameManager.gameStarted);
        Assert.Equal(survives, PlayerController.CurrentUpPow > game.Player.StartUpPow);
    }

    [Theory]
    [InlineData(300, 4)]
    [InlineData(1000, 11)]
    public void The_height_bonus_is_capped(float height, float bonus)
    {
        using var game = new Game();
        // A height of 300 gives 4, and 1000 gives only 11, compared to three decimals.
        Assert.Equal(bonus, game.Player.UpBonus(height), 3);
    }

    [Theory]
    [InlineData("coin_1000", 1000, 10)]
    [InlineData("coin_2000", 2000, 15)]
    [InlineData("coin_5000", 5000, 20)]
    [InlineData("coin_12000", 12000, 30)]
    [InlineData("coin_9", 0, 0)]
    public void A_paid_coin_pack_grants_its_gold_and_flying_coins(string id, int gold, int coins)
    {
        using var game = new Game();
        // Packs of 1000, 2000, 5000 and 12000 gold send 10, 15, 20 and 30 flying coins. An unknown
        // id logs PURCHASE FAILED and grants nothing, and all coins are hidden within 100 frames.
        IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition(id, ProductType.Consumable))));
        Assert.Equal(gold, GameManager.Gold);
        Assert.Equal(coins, game.UI.callBackCoinParent.childCount);
        Assert.Equal(gold == 0, game.Log.Contains("PURCHASE FAILED"));
        game.Host.Frames(100);
        Transform flying = game.UI.callBackCoinParent;
        Assert.DoesNotContain(Enumerable.Range(0, coins), i => flying.GetChild(i).gameObject.activeSelf);
    }

    // Each band's achievement, lowest first; reaching a band grants every one below it too.
    static readonly string[] CharacterAchievements = { "CgkIityt-dkHEAIQBw", "CgkIityt-dkHEAIQCA", "CgkIityt-dkHEAIQCQ", "CgkIityt-dkHEAIQCg", "CgkIityt-dkHEAIQCw" };
    static readonly string[] ScoreAchievements = { "CgkIityt-dkHEAIQAg", "CgkIityt-dkHEAIQAw", "CgkIityt-dkHEAIQBA", "CgkIityt-dkHEAIQBQ", "CgkIityt-dkHEAIQBg" };

    [Theory]
    [InlineData(1, 0)]
    [InlineData(2, 1)]
    [InlineData(9, 2)]
    [InlineData(10, 3)]
    [InlineData(29, 4)]
    [InlineData(30, 5)]
    public void Character_achievements_follow_the_heroes_owned(int owned, int bands)
    {
        using var game = new Game();
        // Owning 1, 2, 9, 10, 29 and 30 heroes gives 0 to 5 bands. The arrays are listed in
        // ordinal order, so the sorted keys must equal a prefix of them.
        for (int i = 0; i < 30; i++) GameManager.CharacterArray[i] = i < owned;
        SocialPlatformManager.Instance.CheckCharacterAchivement();
        Assert.Equal(CharacterAchievements.Take(bands), PlayGamesPlatform.Achievements.Keys.OrderBy(k => k, System.StringComparer.Ordinal));
    }

    [Theory]
    [InlineData(99, 0)]
    [InlineData(100, 1)]
    [InlineData(999, 2)]
    [InlineData(1000, 3)]
    [InlineData(10000, 4)]
    [InlineData(100000, 5)]
    public void Score_achievements_follow_the_best_of_the_round(float best, int bands)
    {
        using var game = new Game();
        // Bests of 99, 100, 999, 1000, 10000 and 100000 give 0 to 5 bands.
        GameManager.CurrentBestPoint = best;
        SocialPlatformManager.Instance.CheckScoreAchivement();
        Assert.Equal(ScoreAchievements.Take(bands), PlayGamesPlatform.Achievements.Keys.OrderBy(k => k, System.StringComparer.Ordinal));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("LEGENDARY")]
    [InlineData("RARE")]
    public void A_draw_never_gives_the_first_hero_and_shows_its_rarity_colour(string type)
    {
        using var game = new Game(() => ObscuredPrefs.SetInt("Gold", 1000));
        game.Click("Gacha");
        game.Host.Frames(2);
        GachaController gc = Object.FindObjectsOfType<GachaController>().Single();
        if (type != null) foreach (GachaObject o in gc.gachaObjects) o.myType = type;
        // Two hundred direct draws must reach both 1 and 25, so hero 0 is never drawn and the
        // range is 1 to 25.
        var drawn = Enumerable.Range(0, 200).Select(_ => { gc.SetupGacha(); return GameManager.ChrIndex; }).ToList();
        Assert.Equal(1, drawn.Min());
        Assert.Equal(25, drawn.Max());
        // A forced type wins over the hero's own; RARE falls through to a default Color.
        Color expected = (type ?? Scenes.HeroType(drawn.Last())) switch
        {
            "NORMAL" => Color.white, "UNIQUE" => Color.yellow, "LEGENDARY" => Color.red, _ => new Color()
        };
        Assert.Equal(expected, Game.Text("TypeText").color);
    }

    [Theory]
    [InlineData(1, 0, true)]
    [InlineData(0, 0, true)]
    public void Each_game_over_counts_the_ad_cooldown_down_to_zero(int before, int after, bool offered)
    {
        using var game = new Game(() => ObscuredPrefs.SetInt("CurrentADSCount", before));
        // One frame after DeadOn, the cooldown drops by one and stops at zero, and the ad button
        // is enabled at zero.
        game.UI.DeadOn();
        game.Host.Frames(1);
        Assert.Equal(after, GameManager.CurrentADSCount);
        Assert.Equal(offered, game.UI.showADSButton.enabled);
    }

    [Theory]
    [InlineData(0, 2, true, 3)]
    [InlineData(0, 1, false, 0)]
    [InlineData(2, 2, false, 2)]
    public void The_cross_promotion_shows_by_its_count_once_the_countdown_reaches_zero(int savedIndex, int count, bool shown, int countAfter)
    {
        // The saved phase drops by one, floored at 0. At phase 0 a count of 2 shows the panel and
        // resets the count to 3, while a count of 1 only drops to 0; at phase 1 the count is left
        // alone.
        using var game = new Game(() => { ObscuredPrefs.SetInt("BigShownIndex", savedIndex); ObscuredPrefs.SetInt("CurrentCrossMarketingCount", count); });
        Assert.Equal((BigShownPhase)System.Math.Max(savedIndex - 1, 0), GameManager.BigShownIndex);
        Assert.Equal(shown, Game.Shown("CrossPromotionPanel"));
        Assert.Equal(countAfter, GameManager.CurrentCrossMarketingCount);
    }

    [Theory]
    [InlineData(0, 2, 2)]
    [InlineData(26, 2, 6)]
    public void A_rich_hero_gets_more_bonus_gold(int hero, int bonus, int gold)
    {
        using var game = new Game(() => { ObscuredPrefs.SetInt("CharacterArray", -1); ObscuredPrefs.SetInt("ChrIndex", hero); });
        // Hero 0 gets the bonus as given (2 gold), while hero 26 gets three times as much (6),
        // shown as "+6" a frame later.
        Call(game.Player, "BonusReturn", bonus);
        Assert.Equal(gold, GameManager.Gold);
        game.Host.Frames(1);
        Assert.Equal("+" + gold, Game.Text("CoinFadeText").text);
    }
}
