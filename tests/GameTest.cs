using com.obritra.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tests share the engine's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine, a silent SDK and the scripts' statics as at launch.</summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        U3dPlugin.answers.Clear();
        U3dPlugin.calls.Clear();
        UnityCallSDK.enemiesnum = 0;
        UnityCallSDK.timer = 0;
        UnityCallSDK.starttimer = true;
        UnityCallSDK.banner60 = false;
        LoginPackage.setactive = true;
        LevelSelection.selectedLvlIdx = 0;
        MainMenuNew.isNextPressed = false;
    }

    /// <summary>Starts the game as the example does and plays the level's first frame.</summary>
    protected static GameController StartLevel()
    {
        Scenes.BuildStart();
        return LoadLevel();
    }

    protected static GameController LoadLevel()
    {
        SceneManager.LoadScene(Scenes.Level);
        Engine.Step(0);
        Engine.Step(0.02f);
        return GameController.Instance;
    }

    protected static void Run(float seconds)
    {
        for (int frame = 0; frame < System.Math.Round(seconds * 50); frame++)
            Engine.Step(0.02f);
    }

    protected static void Kill(int count)
    {
        foreach (AI enemy in Object.FindObjectsOfType<AI>())
            if (enemy.hitPoints > 0 && count-- > 0)
                enemy.ApplyDamage(100);
    }

    /// <summary>The menu scene's objects that the SDK's rewards reach by name.</summary>
    protected static MainMenuNew BuildMenu()
    {
        GameObject bg = Scenes.Child(new GameObject("SettingsCanvas"), "bg");
        Scenes.Child(bg, "LoginPanel");
        Scenes.Child(Scenes.Child(bg, "upperStrip"), "Button").AddComponent<CoinAD>().CoinUI = Scenes.Child(bg, "coin");
        MainMenuNew menu = new GameObject("Main Camera").AddComponent<MainMenuNew>();
        menu.tip = Scenes.Child(menu.gameObject, "tip", false);
        Scenes.Text(menu.tip, "text");
        return menu;
    }

    protected static void Send(string method, string message)
    {
        com.unity3d.player.UnityPlayer.UnitySendMessage("UnityCallSDK", method, message);
    }
}
