/*
 * Drives the main menu screens: each Open method plays a click, hides every menu canvas through
 * CloseAllMenu, enables one canvas and hands its Expand panel to Update, which slides it down from
 * its parked height. Menus are hidden by disabling the Canvas component, not the GameObject, so
 * GameObject.Find, which only returns active objects, can still reach them. VerifyAvailableLevels
 * rebuilds the level buttons, star totals and achievement reports from Data.control.levels
 * whenever the map selector or a world map opens. Level choice goes to GameControl, and the social
 * buttons go to Play Games or the system URL opener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Set in Start from the same GameObject, so Start must run before any Open method or
    /// CreateGame uses it.
    /// </summary>
    private GameControl gc;

    private bool Active;
    /// <summary>
    /// The panel currently sliding in; null once it has arrived or when no menu has been opened.
    /// </summary>
    private Transform ActiveCanvas;
    void Start()
    {
        gc = transform.GetComponent<GameControl>();

        GameObject.Find("CanvasMenu").GetComponent<Canvas>().enabled = true;
    }
    // Update is called once per frame
    void Update()
    {
        if (ActiveCanvas != null)
        {
            // Moves 75 units per frame, so a panel parked at y=650 is at 50 after eight frames and
            // stops at -25 on the ninth, not exactly at 0.
            ActiveCanvas.localPosition = new Vector3(ActiveCanvas.localPosition.x, ActiveCanvas.localPosition.y - 75, ActiveCanvas.localPosition.z);
            if(ActiveCanvas.localPosition.y <= 0)
            {
                ActiveCanvas = null;
            }
        }
    }
    public void OpenMenu()
    {
        gc.PlayAudio("Click");

        // Closing first parks every Expand panel at y=650, the height the slide-in starts from.
        CloseAllMenu();
        GameObject.Find("CanvasMenu").GetComponent<Canvas>().enabled = true;
        ActiveCanvas = GameObject.Find("ExpandMenu").transform;

    }
    public void OpenStore()
    {
        gc.PlayAudio("Click");

        CloseAllMenu();
        Store.LoadAvailableItens();
        GameObject.Find("CanvasStore").GetComponent<Canvas>().enabled = true;
        // Scrolls the store list back to its leftmost position each time it opens.
        GameObject.Find("StoreScroll").GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;
        ActiveCanvas = GameObject.Find("ExpandStore").transform;
    }
    public void OpenOptions()
    {
        gc.PlayAudio("Click");

        CloseAllMenu();
        GameObject.Find("CanvasOptions").GetComponent<Canvas>().enabled = true;
        ActiveCanvas = GameObject.Find("ExpandOptions").transform;
    }
    public void OpenMapSelector()
    {
        gc.PlayAudio("Click");

        CloseAllMenu();
        // Level buttons and star totals are refreshed before the selector becomes visible.
        VerifyAvailableLevels();
        GameObject.Find("CanvasMapSelector").GetComponent<Canvas>().enabled = true;
        ActiveCanvas = GameObject.Find("ExpandMaps").transform;
    }

    public void OpenMapArcherySchool()
    {
        // Runs before CloseAllMenu; the map canvases can still be found because hiding them leaves
        // their GameObjects active.
        VerifyAvailableLevels();

        gc.PlayAudio("Click");

        // An interstitial ad is requested on every world-map open; what it shows is up to
        // GameControl.
        gc.ShowInterstitial();

        CloseAllMenu();
        GameObject.Find("CanvasMapArcherySchool").GetComponent<Canvas>().enabled = true;
        ActiveCanvas = GameObject.Find("ExpandAS").transform;
    }
    public void OpenMapArrowValley()
    {
        VerifyAvailableLevels();

        gc.PlayAudio("Click");

        gc.ShowInterstitial();

        CloseAllMenu();
        GameObject.Find("CanvasMapArrowValley").GetComponent<Canvas>().enabled = true;
        ActiveCanvas = GameObject.Find("ExpandAV").transform;
    }
    public void OpenMapForestTemple()
    {
        VerifyAvailableLevels();

        gc.PlayAudio("Click");

        gc.ShowInterstitial();

        CloseAllMenu();
        GameObject.Find("CanvasMapForestTemple").GetComponent<Canvas>().enabled = true;
        ActiveCanvas = GameObject.Find("ExpandFT").transform;
    }
    private void VerifyAvailableLevels()
    {
        int starArcherySchool = 0;
        int starArrowValley = 0;
        int starForestTemple = 0;

        // Levels numbered above this cap are shown locked whatever their Locked flag says.
        int numberLevelsAvailable = 100;

        foreach (Level level in Data.control.levels)
        {
            // Levels with no Square_ object in the scene are skipped; StarIn is only used for
            // unlocked levels.
            GameObject SquareIn = GameObject.Find("Square_" + level.ID);
            GameObject StarIn = GameObject.Find("Star_" + level.ID);

            if (SquareIn != null)
            {
                // The level number is the text after the first underscore in ID, up to the next
                // underscore if there is one.
                if(level.Locked|| int.Parse(level.ID.Split(new char[] { '_' })[1]) > numberLevelsAvailable)
                {
                    // Within the cap a locked level also loses its number label; above the cap the
                    // label is left as it was.
                    if (int.Parse(level.ID.Split(new char[] { '_' })[1]) <= numberLevelsAvailable)
                    {
                       
                        SquareIn.GetComponentInChildren<Text>(true).text = string.Empty;
                        SquareIn.GetComponent<Button>().interactable = false;
                        SquareIn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites\\UI\\flecha bloqueada");
                    }
                    else
                    {
                       
                        SquareIn.GetComponent<Button>().interactable = false;
                        SquareIn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites\\UI\\flecha bloqueada");
                    }

                }
                else
                {
                    int num;
                    
                    if (int.TryParse(level.ID.Split(new char[] { '_' })[1], out num))
                    {
                        SquareIn.GetComponentInChildren<Text>(true).text = num.ToString();
                        SquareIn.GetComponent<Button>().interactable = true;

                        // World ranges follow one another: with 10 Archery School and 10 Arrow
                        // Valley levels, number 15 falls in Arrow Valley and its score adds to
                        // starArrowValley. A number past all three ranges keeps its sprite and
                        // adds to no total.
                        if (num <= Data.control.archery_school_levels)
                        {
                            starArcherySchool += level.Score;

                            SquareIn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites\\UI\\botao fase archer school");
                        }
                        else if (num <= Data.control.archery_school_levels + Data.control.arrow_valley_levels)
                        {
                            starArrowValley += level.Score;

                            SquareIn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites\\UI\\botao fase arrow valley");
                        }
                        else if (num <= Data.control.archery_school_levels + Data.control.arrow_valley_levels + Data.control.forest_temple_levels)
                        {
                            starForestTemple += level.Score;

                            SquareIn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites\\UI\\botao fase forest temple");
                        }

                        // Stars fill img[1] up to img[Score]; GetComponentsInChildren also returns
                        // an Image on StarIn itself, which then sits at img[0] and is left alone.
                        // A score of 0 or above 3 changes no star.
                        if (level.Score == 1)
                        {
                            Image[] img = StarIn.GetComponentsInChildren<Image>();
                            img[1].sprite = Resources.Load<Sprite>("Sprites\\UI\\estrela");
                        }
                        else if (level.Score == 2)
                        {
                            Image[] img = StarIn.GetComponentsInChildren<Image>();
                            img[1].sprite = Resources.Load<Sprite>("Sprites\\UI\\estrela");
                            img[2].sprite = Resources.Load<Sprite>("Sprites\\UI\\estrela");
                        }
                        else if (level.Score == 3)
                        {
                            Image[] img = StarIn.GetComponentsInChildren<Image>();
                            img[1].sprite = Resources.Load<Sprite>("Sprites\\UI\\estrela");
                            img[2].sprite = Resources.Load<Sprite>("Sprites\\UI\\estrela");
                            img[3].sprite = Resources.Load<Sprite>("Sprites\\UI\\estrela");
                        }
                    }
                    
                }
                
            }
        }

        // Each world total is written to two labels as stars earned over three per level: 25 stars
        // in a 12-level world reads 25/36.
        GameObject.Find("StarsArcherySchool").GetComponent<Text>().text = starArcherySchool.ToString() + "/" + Data.control.archery_school_levels * 3;
        GameObject.Find("StarsArcherySchool_In").GetComponent<Text>().text = starArcherySchool.ToString() + "/" + Data.control.archery_school_levels * 3;
        GameObject.Find("StarsArrowValley").GetComponent<Text>().text = starArrowValley.ToString() + "/" + Data.control.arrow_valley_levels * 3;
        GameObject.Find("StarsArrowValley_In").GetComponent<Text>().text = starArrowValley.ToString() + "/" + Data.control.arrow_valley_levels * 3;
        GameObject.Find("StarsForestTemple").GetComponent<Text>().text = starForestTemple.ToString() + "/" + Data.control.forest_temple_levels * 3;
        GameObject.Find("StarsForestTemple_In").GetComponent<Text>().text = starForestTemple.ToString() + "/" + Data.control.forest_temple_levels * 3;

        // Achievements are reported only for a signed-in user, and only when a world total is
        // 30 or more; Forest Temple has no report.
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            if (starArcherySchool >= 30)
            {
                // Progress 100 unlocks the achievement; the callback only logs, whether or not
                // success is true.
                PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_ARCHERY_SCHOOL", 100.0f, (bool success) =>
                {
                    Debug.Log("Conquista atualizada");
                });
            }
            if (starArrowValley >= 30)
            {
                PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_ARROW_VALLEY", 100.0f, (bool success) =>
                {
                    Debug.Log("Conquista atualizada");
                });
            }
        }
    }
    public void CreateGame(int i)
    {
        // A value of 0 does nothing, not even the click sound.
        if (i != 0)
        {
            gc.PlayAudio("Click");
            // The static level is set before SelectLevel runs.
            GameControl.level = i;
            gc.SelectLevel(i);
        }
        
    }
    /// <summary>
    /// Static and driven only by GameObject.Find, so every named canvas and Expand panel must exist
    /// and be active, or a NullReferenceException is thrown.
    /// </summary>
    public static void CloseAllMenu()
    {
        GameObject.Find("CanvasMenu").GetComponent<Canvas>().enabled = false;
        GameObject.Find("CanvasStore").GetComponent<Canvas>().enabled = false;
        GameObject.Find("CanvasOptions").GetComponent<Canvas>().enabled = false;

        GameObject.Find("CanvasMapSelector").GetComponent<Canvas>().enabled = false;
        GameObject.Find("CanvasMapArcherySchool").GetComponent<Canvas>().enabled = false;
        GameObject.Find("CanvasMapArrowValley").GetComponent<Canvas>().enabled = false;
        GameObject.Find("CanvasMapForestTemple").GetComponent<Canvas>().enabled = false;

        // Parking each panel at y=650 gives the next Open call a fixed starting point for its
        // slide down to 0.
        GameObject.Find("ExpandMenu").transform.localPosition = new Vector3(0, 650, 0);
        GameObject.Find("ExpandStore").transform.localPosition = new Vector3(0, 650, 0);
        GameObject.Find("ExpandOptions").transform.localPosition = new Vector3(0, 650, 0);

        GameObject.Find("ExpandMaps").transform.localPosition = new Vector3(0, 650, 0);
        GameObject.Find("ExpandAS").transform.localPosition = new Vector3(0, 650, 0);
        GameObject.Find("ExpandAV").transform.localPosition = new Vector3(0, 650, 0);
        GameObject.Find("ExpandFT").transform.localPosition = new Vector3(0, 650, 0);
    }
    public void OpenArchivements()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }
    public void OpenRanking() {

        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }
    public void OpenFacebook()
    {
        Application.OpenURL("https://social.example/gamestudio/");
    }
    public void OpenInstagram()
    {
        Application.OpenURL("https://photos.example/gamestudio/");
    }
    public void OpenMoreGames(string game)
    {
        // The argument is appended as the store page's id parameter, so it must be an app package
        // name.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + game);
    }
    public void OpenMoreGames()
    {
        Application.OpenURL("https://apps.example/store/apps/dev?id=0000000000000000000");
    }
}
