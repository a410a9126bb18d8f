/*
 * Runs a donation screen. Choosing a tier highlights its button, points the IAP button at that
 * tier's product id and rebuilds a list of localized perk texts. A completed purchase stores its
 * transaction id and opens a confirm panel. There the donor's name, email and comment are posted
 * to the server with the tier index and app identifier. When GameControllers.instance.Donaters is
 * set, Start also downloads the donor list and adds one entry per donor. The shared index type
 * selects from both donatsProduct and donats, so those arrays must keep the same order and length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using CnControls;
using System;
using UnityEngine.Purchasing.Security;

public class InAppManager : MonoBehaviour
{
    public GameObject exitPanel;
    public GameObject confirmPanel;
    public Transform inAppButtonPanel;
    /// <summary>
    /// Index of the selected tier, which is also the child index of its button under
    /// inAppButtonPanel; it starts at 0.
    /// </summary>
    private int type;
    /// <summary>
    /// Store product ids in tier order, parallel to donats.
    /// </summary>
    private string[] donatsProduct =
    {
        "donat_dollar",
        "donat_5_dollar",
        "donat_10_dollar",
        "donat_25_dollar",
        "donat_50_dollar",
        "donat_100_dollar"
    };
    /// <summary>
    /// Filled by OnPurchaseComplete and sent with the donor form.
    /// </summary>
    private string transactionId;
    public InputField nameField;
    public InputField emailField;
    public InputField commentField;
    public Transform donatTypeTransform;
    public GameObject donatTypeTextPrefab;
    public IAPButton iapButton;
    /// <summary>
    /// Localization keys for each tier's perk text, in the same order as donatsProduct.
    /// </summary>
    private string[] donats =
    {
        "dollar_donate_text",
        "5dollar_donate_text",
        "10dollar_donate_text",
        "25dollar_donate_text",
        "50dollar_donate_text",
        "100dollar_donate_text"
    };
    public Text messageText;
    public Text yourDonateText;
    public GameObject messagePanel;
    [Header("Список")]
    public GameObject donatorPanel;
    public Transform donaterTransform;
    public GameObject donator;
    public DonaterObject donaters;
    /// <summary>
    /// Base address; Send appends api.php and GetDonat appends donat.php.
    /// </summary>
    public static string ServerUrl = "https://donations.example/";
    void Start()
    {
        inAppButtonPanel.GetChild(type).GetComponent<Image>().sprite = inAppButtonPanel.GetChild(type).GetComponent<Button>().spriteState.pressedSprite;
        inAppButtonPanel.GetChild(type).Find("Line").gameObject.SetActive(true);
        // Texts are loaded before ChangeDonatType(0), which reads localized words.
        GameControllers.instance.LoadAllText();
        ChangeDonatType(0);
        exitPanel.SetActive(false);
        confirmPanel.SetActive(false);
        messagePanel.SetActive(false);
        donatorPanel.SetActive(GameControllers.instance.Donaters);
        if (GameControllers.instance.Donaters)
        {
            GetDonaters();
        }
    }

    public void ChangeDonatType(int donatType)
    {
        // An index at or past the number of tiers is ignored and leaves the screen unchanged.
        if (donatType < donats.Length)
        {
            // Only children that carry an Image are destroyed, so other children of
            // donatTypeTransform stay in place.
            foreach (Transform child in donatTypeTransform)
            {
                if (child.gameObject.GetComponent<Image>())
                {
                    Destroy(child.gameObject);
                }
            }
            // The old button is reset to its disabled sprite and its Line marker is hidden before
            // type changes.
            inAppButtonPanel.GetChild(type).GetComponent<Image>().sprite = inAppButtonPanel.GetChild(type).GetComponent<Button>().spriteState.disabledSprite;
            inAppButtonPanel.GetChild(type).Find("Line").gameObject.SetActive(false);
            type = donatType;
            inAppButtonPanel.GetChild(type).GetComponent<Image>().sprite = inAppButtonPanel.GetChild(type).GetComponent<Button>().spriteState.pressedSprite;
            inAppButtonPanel.GetChild(type).Find("Line").gameObject.SetActive(true);
            iapButton.productId = donatsProduct[type];
            // Maps index to dollars: 0→1, 1→5, 2→10, 3→25, 4→50, anything else →100; for example,
            // type 3 shows "$25".
            yourDonateText.text = GameControllers.instance.GetWordOfCurrentLanguage("your_award_sum_text") + " $" + (type == 0 ? 1 : type == 1 ? 5 : type == 2 ? 10 : type == 3 ? 25 : type == 4 ? 50 : 100).ToString();
            // Perks add up: type 2 lists the texts of tiers 0 and 1, then its own.
            for (int i = 0; i < type; i++)
            {
                // Each '*' is wrapped in a red rich-text tag, and the text is split on '+', so
                // "a+b" gives two separate prefab lines.
                string[] textSplit = GameControllers.instance.GetWordOfCurrentLanguage(donats[i]).Replace("*", "<color=#ff0000ff>*</color>").Split(new char[] { '+' });
                foreach (string s in textSplit)
                {
                    Instantiate(donatTypeTextPrefab, donatTypeTransform).GetComponentInChildren<Text>().text = s;
                }
            }
            string[] ownTexts = GameControllers.instance.GetWordOfCurrentLanguage(donats[type]).Replace("*", "<color=#ff0000ff>*</color>").Split(new char[] { '+' });
            foreach (string s in ownTexts)
            {
                Instantiate(donatTypeTextPrefab, donatTypeTransform).GetComponentInChildren<Text>().text = s;
            }
        }
    }

    public void OpenCancelDialogue(bool open)
    {
        exitPanel.SetActive(open);
    }

    public void ExitScene()
    {
        GameControllers.instance.ToLastScene();
    }

    /// <summary>
    /// Stops with a "not filled" message if any field is empty; nothing is sent in that case.
    /// </summary>
    public void SendMessageToServer()
    {
        WWWForm form = new WWWForm();
        if (nameField.text == string.Empty || emailField.text == string.Empty || commentField.text == string.Empty)
        {
            messagePanel.SetActive(true);
            messageText.text = GameControllers.instance.GetWordOfCurrentLanguage("message_text_not_fill");
            return;
        }
        form.AddField("name", nameField.text);
        form.AddField("email", emailField.text);
        form.AddField("comment", commentField.text);
        // Sends the tier index, not the dollar amount.
        form.AddField("type", type);
        form.AddField("transaction_id", transactionId);
        form.AddField("bundle", Application.identifier);
        StartCoroutine(Send(form));
    }

    /// <summary>
    /// Keeps the purchase's transaction id for the later form and opens the panel where the donor
    /// details are entered.
    /// </summary>
    public void OnPurchaseComplete(Product product)
    {
        transactionId = product.transactionID;
        confirmPanel.SetActive(true);
    }

    /// <summary>
    /// Waits for the POST to finish. A network error or any unrecognized reply shows the generic
    /// error. Only "ok|ok" closes the confirm panel, so the user can send again after a failure.
    /// </summary>
    IEnumerator Send(WWWForm form)
    {
        WWW www = new WWW(ServerUrl + "api.php", form);
        yield return www;
        messagePanel.SetActive(true);
        if (!string.IsNullOrEmpty(www.error))
        {
            messageText.text = GameControllers.instance.GetWordOfCurrentLanguage("message_text_error");
            Debug.Log("Error:" + www.error);
        }
        else
        {
            messagePanel.SetActive(true);
            // The reply must match one of these strings exactly; anything else falls to the
            // default case.
            switch (www.text)
            {
                case "ok|ok":
                    messageText.text = GameControllers.instance.GetWordOfCurrentLanguage("message_text_success");
                    confirmPanel.SetActive(false);
                    break;
                case "error|No name":
                case "error|No email":
                case "error|No bundle":
                case "error|No type":
                case "error|No transaction_id":
                case "error|No comment":
                    messageText.text = GameControllers.instance.GetWordOfCurrentLanguage("message_text_not_fill");
                    break;
                default:
                    messageText.text = GameControllers.instance.GetWordOfCurrentLanguage("message_text_error");
                    break;
            }
        }
        www.Dispose();
    }

    public void CloseMessagePanel()
    {
        messagePanel.SetActive(false);
    }

    public void OpenInfoPanel()
    {
        messagePanel.SetActive(true);
        messageText.text = GameControllers.instance.GetWordOfCurrentLanguage("message_text_success");
    }

    /// <summary>
    /// Opens the donor panel and requests the donor list for this app's bundle identifier.
    /// </summary>
    public void GetDonaters()
    {
        donatorPanel.SetActive(true);
        WWWForm form = new WWWForm();
        form.AddField("bundle", Application.identifier);
        StartCoroutine(GetDonat(form));
    }

    IEnumerator GetDonat(WWWForm form)
    {
        WWW www = new WWW(ServerUrl + "donat.php", form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Error:" + www.error);
        }
        else
        {
            // The reply is expected as JSON with success, message and a data array of name/type
            // objects, matching DonaterObject.
            donaters = JsonUtility.FromJson<DonaterObject>(www.text);
            if (donaters.success && donaters.data != null)
            {
                // Entries are appended; existing children of donaterTransform are not removed
                // here.
                foreach (Donater d in donaters.data)
                {
                    GameObject go = Instantiate(donator, donaterTransform);
                    go.GetComponentInChildren<Text>().text = d.name;
                    // Types above 2, i.e. the $25 tier and higher, enable the first Image found
                    // under the entry, inactive ones included.
                    if(d.type > 2)
                    {
                        go.GetComponentInChildren<Image>(true).gameObject.SetActive(true);
                    }
                }
            }
        }

        www.Dispose();
    }

    public void CloseDonater()
    {
        donatorPanel.SetActive(false);
    }
}

[Serializable]
public struct Donater
{
    public string name;
    public int type;
}

/// <summary>
/// Shape of the donat.php JSON reply, read by JsonUtility.
/// </summary>
[Serializable]
public struct DonaterObject
{
    public bool success;
    public string message;
    public Donater[] data;
}

[Serializable]
public enum PanelMode
{
    MAIN_MENU,
    PAUSE,
    GAMEPLAY,
    REMOVE_ADS_WINDOW,
    ADD_MONEY_WINDOW,
    SELECT_CAR,
    SELECT_MAP,
    INFO_WINDOW
}
