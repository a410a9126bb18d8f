/*
 * Drives the in-app donation scene through menu commands and checks what it shows: which tier
 * button looks pressed, the reward rows for a tier, how the donor form refuses and accepts a
 * message, and the donors list afterwards. Each test starts from a fresh game brought to the menu
 * by Play.ToMenu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class InAppTests
{
    /// <summary>
    /// Returns the tier button's sprite name, or null when its Image has no sprite, so the asserts
    /// can compare names such as "pressed" and "disabled".
    /// </summary>
    static string Sprite(int tier) { return GameObject.Find("ChangeDonatType(" + tier + ")").GetComponent<Image>().sprite?.name; }

    [Fact]
    public void TiersMarkOneButtonAndListTheCumulativeRewardsThenExitReturns()
    {
        Game game = Play.ToMenu();
        game.Command("click ToInAppSceneLoad");
        Assert.Equal("InApp", SceneManager.GetActiveScene().name);
        game.Command("wait 0.1");
        Assert.Equal("pressed", Sprite(0));
        Assert.Single(Object.FindObjectsOfType<Text>(), t => t.name == "RewardText");

        game.Command("click ChangeDonatType(3)");
        game.Command("wait 0.1");
        Assert.Equal("pressed", Sprite(3));
        Assert.Equal("disabled", Sprite(0));
        Assert.True(GameObject.Find("ChangeDonatType(3)").transform.Find("Line").gameObject.activeSelf);
        Assert.Equal("Your donation: $25", Play.Text("yourDonateText"));
        // Tier 0 showed a single reward row; tier 3 is expected to list six.
        string[] rows = Object.FindObjectsOfType<Text>().Where(t => t.name == "RewardText").Select(t => t.text).ToArray();
        Assert.Equal(6, rows.Length);
        Assert.Contains("A map named after you<color=#ff0000ff>*</color>", rows);
        Assert.Contains("A badge beside your name", rows);

        game.Command("click OpenCancelDialogue(true)");
        game.Command("click ExitScene");
        Assert.Equal("start", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DonorFormIsRefusedUntilFilledAndPaidThenTheDonorIsListedWithABadge()
    {
        Game game = Play.ToMenu();
        game.Command("click ToInAppSceneLoad");
        game.Command("wait 0.1");
        game.Command("click ChangeDonatType(4)");
        game.Command("click SendMessageToServer");
        Assert.Equal("Please fill in every field and make the donation first", Play.Text("messageText"));

        game.Command("input nameField Ann Lee");
        game.Command("input emailField ann@example.com");
        game.Command("input commentField Great game");
        game.Command("click SendMessageToServer");
        game.Command("wait 1");
        // Filled fields are still refused, because no donation has been paid yet.
        Assert.Equal("Please fill in every field and make the donation first", Play.Text("messageText"));

        // A purchase is unpaid until AnswerPaid(true); the answer is reset straight after so that
        // later purchases are unpaid again.
        game.Command("click iapButton");
        Assert.False(Play.Active("confirmPanel"));
        Store.AnswerPaid(true);
        game.Command("click iapButton");
        Store.AnswerPaid(false);
        Assert.True(Play.Active("confirmPanel"));
        game.Command("click SendMessageToServer");
        game.Command("wait 1");
        Assert.Equal("Thank you! Your message has been sent", Play.Text("messageText"));
        Assert.False(Play.Active("confirmPanel"));

        // Pointing ServerUrl at an address that does not answer makes the send fail, and the form
        // shows its retry message.
        InAppManager.ServerUrl = "http://127.0.0.1:1/";
        game.Command("click SendMessageToServer");
        game.Command("wait 1");
        Assert.Equal("Could not send the message. Try again later", Play.Text("messageText"));

        // The donors scene is opened from another fresh game, and the name sent earlier is listed
        // there with its Badge child active.
        Game again = Play.ToMenu();
        again.Command("click ToInAppDonatersSceneLoad");
        again.Command("wait 1");
        GameObject donor = Object.FindObjectsOfType<Text>().First(t => t.text == "Ann Lee").gameObject;
        Assert.True(donor.transform.Find("Badge").gameObject.activeSelf);
    }
}
