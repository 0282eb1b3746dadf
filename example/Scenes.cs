// The example's stand-in for the game's two Unity scenes: it builds "MainMenu" and "SampleScene" in
// code, with every serialized field that the scripts read set before the scene's Awake.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Register must run before a scene is loaded. Each builder then runs while the engine holds Awake
/// back, so every Set lands before any script wakes.
/// </summary>
public static class Scenes
{
    // An asset, so it outlives the scenes that use it.
    public static readonly AudioMixer Mixer = new AudioMixer { name = "MasterMixer" };
    /// <summary>
    /// Assigned only when SampleScene is built. It is the collider that the player's enter and
    /// leave commands pass with the trigger messages.
    /// </summary>
    public static Collider Visitor { get; private set; }

    public static void Register()
    {
        Engine.RegisterScene("MainMenu", MainMenuScene);
        Engine.RegisterScene("SampleScene", SampleScene);
    }

    /// <summary>
    /// Sets fields by name, private [SerializeField] ones too, as Unity's scene loader does.
    /// </summary>
    private static T Set<T>(T target, params object[] namesAndValues)
    {
        // Values come in name, value pairs. GetField searches T, the type inferred from the
        // argument, so a private field must be declared on that class itself. A name that isn't
        // found gives null, and SetValue then throws; a value of the wrong type also makes
        // SetValue throw.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            typeof(T).GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, namesAndValues[i + 1]);
        }
        // Returning the target lets one Set be nested as a value inside another, as with towerUI.
        return target;
    }

    private static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f)
    {
        // The constructor puts the object among the scene's roots, and SetParent below moves it
        // under the parent.
        var go = new GameObject(name);
        // Positions are world positions, so a child made without x and y sits at the origin, not
        // at its parent's place.
        go.transform.position = new Vector3(x, y, 0f);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        return go;
    }

    private static TMP_Text Text(GameObject parent, string name, string text = "")
    {
        TMP_Text label = Make(name, parent).AddComponent<TMP_Text>();
        label.text = text;
        return label;
    }

    private static Button Button(GameObject parent, string name, string label = null)
    {
        GameObject go = Make(name, parent);
        // Without a label the button gets no text child; an empty label still makes one.
        if (label != null)
        {
            Text(go, "Label", label);
        }
        return go.AddComponent<Button>();
    }

    private static void MainMenuScene()
    {
        GameObject menu = Make("MainMenu");
        GameObject mainPanel = Make("MainPanel", menu);
        Button play = Button(mainPanel, "Play", "Играть");
        Button settings = Button(mainPanel, "Settings", "Настройки");
        Button rules = Button(mainPanel, "Rules", "Правила");
        Button quit = Button(mainPanel, "Quit", "Выход");

        GameObject settingsPanel = Make("SettingsPanel", menu);
        Set(settingsPanel.AddComponent<SettingsMenu>(),
            "audioMixer", Mixer,
            "masterSlider", Make("VolumeSlider", settingsPanel).AddComponent<Slider>(),
            "masterValueText", Text(settingsPanel, "VolumeText"),
            "fullscreenToggle", Make("FullscreenToggle", settingsPanel).AddComponent<Toggle>(),
            "resolutionDropdown", Make("ResolutionDropdown", settingsPanel).AddComponent<TMP_Dropdown>());
        Button back = Button(settingsPanel, "Back", "Назад");

        // RulesMenu is its own root, not under MainMenu, so switching the menu off leaves it
        // active.
        GameObject rulesObject = Make("RulesMenu");
        GameObject rulesPanel = Make("RulesPanel", rulesObject);
        // Built before MainMenu so that the finished RulesMenu can be handed to it below.
        RulesMenu rulesMenu = Set(rulesObject.AddComponent<RulesMenu>(),
            "rulesPanel", rulesPanel,
            "backgroundCloseButton", Button(rulesPanel, "Background"),
            "ruleImage", Make("RuleImage", rulesPanel).AddComponent<Image>(),
            "rules", new[] { new Sprite { name = "Правила 1" }, new Sprite { name = "Правила 2" }, new Sprite { name = "Правила 3" } },
            "prevButton", Button(rulesPanel, "Prev", "<"),
            "nextButton", Button(rulesPanel, "Next", ">"));

        // MainMenu is added last, once every object its fields name exists. The mixer is the same
        // asset that SettingsMenu holds.
        Set(menu.AddComponent<MainMenu>(),
            "mainPanel", mainPanel, "settingsPanel", settingsPanel,
            "playButton", play, "settingsButton", settings, "rulesButton", rules, "quitButton", quit,
            "settingsBackButton", back, "rulesMenu", rulesMenu, "audioMixer", Mixer);
    }

    private static void SampleScene()
    {
        Make("GameManager").AddComponent<GameManager>();

        GameObject path = Make("Path");
        // The path runs through (0,0), (6,0), (6,4) and (12,4): legs of 6, 4 and 6 units, 16 in
        // all.
        Transform[] waypoints =
        {
            Make("Waypoint1", path, 0f, 0f).transform,
            Make("Waypoint2", path, 6f, 0f).transform,
            Make("Waypoint3", path, 6f, 4f).transform,
            Make("Waypoint4", path, 12f, 4f).transform,
        };
        Set(Make("WaveSpawner").AddComponent<WaveSpawner>(), "waypoints", waypoints);

        // Taken out of the scene as a template, so it is never active. Both enemy types share it
        // and differ only in their EnemyType values.
        GameObject enemy = Engine.AsPrefab(Make("Enemy"));
        enemy.AddComponent<EnemyMover>();
        enemy.AddComponent<EnemyHealth>();
        Set(Make("WaveBuilder").AddComponent<WaveBuilder>(), "availableTypes", new[]
        {
            Set(ScriptableObject.CreateInstance<EnemyType>(), "enemyName", "Гоблин", "prefab", enemy, "cost", 10, "speed", 2f, "maxHealth", 2, "goldReward", 10),
            Set(ScriptableObject.CreateInstance<EnemyType>(), "enemyName", "Орк", "prefab", enemy, "cost", 25, "speed", 1f, "maxHealth", 5, "goldReward", 20),
        });

        TowerBuilder builder = Set(Make("TowerBuilder").AddComponent<TowerBuilder>(), "availableTowers", new[]
        {
            TowerData("Лучник", "ArcherTower", "Arrow", 50, 3f, 2f),
            TowerData("Пушка", "CannonTower", "Shell", 150, 4f, 0.5f),
        });
        // Each spot's B binding stands for a UnityEvent wired to TowerBuilder.Build in the editor.
        foreach (GameObject spot in new[] { Make("Spot1", null, 5f, 1f), Make("Spot2", null, 9f, 5f) })
        {
            spot.AddComponent<Collider>();
            var build = new UnityEngine.Events.UnityEvent();
            // The foreach variable is fresh on each pass, so each listener builds at its own spot.
            build.AddListener(() => builder.Build(spot.transform));
            spot.AddComponent<KeyTriggerEvent>().keyBindings = new[] { new KeyAction { key = KeyCode.B, action = build } };
        }
        // The builder's collider is a root at the origin. The enter and leave commands send
        // trigger messages with it instead of moving it.
        Visitor = Make("Builder").AddComponent<Collider>();

        GameObject hud = Make("HUD");
        GameObject gameOver = Make("GameOverPanel", hud);
        Text(gameOver, "Title", "Игра окончена");
        Button menuButton = Button(gameOver, "Menu", "В меню");
        // BackToMenu goes on the button itself, and its LoadMenu is wired as a run-time listener.
        // During the build, its Awake waits like the others.
        menuButton.onClick.AddListener(menuButton.gameObject.AddComponent<BackToMenu>().LoadMenu);
        Set(hud.AddComponent<HUD>(),
            "healthText", Text(hud, "HealthText"), "goldText", Text(hud, "GoldText"),
            "waveText", Text(hud, "WaveText"), "stateText", Text(hud, "StateText"), "gameOverPanel", gameOver);

        GameObject side = Make("SidePanel");
        GameObject towerContent = Make("TowerContent", side);
        // Built as a root, then taken out as a template. The empty label still gives it the
        // TMP_Text child that TowerUI.Refresh writes into.
        GameObject towerButton = Engine.AsPrefab(Button(null, "TowerButton", "").gameObject);
        GameObject waveContent = Make("WaveContent", side);
        Set(waveContent.AddComponent<WaveUI>(),
            "enemyListParent", Make("EnemyList", waveContent).transform, "enemyRowPrefab", EnemyRow(),
            "totalCostText", Text(waveContent, "TotalCost"));
        // The nested Set returns the TowerUI, so towerUI gets the component just made on
        // TowerContent.
        Set(side.AddComponent<SidePanelManager>(),
            "towerContent", towerContent, "waveContent", waveContent,
            "towerUI", Set(towerContent.AddComponent<TowerUI>(), "towerListParent", Make("TowerList", towerContent).transform, "towerButtonPrefab", towerButton),
            "playButton", Button(side, "Play", "Собрать волну"), "goButton", Button(side, "Go", "В бой"),
            "cancelButton", Button(side, "Cancel", "Отмена"), "goldText", Text(side, "GoldText"));
    }

    private static GameObject EnemyRow()
    {
        // The row's children leave the scene with it, because only roots are walked.
        GameObject row = Engine.AsPrefab(Make("EnemyRow"));
        Set(row.AddComponent<WaveRow>(),
            "nameText", Text(row, "Name"), "costText", Text(row, "Cost"), "countText", Text(row, "Count"),
            "addButton", Button(row, "+", "+"), "removeButton", Button(row, "-", "-"));
        return row;
    }

    private static TowerData TowerData(string towerName, string prefabName, string bulletName, int cost, float range, float fireRate)
    {
        // Each tower gets its own tower and bullet templates. Tower waits 1 / fireRate between
        // shots: the archer, at 2, fires every 0.5 s within 3 units, and the cannon, at 0.5, every
        // 2 s within 4.
        GameObject tower = Engine.AsPrefab(Make(prefabName));
        tower.AddComponent<Tower>();
        GameObject bullet = Engine.AsPrefab(Make(bulletName));
        bullet.AddComponent<Bullet>();
        return Set(ScriptableObject.CreateInstance<TowerData>(),
            "towerName", towerName, "prefab", tower, "bulletPrefab", bullet, "cost", cost, "range", range, "fireRate", fireRate);
    }
}
