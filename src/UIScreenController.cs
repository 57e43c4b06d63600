/*
 * Switches the visible UI screen so that at most one screen object is active at a time and tracks
 * the current and previous screen types. Awake keeps a single static instance. Start opens the
 * menu if a best survive time above zero exists, and otherwise the first screen. Every Open method
 * passes its type and object to ChangeCanvas, which records the types, hides the last screen and
 * shows the new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreenController : MonoBehaviour
{
    private static UIScreenController instance;

    private UIScreenType previousScreenType;
    private UIScreenType currentScreenType;
    private GameObject openedScreen;

    public GameObject firstScreen;
    public GameObject menuScreen;
    public GameObject gameScreen;
    public GameObject screenshotScreen;
    public GameObject deadScreen;
    public GameObject startOfferScreen;
    public GameObject reviveScreen;
    public GameObject skinsScreen;
    public GameObject congratsScreen;
    public GameObject tutorialScreen;
    public GameObject connectionLostScreen;

    public static UIScreenController Instance
    {
        get
        {
            return instance;
        }
    }

    public UIScreenType PreviousScreenType
    {
        get
        {
            return previousScreenType;
        }
    }

    public UIScreenType CurrentScreenType
    {
        get
        {
            return currentScreenType;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A second controller destroys its own object and leaves the first as Instance.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        if (ScoreManager.BestSurviveTime > 0)
        {
            OpenMenu();
        }
        else
        {
            OpenFirst();
        }
    }

    public void ChangeCanvas(UIScreenType type, GameObject screenObject)
    {
        // The old current type moves into previous before the new type is set. Reopening the same
        // screen makes both equal.
        previousScreenType = currentScreenType;
        currentScreenType = type;

        if (openedScreen != null)
        {
            // The old screen is hidden before the new one is shown, so reopening the same object
            // leaves it active.
            openedScreen.SetActive(false);
        }

        // A null screen object hides the open screen and leaves none shown, while the type is
        // still recorded.
        if (screenObject != null)
        {
            screenObject.SetActive(true);
        }

        openedScreen = screenObject;
    }

    public void OpenDead()
    {
        ChangeCanvas(UIScreenType.Dead, deadScreen);
    }

    public void OpenRevive()
    {
        ChangeCanvas(UIScreenType.Revive, reviveScreen);
    }

    public void OpenMenu()
    {
        // Going to the menu restores normal game speed, undoing any pause or slow-down. The other
        // Open methods leave timeScale unchanged.
        Time.timeScale = 1;

        ChangeCanvas(UIScreenType.Menu, menuScreen);
    }

    public void OpenFirst()
    {
        ChangeCanvas(UIScreenType.First, firstScreen);
    }

    public void OpenGame()
    {
        ChangeCanvas(UIScreenType.Game, gameScreen);
    }

    public void OpenScreenshot()
    {
        ChangeCanvas(UIScreenType.Screenshot, screenshotScreen);
    }

    public void OpenStartOfferScreen()
    {
        ChangeCanvas(UIScreenType.StartOffer, startOfferScreen);
    }

    public void OpenSkins()
    {
        ChangeCanvas(UIScreenType.Skins, skinsScreen);
    }

    public void OpenCongrats()
    {
        ChangeCanvas(UIScreenType.Congrats, congratsScreen);
    }

    public void OpenTutorial()
    {
        ChangeCanvas(UIScreenType.Tutorial, tutorialScreen);
    }
}
