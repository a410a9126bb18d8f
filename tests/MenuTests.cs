/*
 * Walks the main menu: first-launch money and sound, the car and map carousels with buying and
 * playing, Back and Escape, tinted windows and a cheat sequence, the mixer switches, ads, store
 * purchases and the shaded localized label. Every test starts from Play.ToMenu, which gives a
 * fresh game with the tutorial declined, so money starts at 3000.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void FirstLaunchShowsCoinsAndPricesWithSoundOn()
    {
        Game game = Play.ToMenu();
        Assert.Equal("$3000", Play.Text("currentMoney"));
        Assert.Equal(1, PlayerPrefs.GetInt("SOUND"));
        Assert.Equal(1, PlayerPrefs.GetInt("VOLUME"));
        Assert.True(Play.Active("SoundOn"));
        Assert.True(GameObject.Find("MenuCamera").GetComponent<AudioListener>().enabled);
        game.Command("click NextButton");
        game.Command("wait 0.5");
        // The first car's price label reads $1000, matching the seeded BUYCARS0.
        Assert.Equal("$1000", Play.Text("Price"));
    }

    [Fact]
    public void NextBuyPlayAndPlayAgainLoadTheChosenLevel()
    {
        Game game = Play.ToMenu();
        game.Command("click NextButton");
        game.Command("wait 0.5");
        // Buying the first car lets Play open the map select, and Escape there returns to the car
        // select.
        game.Command("click BuyButton");
        game.Command("click PlayButton");
        game.Command("wait 0.5");
        Assert.True(Play.Active("MapSelectPanel"));
        game.Command("key Escape");
        Assert.True(Play.Active("CarSelectPanel"));
        game.Command("click PlayButton");
        game.Command("wait 0.5");
        // Play on the map select loads LoadScene with level 0 queued and car 0 saved.
        game.Command("click PlayButton");
        Assert.Equal("LoadScene", SceneManager.GetActiveScene().name);
        Assert.Equal("Crash_level_0", GameControllers.NextScene);
        Assert.Equal(0, PlayerPrefs.GetInt("CARS"));
    }

    [Fact]
    public void BackStepsToTheMainMenuAndEscapeThereQuits()
    {
        Game game = Play.ToMenu();
        game.Command("click NextButton");
        game.Command("click BackButton");
        Assert.True(Play.Active("NextButton"));
        Assert.False(Play.Active("CarSelectPanel"));
        Assert.False(game.Ended);
        // Back from the car select returns to the main menu, where Escape ends the game.
        game.Command("key Escape");
        Assert.True(game.Ended);
    }

    [Fact]
    public void WindowsOpenOverTintAndTheCheatSequenceRollsTheCounter()
    {
        Game game = Play.ToMenu();
        // Sound, music and info followed by Escape form the cheat sequence, which adds 100000 to
        // the saved money at once.
        game.Command("click soundButton");
        game.Command("click musicButton");
        game.Command("click InfoPanelShow");
        Assert.True(Play.Active("InfoPanel"));
        game.Command("key Escape");
        Assert.Equal(103000, PlayerPrefs.GetInt("money"));
        game.Command("wait 0.5");
        // The displayed amount counts up: at half a second it lies strictly between the old and
        // new sums, and by 1.1 seconds it shows $103000.
        int shown = int.Parse(Play.Text("currentMoney").Substring(1));
        Assert.InRange(shown, 3001, 102999);
        game.Command("wait 0.6");
        Assert.Equal("$103000", Play.Text("currentMoney"));

        game.Command("click AddMoneyWindow");
        Assert.True(Play.Active("Tint") && Play.Active("AddMoneyPanel"));
        game.Command("key Escape");
        Assert.False(Play.Active("Tint") || Play.Active("AddMoneyPanel"));
    }

    [Fact]
    public void CarouselMovesBuysAndAsksForMoneyWhenShort()
    {
        Game game = Play.ToMenu();
        game.Command("click NextButton");
        game.Command("wait 0.3");
        game.Command("click ArrowRight");
        game.Command("wait 0.5");
        // The right arrow shows car 1 at $2500; dragging by -100 moves one car further, to $4200.
        Assert.Equal("$2500", Play.Text("Price"));
        game.Command("drag -100");
        game.Command("wait 0.5");
        Assert.Equal("$4200", Play.Text("Price"));

        game.Command("click BuyButton");
        Assert.True(Play.Active("AddMoneyPanel"));
        // $4200 against $3000 leaves a shortfall of $1200.
        Assert.Equal("Not enough money: $1200", Play.Text("enoughMoneyText"));
        game.Command("key Escape");

        game.Command("click ArrowLeft");
        game.Command("wait 0.5");
        game.Command("click BuyButton");
        // Buying car 1 takes 2500 of the 3000, leaving 500, and saves BUYCARS1 as 0, meaning
        // owned.
        Assert.Equal(500, PlayerPrefs.GetInt("money"));
        Assert.Equal(0, PlayerPrefs.GetInt("BUYCARS1"));
        game.Command("wait 0.5");
        Assert.True(Play.Active("Selected"));
        RectTransform car1 = (RectTransform)GameObject.Find("Car1").transform;
        // After the purchase the carousel centres car 1 at x 0, with car 2 one card width plus 30
        // to its right.
        Assert.Equal(0, car1.anchoredPosition.x, 1);
        Assert.Equal(car1.rect.width + 30, ((RectTransform)GameObject.Find("Car2").transform).anchoredPosition.x, 1);
        game.Command("click Car1");
        Assert.Equal(1, PlayerPrefs.GetInt("CARS"));

        PlayerPrefs.SetInt("money", 103000);
        game.Command("wait 2");
        // With money topped up, eight steps right, then Buy and Play, save MAPS as 8.
        for (int i = 0; i < 8; i++)
        {
            game.Command("click ArrowRight");
            game.Command("wait 0.3");
        }
        game.Command("wait 0.3");
        game.Command("click BuyButton");
        game.Command("click PlayButton");
        Assert.Equal(8, PlayerPrefs.GetInt("MAPS"));
    }

    [Fact]
    public void LockedMapCannotBePlayed()
    {
        Game game = Play.ToMapSelect();
        game.Command("click ArrowRight");
        game.Command("wait 0.5");
        // Select returns false for a map that is not owned, and Buy is shown instead of Play.
        Assert.False(GameObject.Find("MapSelectPanel").GetComponent<Carousel>().Select());
        Assert.True(Play.Active("BuyButton"));
        Assert.False(Play.Active("PlayButton"));
    }

    [Fact]
    public void SoundAndMusicSwitchesSetTheMixer()
    {
        Game game = Play.ToMenu();
        AudioMixer mixer = GameControllers.instance.masterMixer;
        game.Command("click soundButton");
        mixer.GetFloat("SoundEfx", out float sound);
        // Switching a channel off sets its mixer level to -80 and hides the On image; switching it
        // on sets 0. The music level is also saved to prefs.
        Assert.Equal(-80, sound);
        Assert.True(GameObject.Find("soundButton").GetComponent<Image>().enabled);
        Assert.False(GameObject.Find("soundButton").transform.Find("On").GetComponent<Image>().enabled);
        game.Command("click soundButton");
        mixer.GetFloat("SoundEfx", out sound);
        Assert.Equal(0, sound);
        Assert.True(GameObject.Find("soundButton").transform.Find("On").GetComponent<Image>().enabled);

        game.Command("click musicButton");
        mixer.GetFloat("MusicEfx", out float music);
        Assert.Equal(-80, music);
        Assert.Equal(-80, PlayerPrefs.GetInt("music"));
    }

    [Fact]
    public void InterstitialOncePerStateAndRewardedVideoPays()
    {
        Game game = Play.ToMenu();
        game.Command("click NextButton");
        game.Command("wait 1.1");
        // The first visit to the car select logs an interstitial under that state's name, followed
        // by its Shown and Closed events.
        Assert.Contains("Ad: interstitial SelectCar", Play.Log);
        Assert.Contains("Advertising Type=Interstitial, Event=Shown", Play.Log);
        game.Command("wait 1");
        Assert.Contains("Advertising Type=Interstitial, Event=Closed", Play.Log);
        game.Command("click BackButton");
        game.Command("click NextButton");
        game.Command("wait 1.1");
        // A second visit to the same state adds no further interstitial.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Play.Log, "Ad: interstitial"));

        game.Command("click AddMoneyWindow");
        game.Command("click OnWatchAds");
        game.Command("wait 1.1");
        Assert.Equal(4500, PlayerPrefs.GetInt("money"));
        Assert.False(Play.Active("AddMoneyPanel"));
    }

    [Fact]
    public void PurchasesAreUnpaidUnlessTheStoreAnswersPaid()
    {
        Game game = Play.ToMenu();
        game.Command("click AddMoneyWindow");
        game.Command("click OnPurchaseAddMoneyComplete");
        Assert.Equal(3000, PlayerPrefs.GetInt("money"));
        Assert.Contains("Purchase add_money: unpaid", Play.Log);

        Store.AnswerPaid(true);
        game.Command("click OnPurchaseAddMoneyComplete");
        // With a paid answer, add_money raises 3000 to 18000, and disabling ads adds 5000 more and
        // hides its button.
        Assert.Equal(18000, PlayerPrefs.GetInt("money"));
        game.Command("click DisableAdsButton");
        game.Command("click OnPurchaseDisableAdsComplete");
        Store.AnswerPaid(false);
        Assert.Equal(23000, PlayerPrefs.GetInt("money"));
        Assert.False(Play.Active("DisableAdsButton"));
        Assert.True(AdManager.NoAdsBuyed);

        game.Command("click NextButton");
        game.Command("wait 1.1");
        // Once ads are disabled, the car select shows no interstitial.
        Assert.DoesNotContain("Ad: interstitial", Play.Log);
    }

    [Fact]
    public void LabelIsLocalizedShadedByHeightAndTakesThePressedColour()
    {
        Game game = Play.ToMenu();
        Text label = GameObject.Find("next_text").GetComponent<Text>();
        Gradient gradient = label.GetComponent<Gradient>();
        Assert.Equal("Next", label.text);
        Assert.NotNull(GameObject.Find("NextButton").GetComponent<ColorChange>());
        // The Gradient shades by height: vertex 0 takes the bottom colour and vertex 1 the top
        // colour, compared here on green.
        Assert.Equal(gradient.bottomColor.g, label.vertices[0].color.g);
        Assert.Equal(gradient.topColor.g, label.vertices[1].color.g);

        // Pointer down recolours every vertex to newColor; pointer up brings the top colour back.
        Engine.Pointer<IPointerDownHandler>(GameObject.Find("NextButton"), (h, d) => h.OnPointerDown(d));
        game.Command("wait 0.1");
        Assert.Equal((Color32)gradient.newColor, label.vertices[1].color);
        Assert.Equal((Color32)gradient.newColor, label.vertices[0].color);
        Engine.Pointer<IPointerUpHandler>(GameObject.Find("NextButton"), (h, d) => h.OnPointerUp(d));
        game.Command("wait 0.1");
        Assert.Equal(gradient.topColor.g, label.vertices[1].color.g);
    }
}
