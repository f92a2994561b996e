/*
 * Builds each scene of the build list in code: Register pairs eight names with build methods, and
 * their list order gives the build indices, from Presents at 0 to Equilibrium at 7. Each build
 * method creates root objects through Object and templates through Prefab, adds colliders,
 * rigidbodies and UI components with small helpers, and sets the managers' fields. Sound, CutScene
 * and SpawnPeriods take dynamic targets, so one helper fills same-named fields on different
 * manager types, and a field that a manager lacks fails only when that scene is built.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The build list: each scene's objects and field values, as the scene files held them.
public static class Scenes
{
    /// <summary>
    /// Clearing first keeps a second call from appending the eight scenes again at indices 8 to 15.
    /// </summary>
    public static void Register()
    {
        SceneManager.buildList.Clear();
        SceneManager.buildList.Add(("Presents", Presents));
        SceneManager.buildList.Add(("Intro", Intro));
        SceneManager.buildList.Add(("Gravity", Gravity));
        SceneManager.buildList.Add(("Magnet", Magnet));
        SceneManager.buildList.Add(("Quantum", Quantum));
        SceneManager.buildList.Add(("Turbine", Turbine));
        SceneManager.buildList.Add(("Vibration", Vibration));
        SceneManager.buildList.Add(("Equilibrium", Equilibrium));
    }

    /// <summary>
    /// The object is a root unless a parent is given; its position has a z of zero, and the tag
    /// defaults to Untagged.
    /// </summary>
    static GameObject Object(string name, float x = 0, float y = 0, string tag = "Untagged", GameObject parent = null)
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.position = new Vector3(x, y);
        o.transform.parent = parent ? parent.transform : null;
        return o;
    }

    /// <summary>
    /// Unlike Object, it sets no position or parent; these are the templates assigned to the
    /// managers' prefab fields.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged") => new GameObject(name, true) { tag = tag };

    static GameObject Camera()
    {
        GameObject o = Object("Main Camera", 0, 0, "MainCamera");
        // The z of -10 replaces the position Object set, and an orthographic size of 10 shows 10
        // units above and below the centre, so y runs from -10 to 10.
        o.transform.position = new Vector3(0, 0, -10);
        o.AddComponent<Camera>().orthographicSize = 10;
        return o;
    }

    static Text Label(string name, GameObject parent = null) => Object(name, parent: parent).AddComponent<Text>();

    /// <summary>
    /// The Image goes on before the Button, and the listener is attached here, so Commands.Click
    /// with this name runs the action when the button is showing and interactable.
    /// </summary>
    static Button Button(string name, Action click, GameObject parent = null)
    {
        GameObject o = Object(name, parent: parent);
        o.AddComponent<Image>();
        Button button = o.AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }

    static void Sphere(GameObject o, float radius, bool trigger = false)
    {
        SphereCollider c = o.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
    }

    static void Box(GameObject o, Vector3 size, bool trigger = false)
    {
        BoxCollider c = o.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = trigger;
    }

    /// <summary>
    /// Gravity is off unless asked for, so among these scenes only the Equilibrium player falls.
    /// </summary>
    static void Body(GameObject o, bool gravity = false)
    {
        o.AddComponent<Rigidbody>().useGravity = gravity;
    }

    // Two sources, a blank music clip and blank effect clips.
    static void Sound(dynamic sound, string theme, int effects)
    {
        // For theme Gravity with 3 effects, the clips are named GravityMusic, GravityEfx0,
        // GravityEfx1 and GravityEfx2; both AudioSources sit on the manager's own object.
        GameObject o = sound.gameObject;
        sound.musicSource = o.AddComponent<AudioSource>();
        sound.efxSource = o.AddComponent<AudioSource>();
        sound.musicClip = new AudioClip { name = theme + "Music" };
        sound.efxClip = Enumerable.Range(0, effects).Select(i => new AudioClip { name = theme + "Efx" + i }).ToArray();
    }

    // StartPanel, and EndPanel with Submit, Restart, Exit, Nickname and Result.
    static void CutScene(dynamic cut, dynamic game)
    {
        // The end panel starts inactive, so its Submit, Restart and Exit buttons are not active in
        // the hierarchy, and Commands.Click reports them as not showing until the panel is turned
        // on. The lambdas call Submit, Restart and Exit on the dynamic managers only when clicked.
        // One Text serves as both the cut scene's resultText and the game's submitResult, while
        // the Time label is a root object outside the panel.
        cut.startPanel = Object("StartPanel");
        GameObject end = Object("EndPanel");
        end.SetActive(false);
        cut.endPanel = end;
        cut.submitButton = Button("Submit", () => cut.Submit(), end);
        Button("Restart", () => game.Restart(), end);
        Button("Exit", () => game.Exit(), end);
        cut.nickname = Object("Nickname", parent: end).AddComponent<InputField>();
        cut.resultText = game.submitResult = Label("Result", end);
        game.timeText = Label("Time");
    }

    /// <summary>
    /// The boundary is symmetric about the origin: Boundary(12, 8) gives x from -12 to 12 and y
    /// from -8 to 8.
    /// </summary>
    static Boundary Boundary(float x, float y) => new Boundary { xMin = -x, xMax = x, yMin = -y, yMax = y };

    static void Presents()
    {
        Camera();
        Object("PresentsManager").AddComponent<PresentsManager>();
        // The score server's URL comes from SCORE_SERVER_URL, with the same fallback that the
        // ScoreServer Main uses, so both agree when the variable is unset.
        Object("ServerManager").AddComponent<ServerManager>().url = Environment.GetEnvironmentVariable("SCORE_SERVER_URL") ?? "http://localhost:5080";
    }

    static void Intro()
    {
        Camera();
        IntroGameManager intro = Object("IntroGameManager").AddComponent<IntroGameManager>();
        intro.scenes = 6;
        // Each game scene gets one blank sprite, named in build-list order for indices 2 to 7.
        intro.buttonSprites = new[] { "Gravity", "Magnet", "Quantum", "Turbine", "Vibration", "Equilibrium" }.Select(n => new Sprite { name = n }).ToArray();
        intro.sceneSelectButton = Button("Select", intro.SelectScene);
        Button("Prev", intro.PrevScene);
        Button("Next", intro.NextScene);
        Sound(Object("IntroSoundManager").AddComponent<IntroSoundManager>(), "Intro", 2);
    }

    static void Gravity()
    {
        Camera().AddComponent<GravityCameraController>();
        GravityGameManager game = Object("GravityGameManager").AddComponent<GravityGameManager>();
        CutScene(Object("GravityCutSceneManager").AddComponent<GravityCutSceneManager>(), game);
        Sound(Object("GravitySoundManager").AddComponent<GravitySoundManager>(), "Gravity", 3);

        GameObject player = Prefab("Player", "Player");
        Sphere(player, 0.5f);
        Body(player);
        GravityPlayer gravityPlayer = player.AddComponent<GravityPlayer>();
        gravityPlayer.maxLinkCount = 3;
        gravityPlayer.coefficient = 1.5f;
        game.playerPrefab = player;

        game.movableObjectPrefab = Prefab("MovableObject", "Object");
        Sphere(game.movableObjectPrefab, 0.5f);
        Body(game.movableObjectPrefab);
        // Movable and fixed objects get a LineRenderer that starts disabled, while the enemy's is
        // left as added; show reports each one as line on or off.
        game.movableObjectPrefab.AddComponent<LineRenderer>().enabled = false;
        game.movableObjectPrefab.AddComponent<GravityObject>();

        game.fixedObjectPrefab = Prefab("FixedObject", "Object");
        Sphere(game.fixedObjectPrefab, 0.5f);
        game.fixedObjectPrefab.AddComponent<LineRenderer>().enabled = false;
        // The fixed object differs from the movable one only in having no Rigidbody and having
        // isFixed set.
        game.fixedObjectPrefab.AddComponent<GravityObject>().isFixed = true;

        game.enemyPrefab = Prefab("Enemy", "Enemy");
        Sphere(game.enemyPrefab, 0.5f);
        Body(game.enemyPrefab);
        game.enemyPrefab.AddComponent<LineRenderer>();
        game.enemyPrefab.AddComponent<ParticleSystem>();
        GravityEnemy enemy = game.enemyPrefab.AddComponent<GravityEnemy>();
        enemy.speed = 2;
        enemy.stunTimeInSec = 2;

        game.initialMovableObjectNumber = 5;
        game.initialFixedObjectNumber = 3;
        game.initialEnemyNumber = 1;
        game.movableObjectSpawnPeriod = 3;
        game.enemySpawnPeriod = 10;
        game.boundary = Boundary(12, 8);
    }

    // The spawn period goes from 2 to 0.5 in steps of 0.4 every 10 s.
    static void SpawnPeriods(dynamic game)
    {
        // Magnet and Quantum share these four values, so each of those managers needs fields with
        // these names.
        game.initialSpawnPeriodSeconds = 2f;
        game.finalSpawnPeriodSeconds = 0.5f;
        game.deltaSpawnPeriodSeconds = 0.4f;
        game.updateDifficultyPeriodSeconds = 10f;
    }

    static void Magnet()
    {
        Camera();
        MagnetGameManager game = Object("MagnetGameManager").AddComponent<MagnetGameManager>();
        CutScene(Object("MagnetCutSceneManager").AddComponent<MagnetCutSceneManager>(), game);
        Sound(Object("MagnetSoundManager").AddComponent<MagnetSoundManager>(), "Magnet", 3);
        game.north = new Material { name = "North" };
        game.south = new Material { name = "South" };

        game.playerPrefab = Prefab("Player", "Player");
        Sphere(game.playerPrefab, 0.5f);
        game.playerPrefab.AddComponent<MeshRenderer>();
        game.playerPrefab.AddComponent<ParticleSystem>();
        MagnetPlayer player = game.playerPrefab.AddComponent<MagnetPlayer>();
        player.slowSpeed = 0.05f;
        player.fastSpeed = 0.15f;

        game.enemyPrefab = Prefab("Enemy", "Enemy");
        Sphere(game.enemyPrefab, 0.3f);
        Body(game.enemyPrefab);
        game.enemyPrefab.AddComponent<MeshRenderer>();
        MagnetEnemy enemy = game.enemyPrefab.AddComponent<MagnetEnemy>();
        enemy.initialSpeedMin = 1;
        enemy.initialSpeedMax = 3;
        enemy.magneticWeight = 8;

        SpawnPeriods(game);
        game.boundary = Boundary(12, 9);
        // The spawn boundary, 13 by 10, reaches one unit past the 12 by 9 play boundary on each
        // side.
        game.spawnPosition = Boundary(13, 10);
    }

    static void Quantum()
    {
        Camera();
        QuantumGameManager game = Object("QuantumGameManager").AddComponent<QuantumGameManager>();
        CutScene(Object("QuantumCutSceneManager").AddComponent<QuantumCutSceneManager>(), game);
        Sound(Object("QuantumSoundManager").AddComponent<QuantumSoundManager>(), "Quantum", 3);

        game.playerPrefab = Prefab("Player", "Player");
        Sphere(game.playerPrefab, 0.3f);
        game.playerPrefab.AddComponent<QuantumPlayer>();

        game.wallPrefab = Prefab("Wall", "Enemy");
        // The wall is a 0.5 by 4 trigger box tagged Enemy, with a gravity-free Rigidbody.
        Box(game.wallPrefab, new Vector3(0.5f, 4, 1), true);
        Body(game.wallPrefab);
        game.wallPrefab.AddComponent<QuantumWall>().speed = 3;

        SpawnPeriods(game);
        game.updatePeriodSeconds = 0.1f;
        game.spawnRadius = 8;
    }

    static void Turbine()
    {
        Camera();
        TurbineGameManager game = Object("TurbineGameManager").AddComponent<TurbineGameManager>();
        CutScene(Object("TurbineCutSceneManager").AddComponent<TurbineCutSceneManager>(), game);
        Sound(Object("TurbineSoundManager").AddComponent<TurbineSoundManager>(), "Turbine", 3);
        game.remainingRotationText = Label("RemainingRotation");
        game.hpBar = Object("HP").AddComponent<Slider>();

        game.playerPrefab = Prefab("Player", "Player");
        // The player bar is a solid box 2 wide and 0.4 high, and the Arena below is a trigger
        // sphere of radius 5.
        Box(game.playerPrefab, new Vector3(2, 0.4f, 1));
        game.playerPrefab.AddComponent<TurbinePlayer>().radius = 4;

        game.ballPrefab = Prefab("Ball");
        Sphere(game.ballPrefab, 0.3f);
        Body(game.ballPrefab);
        game.ballPrefab.AddComponent<TurbineBall>().initialVelocity = -4;

        Sphere(Object("Arena"), 5, true);

        game.maxHp = 100;
        game.hpPenaltyOnLessRotation = 10;
        game.hpPenaltyOnMoreRotation = 5;
        game.hpGainOnCorrectRoation = 10;
        game.initialMaxRotation = 3;
        game.finalMaxRotation = 8;
        game.deltaMaxRotation = 2;
        game.updateDifficultyPeriodSeconds = 20;
    }

    static void Vibration()
    {
        // Like Equilibrium, this scene builds no cut-scene or sound manager, only a Time label,
        // and its player is an untagged trigger sphere of radius 1.5.
        Camera();
        VibrationGameManager game = Object("VibrationGameManager").AddComponent<VibrationGameManager>();
        game.timeText = Label("Time");

        game.playerPrefab = Prefab("Player");
        Sphere(game.playerPrefab, 1.5f, true);
        game.playerPrefab.AddComponent<VibrationPlayer>();

        game.ballPrefab = Prefab("Ball", "Enemy");
        Sphere(game.ballPrefab, 0.3f);
        Body(game.ballPrefab);
        VibrationBall ball = game.ballPrefab.AddComponent<VibrationBall>();
        ball.initialVelocity = 3;
        ball.coefficient = 1;
    }

    static void Equilibrium()
    {
        Camera();
        EquilibriumGameManager game = Object("EquilibriumGameManager").AddComponent<EquilibriumGameManager>();
        game.heightText = Label("Height");
        game.maximuHeightText = Label("MaximumHeight");
        game.spawnPeriodSeconds = 1;

        game.playerPrefab = Prefab("Player", "Player");
        Sphere(game.playerPrefab, 0.5f);
        Body(game.playerPrefab, true);
        EquilibriumPlayer player = game.playerPrefab.AddComponent<EquilibriumPlayer>();
        player.speed = 0.2f;
        player.bouncedVelocity = 8;

        game.blockPrefab = Prefab("Block");
        Box(game.blockPrefab, new Vector3(1, 1, 1));
        game.blockPrefab.AddComponent<EquilibriumBlock>();

        // Three blocks are placed in the scene itself, at (0, -3), (3, 0) and (-3, 3), each built
        // like the block prefab but as a root object at that position.
        foreach (Vector2 at in new[] { new Vector2(0, -3), new Vector2(3, 0), new Vector2(-3, 3) })
        {
            GameObject block = Object("Block", at.x, at.y);
            Box(block, new Vector3(1, 1, 1));
            block.AddComponent<EquilibriumBlock>();
        }
    }
}
