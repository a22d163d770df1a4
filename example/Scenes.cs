/*
 * Builds in code the objects the game's scenes would hold. BuildStart makes the controllers that
 * live for the whole run and hooks sceneLoaded, so each load of the Level scene calls BuildLevel.
 * BuildLevel makes the player and a weapon object for each entry in the weapons data. It also
 * makes four enemies and a GameController wired to its panels and texts. Child and Text are the
 * helpers it makes every object with.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the game's scenes would hold, built in code, as scenes are not written here.
/// </summary>
public static class Scenes
{
    public const string Level = "Level1";

    /// <summary>What the first scene keeps for the whole run; a loaded Level scene is built again.</summary>
    public static void BuildStart()
    {
        new GameObject("UnityCallSDK").AddComponent<UnityCallSDK>();
        new GameObject("Prefs").AddComponent<Prefs>();
        GameObject music = new GameObject("MusicController");
        // The AudioSource is added before the controller so the controller's GetComponent call
        // finds it when it plays.
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicController>();
        GameObject sound = new GameObject("SoundController");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundController>();
        // This runs after Engine.Step has destroyed the old level's unkept roots, so each load of
        // Level gets a fresh build; the GameController returned is dropped here.
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == Level) BuildLevel(); };
    }

    /// <summary>
    /// The level: the player with a weapon object for each weapon in the data, four enemies under
    /// "enemies", and GameController with its panels and texts, which wakes last, as in a loaded scene.
    /// </summary>
    public static GameController BuildLevel()
    {
        // Resources/Data/Weapons/WeaponsInfo.json must exist beside the build, since Load gives
        // null without it and the next lines read its weapons.
        WeaponsInfo weaponsInfo = (WeaponsInfo)Resources.Load("Data/Weapons/WeaponsInfo");
        FPSPlayer player = new GameObject("Player").AddComponent<FPSPlayer>();
        player.FPSWalkerComponent = player.gameObject.AddComponent<FPSWalker>();
        player.InputComponent = player.gameObject.AddComponent<InputControl>();
        player.PlayerWeaponsComponent = player.gameObject.AddComponent<PlayerWeapons>();
        player.PlayerWeaponsComponent.weaponOrder = new GameObject[weaponsInfo.weapons.Length];
        for (int i = 0; i < weaponsInfo.weapons.Length; i++)
        {
            GameObject weapon = Child(player.gameObject, weaponsInfo.weapons[i].name);
            // weaponNumber is the index in the data array, which PlayerWeapons.SelectWeapon
            // compares to pick the one active weapon.
            weapon.AddComponent<WeaponBehavior>().weaponNumber = i;
            player.PlayerWeaponsComponent.weaponOrder[i] = weapon;
        }
        GameObject enemies = new GameObject("enemies");
        for (int i = 0; i < 4; i++)
            Child(enemies, "Enemy" + i).AddComponent<AI>();

        GameObject root = new GameObject("GameController");
        // The root is kept inactive so AddComponent does not wake GameController yet; the
        // SetActive(true) at the end runs its Awake and OnEnable with every field set.
        root.SetActive(false);
        GameController game = root.AddComponent<GameController>();
        game.FPSPlayerComponent = player;
        game.enemies = enemies;
        game.winReward = 500;
        GameObject canvas = new GameObject("Canvas");
        game.HUD = Child(canvas, "HUD");
        game.healthText = Text(game.HUD, "health");
        game.enemiesText = Text(game.HUD, "enemies");
        game.ammo_bulletsText = Text(game.HUD, "ammo");
        game.gameOver = Child(canvas, "gameOver");
        game.gameOverText = Text(game.gameOver, "text");
        // The Relive object is made inactive before GameRelive is added, so its Awake waits until
        // that object is shown.
        GameRelive relive = Child(game.gameOver, "Relive", false).AddComponent<GameRelive>();
        relive.jifeiBai = Child(relive.gameObject, "jifeiBai");
        relive.jifeiHei = Child(relive.gameObject, "jifeiHei");
        relive.ad = Child(relive.gameObject, "ad");
        relive.adVideo = Child(relive.gameObject, "adVideo");
        game.gameWin = Child(canvas, "gameWin", false);
        game.winCash = Text(game.gameWin, "winCash");
        game.totalCash = Text(game.gameWin, "totalCash");
        game.loading = Child(canvas, "loading", false);
        game.pausePanel = Child(canvas, "pausePanel", false);
        game.luckPackage = Child(canvas, "luckPackage", false);
        LuckyPackage lucky = game.luckPackage.AddComponent<LuckyPackage>();
        lucky.jifei = Child(game.luckPackage, "jifei");
        lucky.ad = Child(game.luckPackage, "ad");
        lucky.price = Child(game.luckPackage, "price");
        lucky.adVideo = Child(game.luckPackage, "adVideo");
        game.doubleCash = Child(canvas, "doubleCash", false);
        game.tip = Child(canvas, "tip", false);
        Text(game.tip, "text");
        root.SetActive(true);
        return game;
    }

    /// <summary>
    /// The child is deactivated before any component is added, so an inactive child's scripts wake
    /// only once it is shown.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.SetActive(active);
        return child;
    }

    public static Text Text(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<Text>();
    }
}
