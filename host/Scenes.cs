// The start's builders for MainScene, GameScene and GameOverScene: what the engine would load from
// scene files, built in code with just what the scripts look up, bind or call. Art is placeholders.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Card size in layout units, used for the card prefab and to offset imgTableau7_2 by half a
    /// card; FaceDownStep is used only to place imgTableau7_1.
    /// </summary>
    const float CardWidth = 130, CardHeight = 180, FaceDownStep = 10;

    public static void Register()
    {
        // The names must equal those given to SceneManager.LoadScene, since the engine looks its
        // builders up by this string when a pending scene loads.
        Engine.Register("MainScene", MainScene);
        Engine.Register("GameScene", GameScene);
        Engine.Register("GameOverScene", GameOverScene);
    }

    static void MainScene()
    {
        SoundManager sound = Common();
        Transform canvas = Obj("Canvas", null, 0, 0).transform;
        // Positions are fixed coordinates of a 1080 by 1920 layout, with (540, 960) its middle;
        // they do not follow the --screen size, which in these builders only the tutorial prefab
        // reads.
        Img("Background", canvas, 540, 960, "home_background");
        Splash(canvas);
        HomeManager home = Obj("HomeManager", null, 0, 0).AddComponent<HomeManager>();
        home.btnPlay = Btn("btnPlay", canvas, 540, 900, home.OnClickMultiplayer);
        Button btnSound = Btn("btnSound", canvas, 940, 1800, home.OnClickAudio);
        home.imgEffectOn = Img("imgEffectOn", btnSound.transform, 0, 0, "sound_on");
        home.imgEffectOff = Img("imgEffectOff", btnSound.transform, 0, 0, "sound_off");
        home.txtHighScore = Txt("txtHighScore", canvas, 540, 1300, "0");
        home.soundManagerPrefab = sound;
        Btn("btnRateUs", canvas, 300, 500, home.OnClickRateUs);
        Btn("btnInvite", canvas, 780, 500, home.OnClickFacebookInvite);

        CustomPopUpsManager manager = Obj("CustomPopUpsManager", null, 0, 0).AddComponent<CustomPopUpsManager>();
        List<TryPopUp> popups = new List<TryPopUp>();
        // Two popups, PopUp1 and PopUp2, each keyed by its own name with freq 4; each is switched
        // off once built, so neither shows when the scene starts.
        for (int i = 1; i <= 2; i++)
        {
            TryPopUp popup = Obj("PopUp" + i, canvas, 540, 960).AddComponent<TryPopUp>();
            popup.key = "PopUp" + i;
            popup.freq = 4;
            popup.content = Img("content" + i, popup.transform, 0, 0, "popup" + i).gameObject;
            Btn("btnClose" + i, popup.content.transform, 300, 400, popup.Stop);
            OpenURL openUrl = Btn("btnOpen" + i, popup.content.transform, 0, -300, null).gameObject.AddComponent<OpenURL>();
            // url is declared inside the loop, so each lambda keeps its own copy and btnOpen1 and
            // btnOpen2 open different addresses.
            string url = "https://example.com/popup" + i;
            openUrl.GetComponent<Button>().onClick.AddListener(() => openUrl.Open(url));
            // btnLater calls the shared manager's DecreaseLaunchCount, while btnClose calls the
            // popup's own Stop.
            Btn("btnLater" + i, popup.content.transform, 0, -450, manager.DecreaseLaunchCount);
            popup.gameObject.SetActive(false);
            popups.Add(popup);
        }
        // popups is a private serialized field of CustomPopUpsManager, so it goes in through Set
        // after both popups exist.
        Set(manager, "popups", popups);
    }

    static void GameScene()
    {
        SoundManager sound = Common();
        // Board carries GameBoard and the five pile components added below; the visible board is
        // the separate GameBoard object under GameCanvas, given to GameBoard as imgGameBoard.
        GameObject boardObject = Obj("Board", null, 0, 0);
        GameBoard gameBoard = boardObject.AddComponent<GameBoard>();
        GameObject gameCanvas = Obj("GameCanvas", null, 0, 0);
        Image background = Img("Background", gameCanvas.transform, 540, 960, "background_1");
        Transform board = Obj("GameBoard", gameCanvas.transform, 0, 0).transform;
        GameManager gm = Obj("GameManager", null, 0, 0).AddComponent<GameManager>();
        Btn("imgStock", board, 990, 1650, gm.OnClickPasses);
        Transform waste = Obj("imgWaste", board, 690, 1650).transform;
        // Three waste slots at x offsets 0, 40 and 80 inside imgWaste, which itself sits at x 690.
        for (int i = 1; i <= 3; i++)
            Obj("imgWaste" + i, waste, (i - 1) * 40, 0);
        // Foundations at x 90, 240, 390 and 540; each has a child named FoundationAnimator
        // carrying both an Animator and a FoundationAnimator.
        for (int i = 1; i <= 4; i++)
            Obj("FoundationAnimator", Img("imgFoundation" + i, board, 90 + 150 * (i - 1), 1650, "foundation").transform, 0, 0).AddComponent<Animator>().gameObject.AddComponent<FoundationAnimator>();
        // Tableaus at x 90 to 990 (90 + 150 × 6), each with a TableauAnimator child holding an
        // Animator, as for the foundations.
        for (int i = 1; i <= 7; i++)
            Obj("TableauAnimator", Img("imgTableau" + i, board, 90 + 150 * (i - 1), 1420, "tableau").transform, 0, 0).AddComponent<Animator>().gameObject.AddComponent<TableauAnimator>();
        // imgTableau7_1 is at x 990, y 1420 − 78 × 10 = 640, and its child imgTableau7_2 is offset
        // by half a card, (65, 90).
        Obj("imgTableau7_2", Obj("imgTableau7_1", board, 990, 1420 - 78 * FaceDownStep).transform, CardWidth / 2, CardHeight / 2);

        GameObject timeBoard = Obj("timeBoard", gameCanvas.transform, 540, 1820);
        gm.timeBoard = timeBoard;
        gm.imgTimeWhite = Img("imgTimeWhite", timeBoard.transform, -300, 0, "time_white");
        gm.imgTimeRed = Img("imgTimeRed", timeBoard.transform, -300, 0, "time_red");
        // The red clock shares the white one's spot and starts disabled, so look lists only the
        // white clock and txtTime there.
        gm.imgTimeRed.enabled = false;
        gm.txtTime = Txt("txtTime", timeBoard.transform, -300, 0, "5:00");
        gm.txtScore = Txt("txtScore", timeBoard.transform, 300, 0, "0");
        gm.txtLeftTimeBackground = Img("imgLeftTimeBackground", timeBoard.transform, 0, 0, "left_time_background");
        gm.txtFreePasses = Txt("txtFreePasses", board, 990, 1540, "3 FREE");
        gm.txtPasses = Txt("txtPasses", board, 990, 1510, "PASSES");
        Btn("btnPause", gameCanvas.transform, 100, 1700, gm.OnClickPause);
        Btn("btnTutorial", gameCanvas.transform, 220, 1700, gm.OnClickTutorial);
        Button btnSound = Btn("btnSound", gameCanvas.transform, 980, 1700, gm.OnClickAudio);
        gm.imgEffectOn = Img("imgEffectOn", btnSound.transform, 0, 0, "sound_on");
        gm.imgEffectOff = Img("imgEffectOff", btnSound.transform, 0, 0, "sound_off");
        gm.btnUndo = Btn("btnUndo", gameCanvas.transform, 540, 120, gm.OnClickUndo);
        // background holds the one Image and backgrounds three sprites; the Image starts with
        // background_1, a separate sprite object from backgrounds[0], since Sprite makes a new one
        // per call.
        gm.background = new Image[] { background };
        gm.backgrounds = new Sprite[] { Sprite("background_1"), Sprite("background_2"), Sprite("background_3") };
        Img("AnimScore", gameCanvas.transform, 840, 1820, "anim_score").gameObject.AddComponent<AnimScore>();
        GameObject info = Img("Panel_Info", gameCanvas.transform, 540, 960, "panel_info").gameObject;
        Img("popupBomb", info.transform, 0, 0, "help_bomb");
        Img("popup2x", info.transform, 0, 0, "help_2x");
        Btn("btnInfoClose", info.transform, 0, -400, gm.OnClickResume);
        info.SetActive(false);
        Btn("btnHelpBomb", gameCanvas.transform, 100, 240, () => gm.ShowHelp(6));
        Btn("btnHelp2x", gameCanvas.transform, 220, 240, () => gm.ShowHelp(7));
        gm.canvas = gameCanvas.AddComponent<Canvas>();
        SetAnchoredPositionY bottom = Obj("BottomBar", gameCanvas.transform, 540, 40).AddComponent<SetAnchoredPositionY>();
        // anchoredPosition (540, 100) differs from the start position (540, 40); SetPosition is
        // wired only to NewScreenScaler's adjustEvent.
        bottom.anchoredPosition = new Vector2(540, 100);
        bottom.gameObject.AddComponent<NewScreenScaler>().adjustEvent.AddListener(bottom.SetPosition);

        // A second root canvas at the middle; its panels at (0, 0) are centred, and all four start
        // inactive.
        Transform panels = Obj("PanelCanvas", null, 540, 960).transform;
        Obj("Panel_Tutorial", panels, 0, 0).SetActive(false);
        GameObject end = Img("Panel_End", panels, 0, 0, "panel_end").gameObject;
        Btn("btnContinue", end.transform, -200, -300, gm.OnClickContinue);
        Btn("btnEnd", end.transform, 200, -300, gm.OnClickEnd);
        end.SetActive(false);
        GameObject pause = Img("Panel_Pause", panels, 0, 0, "panel_pause").gameObject;
        Btn("btnResume", pause.transform, 0, -300, gm.OnClickResume);
        pause.SetActive(false);
        GameObject congrats = Obj("Panel_Congrats", panels, 0, 0);
        CongratsView view = congrats.AddComponent<CongratsView>();
        // congratsCanvas and its btnAddBonus start inactive inside a Panel_Congrats that is itself
        // inactive; CongratsView gets the group and the txtCongrats object through Set, as both
        // fields are private.
        CanvasGroup group = Img("congratsCanvas", congrats.transform, 0, 0, "congrats").gameObject.AddComponent<CanvasGroup>();
        Btn("btnAddBonus", group.transform, 0, -300, gm.OnClickAddBonus);
        group.gameObject.SetActive(false);
        Set(view, "canvasGroup", group);
        Set(view, "objects", new List<GameObject> { Txt("txtCongrats", congrats.transform, 0, 300, "CONGRATULATIONS!").gameObject });
        congrats.SetActive(false);

        gameBoard.imgGameBoard = board.gameObject;
        gameBoard.pileTableau = boardObject.AddComponent<TableauPile>();
        gameBoard.pileStock = boardObject.AddComponent<StockPile>();
        gameBoard.pileWaste = boardObject.AddComponent<WastePile>();
        gameBoard.pileFoundation = boardObject.AddComponent<FoundationPile>();
        gameBoard.pileMoving = boardObject.AddComponent<MovingPile>();
        gameBoard.sprCardBack = Sprite("card_back");
        gameBoard.prefabCard = CardPrefab(gameBoard.sprCardBack);

        gm.prefabSound = sound;
        gm.MainCamera = Camera.main;
        gm.prefabTutorial = TutorialPrefab();
        // Prefab takes these templates out of the scene roots, so they stay asleep and hidden from
        // look and click.
        gm.prefabTxtLeftTime = Engine.Prefab(Txt("txtLeftTime", null, 0, 0, string.Empty));
        Text score = Txt("txtScorePoints", null, 0, 0, string.Empty);
        Txt("Text", score.transform, 0, 0, string.Empty);
        gm.prefabTxtScore = Engine.Prefab(score.gameObject.AddComponent<Score>());
        Obj("AppManager", null, 0, 0).AddComponent<AppManager>();
    }

    static void GameOverScene()
    {
        SoundManager sound = Common();
        Transform canvas = Obj("Canvas", null, 0, 0).transform;
        Img("Background", canvas, 540, 960, "results_background");
        GameOverManager results = Obj("GameOverManager", null, 0, 0).AddComponent<GameOverManager>();
        // Four rows at y 1400, 1250, 1100 and 950, labels at x 300 and values at x 780; names drop
        // spaces, so TIME BONUS gives txtTimeBonusLabel and txtTimeBonus.
        string[] labels = { "SCORE", "TIME BONUS", "TOTAL", "BEST" };
        Text[] texts = new Text[8];
        for (int i = 0; i < 4; i++)
        {
            texts[2 * i] = Txt("txt" + labels[i].Replace(" ", string.Empty) + "Label", canvas, 300, 1400 - 150 * i, labels[i]);
            texts[2 * i + 1] = Txt("txt" + labels[i].Replace(" ", string.Empty), canvas, 780, 1400 - 150 * i, "0");
        }
        results.txtScoreLabel = texts[0];
        results.txtScore = texts[1];
        results.txtTimeBonusLabel = texts[2];
        results.txtTimeBonus = texts[3];
        results.txtTotalScoreLabel = texts[4];
        results.txtTotalScore = texts[5];
        results.txtHighScoreLabel = texts[6];
        results.txtHighScore = texts[7];
        results.imgLine = Img("imgLine", canvas, 540, 1175, "line");
        results.imgNew = Img("imgNew", canvas, 960, 950, "new");
        results.soundManager = sound;
        results.numbers = new Sprite[10];
        for (int i = 0; i < 10; i++)
            results.numbers[i] = Sprite("digit_" + i);
        results.decSeparator = Sprite("digit_comma");
        results.finalScoreContainer = Obj("finalScoreContainer", canvas, 540, 700).transform;
        results.coins = Img("coins", canvas, 540, 500, "coins").gameObject;
        results.coins.SetActive(false);
        Btn("btnSubmit", canvas, 540, 300, results.OnClickSubmit);
        // Added last on the canvas, so it comes after the results in drawing order; in MainScene
        // it comes right after the background.
        Splash(canvas);
    }

    // Every scene: a camera and the SoundManager, built before the objects that use it.
    static SoundManager Common()
    {
        // Obj leaves z at 0, so the camera is then moved to z −10, still centred on the layout's
        // middle.
        GameObject camera = Obj("Main Camera", null, 540, 960);
        camera.transform.position = new Vector3(540, 960, -10);
        camera.AddComponent<Camera>();
        GameObject soundObject = Obj("SoundManager", null, 0, 0);
        soundObject.AddComponent<AudioSource>();
        SoundManager sound = soundObject.AddComponent<SoundManager>();
        // SfxClip[i] gets clips[i], so click is element 0 and firework_2 element 12; the order of
        // this list fixes each clip's index.
        string[] clips = { "click", "game_over", "game_start", "game_won", "put_card", "scoring", "shuffle",
            "stock_to_waste", "stopwatch", "fail", "firework_0", "firework_1", "firework_2" };
        sound.SfxClip = new AudioClip[clips.Length];
        for (int i = 0; i < clips.Length; i++)
            sound.SfxClip[i] = new AudioClip { name = clips[i] };
        return sound;
    }

    static void Splash(Transform canvas)
    {
        GameObject splash = Obj("Panel_Splash", canvas, 540, 960);
        Img("imgSplash", splash.transform, 0, 0, "splash");
        splash.SetActive(false);
    }

    static Card CardPrefab(Sprite back)
    {
        GameObject go = Obj("Card", null, 0, 0, CardWidth, CardHeight);
        Card card = go.AddComponent<Card>();
        card.rcTransform = (RectTransform)go.transform;
        card.imgGlow = Img("imgGlow", go.transform, 0, 0, "card_glow");
        // Img gives imgBack a new sprite named after the back; the next line replaces it with the
        // shared back sprite itself.
        card.imgBack = Img("imgBack", go.transform, 0, 0, back.name);
        card.imgBack.sprite = back;
        // A null name leaves imgUp without a sprite, which look prints as [none].
        card.imgUp = Img("imgUp", go.transform, 0, 0, null);
        return Engine.Prefab(card);
    }

    static GameObject TutorialPrefab()
    {
        // Sized to Screen.width and Screen.height, set by Program.Start before any scene is built,
        // so --screen changes it.
        GameObject go = Obj("Tutorial", null, 0, 0, Screen.width, Screen.height);
        Tutorial tutorial = go.AddComponent<Tutorial>();
        tutorial.child = new GameObject[6];
        for (int i = 0; i < 6; i++)
            tutorial.child[i] = Img("page" + (i + 1), go.transform, 0, 0, "tutorial_" + (i + 1)).gameObject;
        tutorial.timeLimit = Txt("timeLimit", tutorial.child[0].transform, 0, 200, string.Empty);
        tutorial.timeLimitClock = Txt("timeLimitClock", tutorial.child[0].transform, 0, 100, string.Empty);
        Btn("Next", go.transform, 400, -800, tutorial.NextScreen);
        Btn("Prev", go.transform, -400, -800, tutorial.PrevScreen);
        Btn("Play", go.transform, 0, -800, tutorial.OnClickPlay);
        return Engine.Prefab(go);
    }

    static GameObject Obj(string name, Transform parent, float x, float y, float width = 0, float height = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    static Image Img(string name, Transform parent, float x, float y, string sprite)
    {
        Image image = Obj(name, parent, x, y).AddComponent<Image>();
        image.sprite = sprite == null ? null : Sprite(sprite);
        return image;
    }

    static Text Txt(string name, Transform parent, float x, float y, string text)
    {
        Text label = Obj(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, float x, float y, UnityAction onClick)
    {
        // The button's image sprite takes the button's own name, so look shows btnPlay as
        // [btnPlay].
        Button button = Img(name, parent, x, y, name).gameObject.AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static Sprite Sprite(string name)
    {
        // A new Sprite on every call, holding only a name; two calls with one name give two
        // distinct objects.
        return new Sprite { name = name };
    }

    // Sets a private [SerializeField] field, as a scene file does.
    static void Set(object target, string field, object value)
    {
        // Reaches only non-public instance fields; a misnamed or public field makes GetField
        // return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
