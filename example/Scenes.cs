// The host's scenes, built in code in place of Unity's scene files: Loading, Game and the 45
// levels, each level in one of six small layouts. Art is blank (Resources gives placeholders).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Each builder runs only when its scene loads. The registration order sets the build indices:
/// Loading is 0, Game is 1, and Level1 through Level45 are 2 to 46.
/// </summary>
public static class Scenes
{
    /// <summary>The layouts of the levels, in turn: level 1 is Range, level 2 Barrel, and so on.</summary>
    public static readonly string[] Layouts = { "Range", "Barrel", "Key", "Mirror", "Portal", "Shadow" };
    /// <summary>
    /// Level n uses Layouts[(n - 1) % 6]. For example, level 7 is Range and level 45 is Key, since
    /// 44 % 6 = 2.
    /// </summary>
    public const int LevelCount = 45;

    public static void Register()
    {
        Engine.AddScene("Loading", BuildLoading);
        Engine.AddScene("Game", BuildGame);
        for (int i = 1; i <= LevelCount; i++)
        {
            // Copies the loop variable so each lambda keeps its own level. If the lambdas captured
            // i, they would all see 46 after the loop ends.
            int level = i;
            Engine.AddScene("Level" + level, () => BuildLevel(level));
        }
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name);
        // Parenting happens with worldPositionStays false before localPosition is set, so x and y
        // are relative to the parent.
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static void BuildLoading()
    {
        GameObject loading = Make("Loading");
        // The global:: prefix selects the game's Scene component instead of
        // UnityEngine.SceneManagement.Scene.
        global::Scene scene = loading.AddComponent<global::Scene>();
        scene.loadingText = Label("LoadingText", loading.transform, "Loading...");
        scene.loadingProgress = Label("LoadingProgress", loading.transform, "0%");
        scene.progressBar = Add<Image>("ProgressBar", loading.transform);
        scene.fadeOverlay = Add<Image>("FadeOverlay", loading.transform);
        scene.audioListener = loading.AddComponent<AudioListener>();
        // Single mode means loading the next scene unloads Loading.
        scene.loadSceneMode = LoadSceneMode.Single;
    }

