/*
 * Drives a horizontal swipe carousel of item images whose selection and purchase state live in
 * PlayerPrefs. Awake lays the items out in a row. Start restores the saved index and queues a
 * synthetic swipe, so the first Update scrolls to that item. Each Update turns mouse drags or
 * OnPointerClick requests into page changes through OnSwipeComplete, eases the strip toward the
 * target and redraws it. Once the strip stops moving, FullUpdate sets the centred item's Selected,
 * Unselected and Cost children and swaps PlayButton and BuyButton; BuySomething spends money on
 * the centred item's price and Select saves it as the chosen index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;


public class Carousel : MonoBehaviour
{
    //For Sounds
    public AudioSource swipeSound;

    /// <summary>
    /// Tells which index convention pageCount uses: with "right" the centred item is pageCount - 1,
    /// with "left" it is pageCount. OnSwipeComplete flips it and shifts pageCount to match.
    /// </summary>
    public string side = string.Empty;

    //PlayPrefs
    public string Name;
    /// <summary>
    /// Prefix of the scene name that Select writes to GameControllers.NextScene; when empty, Select
    /// leaves NextScene alone and BuySomething tags its analytics event as a car rather than a map.
    /// </summary>
    public string Value;

    /// <summary>
    /// Width of one item; together with spaceBetweenProfileImages it gives the step between item
    /// origins.
    /// </summary>
    private float wide;
    private float mousePositionStartX;
    private float mousePositionEndX;
    private float dragAmount;
    /// <summary>
    /// Current x offset of the strip. Item j sits at screenPosition + j * step, so centring item n
    /// needs -n * step.
    /// </summary>
    private float screenPosition;
    /// <summary>
    /// Base that drags are added to and that the ease starts from; it is overwritten on every frame
    /// of the ease, which makes the motion ease out.
    /// </summary>
    private float lastScreenPosition;
    /// <summary>
    /// Seconds since the current ease began. Setting it to 0 starts an ease toward -lerpPage, which
    /// runs while the timer stays under 0.333.
    /// </summary>
    private float lerpTimer;
    /// <summary>
    /// Positive distance the strip should rest at; it is negated when used.
    /// </summary>
    private float lerpPage;
    /// <summary>
    /// True for 0.2 s after a swipe or arrow click; OnPointerClick and the item button listeners
    /// ignore input meanwhile.
    /// </summary>
    private bool block;
    /// <summary>
    /// Set when a press starts in the allowed area or a synthetic swipe is pending, and cleared
    /// once a swipe fires, so one drag moves only one page.
    /// </summary>
    private bool canSwipe;
    /// <summary>
    /// Start x of a synthetic swipe from Start or OnPointerClick, placed 2 * direction *
    /// swipeThrustHold right of the pointer so the next Update sees a drag twice the threshold; 0
    /// means none is pending.
    /// </summary>
    private float mousePositionStartXHard;

    /// <summary>
    /// Page cursor, read through side; its range is 0..objects.Length.
    /// </summary>
    public int pageCount = 1;
    public RectTransform[] objects;
    public int swipeThrustHold = 30;
    public int spaceBetweenProfileImages = 30;

    public Button PlayButton, BuyButton;
    /// <summary>
    /// One-based index of the centred item, so curCount - 1 is the item that LateUpdate,
    /// BuySomething and Select price and save.
    /// </summary>
    public int curCount;
    public Text moneyText, enoughMoneyText;

    /// <summary>
    /// Together with needUpdate, records that the strip has moved, so FullUpdate runs once on the
    /// first frame it settles within 0.01.
    /// </summary>
    private float myLastScreenPosition;
    private bool needUpdate;

    void Awake()
    {
        // The threshold is a fortieth of the screen width, e.g. 25 px on a 1000 px screen,
        // overriding the Inspector value.
        swipeThrustHold = Screen.width / 40;
        // Every item is taken to be as wide as the first one.
        wide = objects[0].rect.width;

        for (int j = 0; j < objects.Length; j++)
        {
            // Each item gets a disabled Button. FullUpdate enables it on the centred item and uses
            // the enabled flag to know whether its listener is already attached.
            objects[j].gameObject.AddComponent<Button>();
            objects[j].gameObject.GetComponent<Button>().enabled = false;
            if (j > 0)
            {
                // Item 0 keeps its own position and the rest are spaced one step apart, e.g. width
                // 200 and spacing 30 put item 2 at x 460.
                objects[j].anchoredPosition = new Vector2((wide + spaceBetweenProfileImages) * j, 0);
            }
        }
    }
    void Start()
    {
        // Name is the PlayerPrefs key of the chosen index and the prefix of each price key "BUY" +
        // Name + index. For saved index n, the synthetic swipe below runs OnSwipeComplete with a
        // negative drag, giving pageCount and curCount n + 1 and lerpPage n * step, so the strip
        // eases to item n.
        curCount = PlayerPrefs.GetInt(Name, 0);
        pageCount = curCount;
        // The hard start lies 2 * swipeThrustHold right of the pointer, so the first Update sees a
        // leftward drag over the threshold and plays no sound.
        mousePositionStartXHard = Input.mousePosition.x + 2 * swipeThrustHold;
        BuyButton.onClick.RemoveAllListeners();
        BuyButton.onClick.AddListener(delegate { BuySomething(); });
        side = "right";
    }

    public void OnPointerClick(int direction)
    {
        if (!block)
        {
            // A direction of 1 yields a leftward drag and the next item; -1 yields a rightward
            // drag and the previous item.
            mousePositionStartXHard = Input.mousePosition.x + 2 * direction * swipeThrustHold;
            StartCoroutine(WaitBlock());
        }
    }

    IEnumerator WaitBlock()
    {
        block = true;
        yield return new WaitForSecondsRealtime(0.2f);
        block = false;
    }

    void Update()
    {
        // Animation when swipe fails
        lerpTimer += Time.unscaledDeltaTime;
        // The fraction timer * 3 approaches 1 at 0.333 s. Because lastScreenPosition takes each
        // result, every frame covers a growing share of the remaining gap, e.g. 90% of it at 0.3
        // s.
        if (lerpTimer < 0.333)
        {
            screenPosition = Mathf.Lerp(lastScreenPosition, lerpPage * -1, lerpTimer * 3.0f);
            lastScreenPosition = screenPosition;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // A press is taken only while a MenuManager or GameManager in the scene reports
            // SELECT_CAR or SELECT_MAP, and only in the middle three fifths of the screen height,
            // e.g. between y 200 and 800 on a 1000 px screen.
            if (FindObjectOfType<MenuManager>() && (MenuManager.GameState.Equals(GameState.SELECT_CAR) || MenuManager.GameState.Equals(GameState.SELECT_MAP)) || FindObjectOfType<GameManager>() && (GameManager.GameState.Equals(GameState.SELECT_CAR) || GameManager.GameState.Equals(GameState.SELECT_MAP)))
            {
                if (Input.mousePosition.y > Screen.height / 5)
                {
                    if (Input.mousePosition.y < 4 * Screen.height / 5)
                    {
                        canSwipe = true;
                        mousePositionStartX = Input.mousePosition.x;
                    }
                }
            }
        }

        if (Input.GetMouseButton(0) && canSwipe)
        {
            mousePositionEndX = Input.mousePosition.x;
            dragAmount = mousePositionEndX - mousePositionStartX;
            // While the button is held, the strip follows the pointer from where the last swipe or
            // ease left it.
            screenPosition = lastScreenPosition + dragAmount;
        }

        // A pending synthetic swipe is measured against the current pointer, so it fires on the
        // next frame.
        if (mousePositionStartXHard != 0)
        {
            mousePositionEndX = Input.mousePosition.x;
            dragAmount = mousePositionEndX - mousePositionStartXHard;
            screenPosition = lastScreenPosition + dragAmount;
            canSwipe = true;
        }

        // The swipe fires as soon as the drag passes the threshold, before release; clearing
        // canSwipe keeps the rest of the drag from firing again.
        if (Mathf.Abs(dragAmount) > swipeThrustHold && canSwipe)
        {
            StartCoroutine(WaitBlock());
            // Only real drags play the sound, because a synthetic start is still set at this
            // point.
            if (mousePositionStartXHard == 0)
                swipeSound.Play();
            mousePositionStartXHard = 0;
            canSwipe = false;
            // The ease starts from the dragged position. At the last page, with pageCount equal to
            // objects.Length, a further leftward drag only eases back to the current page, while a
            // rightward drag still moves back.
            lastScreenPosition = screenPosition;

            //Touched 1 way
            if (pageCount < objects.Length)
                OnSwipeComplete();
            // We reached the last page and they are still trying to go further.
            else if (pageCount == objects.Length && dragAmount < 0)
                lerpTimer = 0.0f;
            else if (pageCount == objects.Length && dragAmount > 0)
                OnSwipeComplete();
        }

        // Fix Undone swipes
        if (Input.GetMouseButtonUp(0))
        {
            // A release short of the threshold restarts the ease, springing the strip back to
            // -lerpPage.
            if (Mathf.Abs(dragAmount) < swipeThrustHold)
                lerpTimer = 0.0f;
        }

        //No NeedToUpdate on every frame or page
        if (System.Math.Abs(myLastScreenPosition - screenPosition) > 0.01)
        {
            // Redrawing runs only while the strip moves more than 0.01, so the scale lerps below
            // advance only during motion; needUpdate lets FullUpdate finish the state once the
            // strip settles.
            needUpdate = true;
            myLastScreenPosition = screenPosition;

            //Moving and Scaling
            for (int j = 0; j < objects.Length; j++)
            {
                objects[j].anchoredPosition = new Vector2(screenPosition + (wide + spaceBetweenProfileImages) * j, 0);
                // Both branches highlight the same item, pageCount - 1 under "right" and pageCount
                // under "left": it goes toward full scale and alpha, and the rest toward 0.7 scale
                // at half alpha.
                if (side == "right")
                {
                    if (j == pageCount - 1)
                    {
                        objects[j].localScale = Vector3.Lerp(objects[j].localScale, new Vector3(1f, 1f, 1f), Time.unscaledDeltaTime * 5f);
                        Color color = objects[j].GetComponent<Image>().color;
                        objects[j].GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1);

                    }
                    else
                    {
                        objects[j].localScale = Vector3.Lerp(objects[j].localScale, new Vector3(0.7f, 0.7f, 0.7f), Time.unscaledDeltaTime * 5f);
                        Color color = objects[j].GetComponent<Image>().color;
                        objects[j].GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.5f);
                    }
                }
                else
                {
                    if (j == pageCount)
                    {
                        objects[j].localScale = Vector3.Lerp(objects[j].localScale, new Vector3(1f, 1f, 1f), Time.unscaledDeltaTime * 5f);
                        Color color = objects[j].GetComponent<Image>().color;
                        objects[j].GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1);

                    }
                    else
                    {
                        objects[j].localScale = Vector3.Lerp(objects[j].localScale, new Vector3(0.7f, 0.7f, 0.7f), Time.unscaledDeltaTime * 5f);
                        Color color = objects[j].GetComponent<Image>().color;
                        objects[j].GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.5f);
                    }
                }
            }
        }
        else
        {
            // Reached on the first still frame after motion, so FullUpdate runs once per settle
            // and not on every frame.
            if (needUpdate)
            {
                needUpdate = false;
                FullUpdate();
            }
        }
    }

    /// <summary>
    /// Repeats the layout and scaling from Update, then sets the centred item's children and
    /// buttons from its price key. The other items get their Buttons disabled and show only their
    /// Unselected child.
    /// </summary>
    void FullUpdate()
    {
        //Check Buy or not (Select)
        for (int j = 0; j < objects.Length; j++)
        {
            objects[j].anchoredPosition = new Vector2(screenPosition + (wide + spaceBetweenProfileImages) * j, 0);
            if (side == "right")
            {
                if (j == pageCount - 1)
                {
                    objects[j].localScale = Vector3.Lerp(objects[j].localScale, new Vector3(1f, 1f, 1f), Time.unscaledDeltaTime * 5f);
                    Color color = objects[j].GetComponent<Image>().color;
                    objects[j].GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1);
                    objects[j].transform.Find("Unselected").gameObject.SetActive(false);
                    // A non-zero price means the item is still for sale: Cost shows "$" + price,
                    // BuyButton replaces PlayButton, and a click on the item buys it.
                    if (PlayerPrefs.GetInt("BUY" + Name + j, 0) != 0)
                    {
                        objects[j].transform.Find("Selected").gameObject.SetActive(false);
                        objects[j].transform.Find("Cost").gameObject.SetActive(true);
                        PlayButton.gameObject.SetActive(false);
                        BuyButton.gameObject.SetActive(true);
                        // A disabled Button means no listener is attached yet, so old listeners
                        // are cleared and the buy listener is added once; BuySomething disables
                        // the Button again after a purchase.
                        if (!objects[j].gameObject.GetComponent<Button>().enabled)
                        {
                            objects[j].gameObject.GetComponent<Button>().enabled = true;
                            objects[j].gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                            objects[j].gameObject.GetComponent<Button>().onClick.AddListener(delegate {
                                if (!block)
                                    BuySomething();
                            });
                        }
                        objects[j].transform.Find("Cost").GetComponentInChildren<Text>().text = "$" + PlayerPrefs.GetInt("BUY" + Name + j, 0);
                    }
                    else
                    {
                        // A price of 0, which is also the default, marks an owned item. Clicking
                        // it fires PlayButton's own onClick unless block is set right after a
                        // swipe.
                        objects[j].transform.Find("Selected").gameObject.SetActive(true);
                        objects[j].transform.Find("Cost").gameObject.SetActive(false);
                        if (!objects[j].gameObject.GetComponent<Button>().enabled)
                        {
                            objects[j].gameObject.GetComponent<Button>().enabled = true;
                            objects[j].gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                            objects[j].gameObject.GetComponent<Button>().onClick.AddListener(delegate {
                                if (!block)
                                    PlayButton.onClick.Invoke();
                            });
                        }
                        PlayButton.gameObject.SetActive(true);
                        BuyButton.gameObject.SetActive(false);
                    }
                }
                else
                {
                    objects[j].localScale = Vector3.Lerp(objects[j].localScale, new Vector3(0.7f, 0.7f, 0.7f), Time.unscaledDeltaTime * 5f);
                    Color color = objects[j].GetComponent<Image>().color;
                    objects[j].GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.5f);
                    // Disabling the Button here lets its listener be rebuilt when this item is
                    // centred again.
                    if (objects[j].gameObject.GetComponent<Button>().enabled)
                        objects[j].gameObject.GetComponent<Button>().enabled = false;
                    objects[j].transform.Find("Selected").gameObject.SetActive(false);
                    objects[j].transform.Find("Unselected").gameObject.SetActive(true);
                    objects[j].transform.Find("Cost").gameObject.SetActive(false);
                }
            }
            else
            {
                if (j == pageCount)
                {
                    objects[j].localScale = Vector3.Lerp(objects[j].localScale, new Vector3(1f, 1f, 1f), Time.unscaledDeltaTime * 5f);
                    Color color = objects[j].GetComponent<Image>().color;
                    objects[j].GetComponent<Image>().color = new Color(color.r, color.g, color.b, 1);
                    objects[j].transform.Find("Unselected").gameObject.SetActive(false);
                    if (PlayerPrefs.GetInt("BUY" + Name + j, 0) != 0)
                    {
                        if (!objects[j].gameObject.GetComponent<Button>().enabled)
                        {
                            objects[j].gameObject.GetComponent<Button>().enabled = true;
                            objects[j].gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                            objects[j].gameObject.GetComponent<Button>().onClick.AddListener(delegate {
                                if (!block)
                                    BuySomething();
                            });
                        }
                        objects[j].transform.Find("Selected").gameObject.SetActive(false);
                        objects[j].transform.Find("Cost").gameObject.SetActive(true);
                        PlayButton.gameObject.SetActive(false);
                        BuyButton.gameObject.SetActive(true);
                        objects[j].transform.Find("Cost").GetComponentInChildren<Text>().text = "$" + PlayerPrefs.GetInt("BUY" + Name + j, 0);
                    }
                    else
                    {
                        if (!objects[j].gameObject.GetComponent<Button>().enabled)
                        {
                            objects[j].gameObject.GetComponent<Button>().enabled = true;
                            objects[j].gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                            objects[j].gameObject.GetComponent<Button>().onClick.AddListener(delegate {
                                if (!block)
                                    PlayButton.onClick.Invoke();
                            });
                        }
                        objects[j].transform.Find("Selected").gameObject.SetActive(true);
                        objects[j].transform.Find("Cost").gameObject.SetActive(false);
                        PlayButton.gameObject.SetActive(true);
                        BuyButton.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (objects[j].gameObject.GetComponent<Button>().enabled)
                        objects[j].gameObject.GetComponent<Button>().enabled = false;
                    objects[j].localScale = Vector3.Lerp(objects[j].localScale, new Vector3(0.7f, 0.7f, 0.7f), Time.unscaledDeltaTime * 5f);
                    Color color = objects[j].GetComponent<Image>().color;
                    objects[j].GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0.5f);
                    objects[j].transform.Find("Selected").gameObject.SetActive(false);
                    objects[j].transform.Find("Unselected").gameObject.SetActive(true);
                    objects[j].transform.Find("Cost").gameObject.SetActive(false);
                }
            }
        }
    }

    void LateUpdate()
    {
        // The money text turns red when money is below the centred item's price, e.g. 300 against
        // 500. Owned items cost 0, so they stay white unless money is negative.
        moneyText.color = PlayerPrefs.GetInt("money", 0) < PlayerPrefs.GetInt("BUY" + Name + (curCount - 1), 0) ? Color.red : Color.white;
    }


    public void BuySomething()
    {
        // Buying needs at least the price in money, e.g. 500 with a price of 500 leaves 0.
        if (PlayerPrefs.GetInt("money", 0) >= PlayerPrefs.GetInt("BUY" + Name + (curCount - 1), 0))
        {
            // The event name comes from Value, where empty gives car_, and from the one-based
            // curCount, e.g. "open_car_3" for item 2.
            Analytics.CustomEvent("open_" + (Value == string.Empty ? "car_" : "map_") + curCount.ToString());
            PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money", 0) - PlayerPrefs.GetInt("BUY" + Name + (curCount - 1), 0));
            // Zeroing the price marks the item as owned for FullUpdate, Select and LateUpdate.
            PlayerPrefs.SetInt("BUY" + Name + (curCount - 1), 0);
            PlayerPrefs.Save();
            // Disabling the item's button lets FullUpdate attach the play listener in place of
            // the buy one.
            objects[curCount - 1].gameObject.GetComponent<Button>().enabled = false;
            FullUpdate();
        }
        else
        {
            // MenuManager takes precedence when both managers exist.
            if (FindObjectOfType<MenuManager>())
            {
                FindObjectOfType<MenuManager>().AddMoneyWindow();
            }
            else if (FindObjectOfType<GameManager>())
            {
                FindObjectOfType<GameManager>().AddMoneyWindow();
            }

            enoughMoneyText.gameObject.SetActive(true);
            // The shortfall is the absolute gap, e.g. money 300 and price 500 show "$200" after
            // the localized text.
            enoughMoneyText.text = GameControllers.instance.GetWordOfCurrentLanguage("Not Enough Text") + "$" + Mathf.Abs(PlayerPrefs.GetInt("money", 0) - PlayerPrefs.GetInt("BUY" + Name + (curCount - 1)));
        }
    }

    /// <summary>
    /// Moves the page cursor one step and sets lerpPage, switching side so that pageCount keeps
    /// pointing at the centred item; the sign of dragAmount chooses the direction.
    /// </summary>
    private void OnSwipeComplete()
    {
        lastScreenPosition = screenPosition;
        if (dragAmount > 0) // pulling to the right
        {
            if (Mathf.Abs(dragAmount) > swipeThrustHold)
            {
                // At the first page, a rightward swipe only eases back to 0.
                if (pageCount == 0)
                {
                    lerpTimer = 0.0f;
                    lerpPage = 0;
                }
                else
                {
                    // From "right" two decrements are needed, one to change convention and one to
                    // move, e.g. pageCount 3 on "right" (item 2) ends at 1 on "left" (item 1) with
                    // lerpPage 1 * step.
                    if (side == "right")
                        pageCount--;
                    side = "left";
                    pageCount--;
                    lerpTimer = 0f;
                    if (pageCount < 0)
                    {
                        pageCount = 0;
                    }
                    lerpPage = (wide + spaceBetweenProfileImages) * pageCount;
                }
            }
            else
            {
                lerpTimer = 0;
            }
        }
        else if (dragAmount < 0) // lets go the other way
        {
            if (Mathf.Abs(dragAmount) > swipeThrustHold)
            {
                if (pageCount == objects.Length)
                {
                    lerpTimer = 0.0f;
                    lerpPage = (wide + spaceBetweenProfileImages) * objects.Length - 1;
                }
                else
                {
                    // From "left", pageCount first gains 1 to change convention, and lerpPage uses
                    // the value before the final increment, e.g. pageCount 1 on "left" (item 1)
                    // gives lerpPage 2 * step and pageCount 3, which centres item 2.
                    if (side == "left")
                        pageCount++;
                    side = "right";
                    lerpTimer = 0f;
                    lerpPage = (wide + spaceBetweenProfileImages) * pageCount;
                    pageCount++;
                }
            }
            else
            {
                lerpTimer = 0;
            }
        }
        // curCount ends one above the centred item under either convention.
        curCount = pageCount;
        if (side == "left")
            curCount++;
    }


    /// <summary>
    /// Saves the centred item as the choice only if it is owned; a locked item returns false and
    /// changes nothing.
    /// </summary>
    public bool Select()
    {
        // The index is clamped to the carousel's items, 0..objects.Length - 1.
        int index = Mathf.Clamp(curCount - 1, 0, objects.Length - 1);
        if (PlayerPrefs.GetInt("BUY" + Name + index, 0) == 0)
        {
            // Start reads this index back next time.
            PlayerPrefs.SetInt(Name, index);
            // With Value "Level" and index 2, the next scene becomes "Level2".
            if (Value != string.Empty)
                GameControllers.NextScene = Value + index;
            PlayerPrefs.Save();
            return true;
        }

        return false;
    }
}
