/*
 * Follows a level from loading to death: the asset-bundle download with its progress text, the
 * return to the menu, pause and HUD, rewarded video, changing car or map from the pause menu,
 * respawn, damage, slow motion and nitro. The drive, crash and part commands set speed and
 * contacts directly, and results are read through Play's helpers and the printed log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    [Fact]
    public void LoadingDownloadsTheLevelsBundleWithProgressAndTheMenuComesWithoutOne()
    {
        Game game = Play.ToMapSelect();
        game.Command("click PlayButton");
        string progress = "";
        // Frames are stepped by hand, up to 60, while the loading scene is active. The last
        // progress text seen is kept, because that object disappears once the level opens.
        for (int i = 0; i < 60 && SceneManager.GetActiveScene().name == "LoadScene"; i++)
        {
            if (Play.Active("_loadingText")) progress = Play.Text("_loadingText");
            Engine.Frame();
        }
        Assert.Matches(@"^Downloading the level \(\d\.\d\d mb / 0\.13 mb\)$", progress);
        Assert.Equal("Crash_level_0", SceneManager.GetActiveScene().name);
        // One more frame lets the car spawn after the scene switch.
        Engine.Frame();
        Assert.NotNull(Play.Car);

        game.Command("key Escape");
        game.Command("click LoadMainMenu");
        Assert.Equal("LoadScene", SceneManager.GetActiveScene().name);
        game.Command("wait 0.5");
        Assert.Equal("start", SceneManager.GetActiveScene().name);
        // Only one AssetBundlePath line is logged, from the level; the menu load through LoadScene
        // adds none.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Play.Log, "AssetBundlePath"));
    }

    [Fact]
    public void LevelMissingFromTheManifestStaysOnTheLoadingScreen()
    {
        Game game = Play.ToMenu();
        // Queuing a level that has no bundle keeps the loader on LoadScene, and it logs the
        // missing bundle under a lower-cased name.
        GameControllers.NextScene = "Crash_level_99";
        SceneManager.LoadScene("LoadScene");
        game.Command("wait 2");
        Assert.Equal("LoadScene", SceneManager.GetActiveScene().name);
        Assert.Contains("There is no asset bundle crash_level_99", Play.Log);
    }

    [Fact]
    public void EscapePausesAndResumesAndTheHudShowsSpeedGearAndEarnings()
    {
        Game game = Play.ToLevel();
        game.Command("key Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Play.Active("PausePanel"));
        game.Command("key Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Play.Active("PausePanel"));

        game.Command("drive 45");
        Assert.Equal("45", Play.Text("SpeedText"));
        // At speed 45 the gear shows 3; at -5 the speed shows 5 and the gear shows R.
        Assert.Equal("3", Play.Text("TurnText"));
        game.Command("drive -5");
        Assert.Equal("5", Play.Text("SpeedText"));
        Assert.Equal("R", Play.Text("TurnText"));

        int money = PlayerPrefs.GetInt("money");
        game.Command("crash Terrain 30");
        // A terrain crash at 30 earns $15, which is shown with the add_money animation and added
        // to the saved balance.
        Assert.Equal("+$15", Play.Text("plusMoneyText"));
        Assert.Equal("add_money", GameObject.Find("plusMoneyText").GetComponent<Animator>().state);
        Assert.Equal(money + 15, PlayerPrefs.GetInt("money"));
    }

    [Fact]
    public void RewardedVideoInGameMutesTheCarWhileShownAndPays()
    {
        Game game = Play.ToLevel();
        int money = PlayerPrefs.GetInt("money");
        AudioListener listener = Play.Car.GetComponentInChildren<AudioListener>();
        game.Command("key Escape");
        game.Command("click AddMoneyWindow");
        game.Command("click OnWatchAds");
        // The car's audio listener is off while the video shows and back on afterwards, once 1500
        // has been paid and the panel closed.
        Assert.False(listener.enabled);
        game.Command("wait 1.1");
        Assert.True(listener.enabled);
        Assert.Equal(money + 1500, PlayerPrefs.GetInt("money"));
        Assert.False(Play.Active("AddMoneyPanel"));
    }

    [Fact]
    public void ChangingCarInThePauseRespawnsItAndChangingMapOrRestartingReloads()
    {
        Game game = Play.ToLevel();
        // Car 1 is marked as owned (0), so the carousel can select it.
        PlayerPrefs.SetInt("BUYCARS1", 0);
        GameObject first = Play.Car;
        game.Command("key Escape");
        game.Command("click ChangeCarsButton");
        game.Command("wait 0.3");
        game.Command("click ArrowRight");
        game.Command("wait 0.5");
        game.Command("click PlayButton");
        // Choosing a car keeps the pause panel open and saves CARS as 1. A moment later the old
        // car is replaced by Car1(Clone).
        Assert.True(Play.Active("PausePanel"));
        Assert.Equal(1, PlayerPrefs.GetInt("CARS"));
        game.Command("wait 0.2");
        Assert.True(first == null);
        Assert.Equal("Car1(Clone)", Play.Car.name);

        // With ShowAdsShow at 3, restarting shows an interstitial before the level reloads.
        PlayerPrefs.SetInt("ShowAdsShow", 3);
        game.Command("click RestartButton");
        Assert.Equal("LoadScene", SceneManager.GetActiveScene().name);
        Assert.Contains("Ad: interstitial LoadGameScene", Play.Log);
        game.Command("wait 1.5");
        Assert.Equal("Crash_level_0", SceneManager.GetActiveScene().name);

        PlayerPrefs.SetInt("BUYMAPS1", 0);
        game.Command("key Escape");
        game.Command("click ChangeMapsButton");
        game.Command("wait 0.3");
        game.Command("click ArrowRight");
        game.Command("wait 0.5");
        game.Command("click PlayButton");
        game.Command("wait 1.5");
        Assert.Equal("Crash_level_1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RespawnPutsAFallenCarAtHeightZeroWithTheStandbyCameraOnlyBetween()
    {
        Game game = Play.ToLevel();
        Camera standby = GameObject.Find("CameraShould").GetComponent<Camera>();
        Assert.False(standby.enabled);
        Play.Car.transform.position = new Vector3(5, -3, 7);
        GameObject old = Play.Car;
        game.Command("key R");
        Assert.True(standby.enabled);
        game.Command("wait 0.2");
        Assert.False(standby.enabled);
        Assert.True(old == null);
        // The new car keeps the fallen car's x and z, with y set to 0, all four wheels and no
        // wheel debris.
        Assert.Equal(new Vector3(5, 0, 7), Play.Car.transform.position);
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("wheels").Length);
        Assert.Null(GameObject.Find("WheelDebris(Clone)"));
    }

    [Fact]
    public void HitsOnTerrainCostHpBreakWheelsAndLeadToSmokeCracksAndDeath()
    {
        Game game = Play.ToLevel();
        GameObject car = Play.Car;
        DamageManager1 damage = car.GetComponent<DamageManager1>();
        Material glass = car.transform.Find("Glass").GetComponent<Renderer>().materials[0];
        game.Command("crash Terrain 10");
        // A hit at 10 costs no HP and leaves the glass scale at 0.01. A hit at 20 costs 200, sets
        // the scale to 15 (cracks) and spawns an explosion.
        Assert.Equal(1000, damage.HP);
        Assert.Equal(0.01f, glass.textureScales["_MainTex"].x);
        game.Command("crash Terrain 20");
        Assert.Equal(800, damage.HP);
        Assert.Equal(15, glass.textureScales["_MainTex"].x);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));

        // HP runs 1000, then 800, then 500 after the hit at 30. That hit also breaks a wheel:
        // three Wheel children remain, one WheelCollider is disabled and debris is spawned.
        game.Command("crash Terrain 30");
        game.Command("wait 1.1");
        Assert.Equal(500, damage.HP);
        Assert.Equal(3, car.transform.Cast<Transform>().Count(t => t.name.StartsWith("Wheel")));
        Assert.Single(car.transform.Cast<Transform>().Select(t => t.GetComponent<WheelCollider>()), w => w != null && !w.enabled);
        Assert.NotNull(GameObject.Find("WheelDebris(Clone)"));
        Assert.False(Play.Active("Smoke"));

        // Smoke appears only after the hit at 31. The next hit leads to death, and its effect
        // appears once, between 4.8 and 5.8 seconds.
        game.Command("crash Terrain 31");
        Assert.True(Play.Active("Smoke"));
        game.Command("crash Terrain 20");
        game.Command("wait 4.8");
        Assert.Null(GameObject.Find("DeathEffect(Clone)"));
        game.Command("wait 1");
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "DeathEffect(Clone)");
    }

    [Fact]
    public void SlowModesCycleAndAutoModeSlowsNearTerrainAtSpeed()
    {
        Game game = Play.ToLevel();
        // SLOW starts at 1 and T steps it to 2. The button for the next mode is the one shown:
        // buttonslow2 in mode 1, buttonslow3 in mode 2.
        Assert.Equal(1, PlayerPrefs.GetInt("SLOW"));
        Assert.True(Play.Active("buttonslow2"));
        game.Command("key T");
        Assert.Equal(2, PlayerPrefs.GetInt("SLOW"));
        Assert.True(Play.Active("buttonslow3") && !Play.Active("buttonslow2"));
        game.Command("drive 10");
        Assert.Equal(1, Time.timeScale);
        // In mode 2, touching cars at speed 30 slows time to 0.1, and parting from them restores
        // it.
        game.Command("crash cars 30");
        Assert.Equal(0.1f, Time.timeScale, 3);
        game.Command("part cars");
        Assert.Equal(1, Time.timeScale);
        game.Command("enter Teleport ParkedCar");
        Assert.Equal(GameObject.Find("TeleportTarget").transform.position, GameObject.Find("ParkedCar").transform.position);
        // With the parked car moved onto TeleportTarget, driving at 30 slows time without any
        // contact.
        game.Command("drive 30");
        Assert.Equal(0.1f, Time.timeScale, 3);
        // Near the wall's end, or farther from it than all rays but the middle one reach, time
        // still slows.
        Play.Car.transform.position = new Vector3(-98, 0.5f, 0);
        game.Command("drive 30");
        Assert.Equal(0.1f, Time.timeScale, 3);
        Play.Car.transform.position = new Vector3(0, 0.5f, -11.5f);
        game.Command("drive 30");
        Assert.Equal(0.1f, Time.timeScale, 3);
        // Mode 0 keeps time slowed even at speed 0; back in mode 1, time stays at 1 at speed 30.
        game.Command("click buttonslow3");
        Assert.Equal(0, PlayerPrefs.GetInt("SLOW"));
        game.Command("drive 0");
        Assert.Equal(0.1f, Time.timeScale, 3);
        game.Command("click buttonslow1");
        Assert.Equal(1, PlayerPrefs.GetInt("SLOW"));
        game.Command("drive 30");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NitroPushesTheCarUntilTheMeterIsEmptyThenRefillsSlower()
    {
        Game game = Play.ToLevel();
        Image meter = GameObject.Find("nitroValue").GetComponent<Image>();
        // Pressing Nitro shows the Nitro effect and pushes the car forward along z.
        game.Command("click Nitro Full Big");
        Assert.True(Play.Active("Nitro"));
        Assert.True(Play.Car.GetComponent<Rigidbody>().velocity.z > 0);
        game.Command("wait 1");
        // The meter drains in about two seconds: it is half full at 1 second and empty by 2.1
        // seconds, when the push stops and the speed holds.
        Assert.Equal(0.5f, meter.fillAmount, 1);
        game.Command("wait 1.1");
        Assert.False(Play.Active("Nitro"));
        float speed = Play.Car.GetComponent<Rigidbody>().velocity.z;
        game.Command("wait 1");
        Assert.Equal(speed, Play.Car.GetComponent<Rigidbody>().velocity.z);
        // A second after running out, the meter is back to about 5/6, yet pressing Nitro does not
        // fire it again.
        Assert.Equal(5f / 6, meter.fillAmount, 1);
        game.Command("click Nitro Full Big");
        Assert.False(Play.Active("Nitro"));
    }
}