    static void BuildGame()
    {
        GameObject camera = Make("Main Camera");
        // The MainCamera tag is what Camera.main finds, and Arrow uses Camera.main to drop arrows
        // that fall below the screen. Placing the camera at z = -10 keeps it in front of the z = 0
        // objects.
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();

        Data data = Make("Data").AddComponent<Data>();
        // Only the red skin starts owned, and Store.LoadAvailableItens reads these flags.
        data.red = true;
        data.portal_colors = new Color[] { new Color(0.3f, 0.8f, 1f) };
        data.level_info = new LevelInfo[LevelCount];
        for (int i = 0; i < LevelCount; i++)
        {
            // Index i is level i + 1, so the lookup matches BuildLevel's layout. For example, i =
            // 1 is level 2, a Barrel layout, which gets 2 normal arrows and 1 fire arrow. Shadow
            // gets 1 normal and 1 void, and every other layout gets 3 normal arrows.
            string layout = Layouts[i % Layouts.Length];
            data.level_info[i] = new LevelInfo
            {
                normal_arrows = layout == "Shadow" ? 1 : layout == "Barrel" ? 2 : 3,
                fire_arrows = layout == "Barrel" ? 1 : 0,
                void_arrows = layout == "Shadow" ? 1 : 0,
                stars_3_used = 1,
                stars_2_used = 2
            };
        }

        GameObject controller = Make("GameController");
        controller.AddComponent<GameControl>();
        controller.AddComponent<Menu>();
        foreach (string clip in new[] { "School_Theme", "Click", "Lost", "Star_1", "Star_2", "Star_3", "buyed", "coin", "explosao", "Key", "MetalHit", "Portal", "puxada arco", "soltando flecha" })
            controller.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/" + clip);

        // CanvasMenu is the only canvas built enabled, and Program.Start waits for it.
        Transform menu = Panel("CanvasMenu", "ExpandMenu", true);
        Add<Image>("Life", menu);
        Label("LifeValue", menu);
        // Both coin labels, this one and CoinsGame, carry the CashTx tag.
        Label("Coins", menu).tag = "CashTx";

        Transform store = Make("StoreScroll", Panel("CanvasStore", "ExpandStore")).AddComponent<ScrollRect>().transform;
        foreach (string skin in new[] { "Red", "BlueHood", "Elf", "Knight", "Ninja" })
        {
            // The "Skin" + name objects, each with a child Text, are what Store.LoadAvailableItens
            // finds by name to mark as owned, locked or equipped.
            GameObject item = Make("Skin" + skin, store);
            item.AddComponent<Button>();
            item.AddComponent<Image>();
            // The child is named "Text", so Program.Report prints it under its button's name.
            Label("Text", item.transform);
        }

        Transform options = Panel("CanvasOptions", "ExpandOptions");
        foreach (string button in new[] { "Button_Audio", "Button_Effect", "Audio" })
        {
            GameObject b = Make(button, options);
            b.AddComponent<Button>();
            b.AddComponent<Image>();
            Label("Text", b.transform);
        }

        Transform maps = Panel("CanvasMapSelector", "ExpandMaps");
        string[] worlds = { "ArcherySchool", "ArrowValley", "ForestTemple" };
        string[] panels = { "ExpandAS", "ExpandAV", "ExpandFT" };
        int[] sizes = { data.archery_school_levels, data.arrow_valley_levels, data.forest_temple_levels };
        // The level counter is not reset between worlds, so each world's squares continue the
        // numbering where the previous world stopped.
        for (int w = 0, level = 1; w < worlds.Length; w++)
        {
            Label("Stars" + worlds[w], maps);
            Transform map = Panel("CanvasMap" + worlds[w], panels[w]);
            Label("Stars" + worlds[w] + "_In", map);
            for (int end = level + sizes[w]; level < end; level++)
            {
                GameObject square = Make("Square_Level_" + level, map);
                // Every level square gets the LevelSelector tag. Each has a separate Star_Level
                // object beside it with three star images.
                square.tag = "LevelSelector";
                square.AddComponent<Button>();
                square.AddComponent<Image>();
                Label("Text", square.transform);
                GameObject star = Make("Star_Level_" + level, map);
                star.AddComponent<Image>();
                for (int s = 1; s <= 3; s++) Add<Image>("StarImage" + s, star.transform);
            }
        }

        // The HUD; 52 of its units make a world unit, so the arrow buttons lie at the bottom left.
        Transform ui = Canvas("CanvasUI");
        // With the scale at 1/52, a HUD unit is 1/52 of a world unit. Button i at local x = 26i
        // therefore sits 0.5i to the right of -7.5, so the four buttons sit at x = -7.5, -7, -6.5
        // and -6, all at y = -4.2.
        ui.localPosition = new Vector3(-7.5f, -4.2f, 0);
        ui.localScale = new Vector3(1f / 52, 1f / 52, 1);
        Add<Image>("TitleHUD", ui);
        Label("TextTitleMap", ui);
        Add<Image>("LifeGame", ui);
        Label("LifeValueGame", ui);
        Label("CoinsGame", ui).tag = "CashTx";
        string[] arrows = { "normal", "fire", "ice", "void" };
        string[] counts = { "Normal", "Fire", "Ice", "Void" };
        for (int i = 0; i < arrows.Length; i++)
        {
            GameObject button = Make(arrows[i], ui, 26 * i, 0);
            button.tag = "UI_Button";
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            // A collider 26 HUD units wide is half a world unit, the same as the spacing between
            // buttons.
            button.AddComponent<BoxCollider2D>().size = new Vector2(26, 26);
            // Count labels are built on the HUD canvas itself, not under their buttons.
            Label(counts[i] + "_Arrow_Count", ui);
        }
        Add<Image>("Skill_Equiped", ui, 0, 8);
        foreach (string knob in new[] { "Circle", "KnobCircle", "Knob1", "Knob2", "Knob3" })
            Add<Image>(knob, ui);
        Label("Angle", ui);

        Transform pause = Window("CanvasPause", "MenuPause");
        // The suffix keeps heart names distinct between windows, for example Hearth1P in the pause
        // window and Hearth1F in the failure window.
        Hearts(pause, "P");
        Transform failure = Window("CanvasFailure", "MenuFailure");
        Hearts(failure, "F");
        Add<Button>("Retry", failure);
        Window("CanvasFailureAds", "MenuFailureAds");
        Transform complete = Window("CanvasComplete", "MenuComplete");
        for (int s = 1; s <= 3; s++) Add<Image>("Star" + s, complete).gameObject.AddComponent<Expand>();
        Add<Button>("Next", complete);
        Window("CanvasReview", "MenuReview");
        Transform noLife = Window("CanvasNoLife", "MenuNoLife");
        Hearts(noLife, "N");
        Add<Button>("AdsLife", noLife);
        Label("AdsLifeText", noLife);
        Label("NoLifeText", noLife);
        // CanvasBlocker is built as an empty, disabled canvas.
        Canvas("CanvasBlocker");
    }

    static Transform Canvas(string name, bool enabled = false)
    {
        GameObject canvas = Make(name);
        canvas.AddComponent<Canvas>().enabled = enabled;
        return canvas.transform;
    }

    /// <summary>A canvas with the panel that slides down into it.</summary>
    static Transform Panel(string canvas, string panel, bool enabled = false)
    {
        return Make(panel, Canvas(canvas, enabled)).transform;
    }

    /// <summary>A canvas with its window (an Image with ExpandWindow).</summary>
    static Transform Window(string canvas, string window)
    {
        GameObject w = Make(window, Canvas(canvas));
        w.AddComponent<Image>();
        w.AddComponent<ExpandWindow>();
        return w.transform;
    }

    static void Hearts(Transform window, string suffix)
    {
        for (int i = 1; i <= 5; i++) Add<Image>("Hearth" + i + suffix, window).gameObject.AddComponent<Expand>();
        Label("NextLifeTx" + suffix, window);
    }

    // The player stands at (-6, -1) facing right; a full pull (250 pixels) launches an arrow at
    // 14.85 units a second. The drags in the README reach each object of these layouts.
    static void BuildLevel(int level)
    {
        // The field of view grows 5 per layout: 45 for Range, 50 for Barrel, up to 70 for Shadow.
        int layout = (level - 1) % Layouts.Length;
        Make("Map").AddComponent<Map>().fov = 45 + 5 * layout;

        GameObject player = Make("Player", null, -6, -1);
        Player p = player.AddComponent<Player>();
        Transform head = Make("Head", player.transform, 0, 0.3f).transform;
        // DragPoint sits 0.2 right of the head, which is 0.3 above the player, so at world (-5.8,
        // -0.7).
        Make("DragPoint", head, 0.2f, 0);
        GameObject headSprite = Make("HeadSprite", head);
        headSprite.AddComponent<SpriteRenderer>();
        headSprite.AddComponent<Animator>();
        Make("Body", player.transform).AddComponent<SpriteRenderer>();
        p.normal_arrow = ArrowPrefab("normal");
        p.fire_arrow = ArrowPrefab("fire");
        p.ice_arrow = ArrowPrefab("ice");
        p.void_arrow = ArrowPrefab("void");

        Make("Cloud", null, 0, 3).AddComponent<Cloud>();
        Make("Cloud", null, 0, 4).AddComponent<Cloud>();

        switch (Layouts[layout])
        {
            case "Range":
                // The Range column at x = 3: the coin, then the objective spanning y 0.1 to 1.1, a
                // normal block spanning -1.4 to -0.4, and a bounce block spanning -2.95 to -1.95.
                Target("Coin", 3, 2.2f, 0.6f, 0.6f).AddComponent<Coin>();
                Objective(3, 0.6f);
                Block(3, -0.9f, 0.5f, 1f, BlockType.Normal);
                Block(3, -2.45f, 0.5f, 1f, BlockType.Bounce);
                break;
            case "Barrel":
                // Two barrels at x = 1 and 1.8 and a crate at 2.6, all at y = -1.75, can be
                // destroyed by explosions.
                foreach (float x in new[] { 1f, 1.8f })
                {
                    GameObject barrel = Target("Barrel", x, -1.75f, 0.6f, 0.8f);
                    barrel.AddComponent<Barrel>();
                    barrel.AddComponent<DestroyOnExplosion>();
                }
                Target("Crate", 2.6f, -1.75f, 0.6f, 0.8f).AddComponent<DestroyOnExplosion>();
                Objective(5, -3.3f);
                break;
            case "Key":
                Target("Key", 3, 2.15f, 0.6f, 0.6f).AddComponent<Key>();
                GameObject door = Target("Door", 3, -0.2f, 0.3f, 2.4f);
                // With height 2.4 and offset -1.2, the door's box spans y from -2.6 to -0.2, all
                // below the door's own position.
                door.GetComponent<BoxCollider2D>().offset = new Vector2(0, -1.2f);
                // "Key" is the name of the Key target. Door, Move and Rotate all list it, the key
                // that Trigger registers under its GameObject's name.
                door.AddComponent<Door>().keys = new[] { "Key" };
                Move move = Target("Platform", -3, 4, 1, 0.2f).AddComponent<Move>();
                move.keys = new[] { "Key" };
                move.Dir = new Vector2(1, 0);
                // The platform moves along x between -4 and -1.
                move.Minlimit = -4;
                move.Maxlimit = -1;
                Rotate rotate = Target("Wheel", 6, 3.5f, 1, 0.2f).AddComponent<Rotate>();
                rotate.keys = new[] { "Key" };
                rotate.speed = 90;
                Objective(5, -3.3f);
                break;
            case "Mirror":
                // The mirror is tilted -45 degrees, and its objective lies above the player as a
                // wide, flat 1.6 × 0.5 box.
                Target("Mirror", 0, -1.5f, 0.2f, 1.2f, -45).AddComponent<Mirror>();
                Objective(-1, 2, 1.6f, 0.5f);
                break;
            case "Portal":
                Portal(0, -1.5f, 0);
                // The second portal is turned half a turn and faces the first.
                Portal(-3, 2.5f, 180);
                Objective(3, 0.15f);
                break;
            case "Shadow":
                // The shadow block spans y from -3 to 0 at x = 1, between the player and the
                // objective.
                Block(1, -1.5f, 0.4f, 3f, BlockType.Normal);
                Objective(5, -3.3f);
                break;
        }
    }

    static Transform ArrowPrefab(string type)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Arrow " + type);
        // A prefab that already has an Arrow is returned as it is. This keeps a later level from
        // adding the components twice if Load hands back the same prefab.
        if (prefab.GetComponent<Arrow>() == null)
        {
            prefab.AddComponent<Arrow>();
            prefab.AddComponent<SpriteRenderer>();
            if (type == "fire")
            {
                // The fire arrow's Flame child carries an Effect, which Arrow.Stop destroys when
                // the arrow stops flying.
                GameObject flame = new GameObject("Flame");
                flame.transform.SetParent(prefab.transform, false);
                flame.AddComponent<ParticleSystem>();
                flame.AddComponent<Effect>();
            }
        }
        return prefab.transform;
    }

    static GameObject Target(string name, float x, float y, float width, float height, float angle = 0)
    {
        GameObject target = Make(name, null, x, y);
        // The angle is in degrees about z. The collider below is centred on the target and sized
        // width by height.
        target.transform.localRotation = Quaternion.Euler(0, 0, angle);
        target.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Targets/" + name);
        target.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return target;
    }

    static void Objective(float x, float y, float width = 0.5f, float height = 1f)
    {
        GameObject objective = Target("Objective", x, y, width, height);
        objective.AddComponent<ParticleSystem>();
        objective.AddComponent<Objective>();
    }

    static void Block(float x, float y, float width, float height, BlockType type)
    {
        GameObject block = Target(type == BlockType.Bounce ? "Bounce" : "Block", x, y, width, height);
        // Blocks swap the sprite named after the target for the grass tile, whichever type they
        // are.
        block.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Map/Tiles/grama1");
        block.AddComponent<Block>().type = type;
    }

    static void Portal(float x, float y, float angle)
    {
        GameObject portal = Target("Portal", x, y, 0.3f, 1.2f, angle);
        portal.AddComponent<Animator>();
        // An empty keys array gives the portal no key to wait on.
        portal.AddComponent<Portal>().keys = new string[0];
    }
}
