// Plays the engine's part for one level: builds what the scenes would hold, runs frames, kills the
// enemies one by one as shots would, and prints the HUD as it changes and the result.
using System;
using com.obritra.sdk;
using UnityEngine;
using UnityEngine.SceneManagement;

// The SDK's answers, "state,seconds,x,seconds60": a 30 s banner, the lucky package as a paid offer and
// double cash as an ad; every other id is off.
U3dPlugin.answers["104"] = "1,30,0,60";
U3dPlugin.answers["4"] = "2,0,0,0";
U3dPlugin.answers["6"] = "1,0,0,0";

Scenes.BuildStart();
SceneManager.LoadScene(Scenes.Level);
Engine.Step(0);
GameController game = GameController.Instance;
AI[] enemies = UnityEngine.Object.FindObjectsOfType<AI>();
WeaponBehavior weapon = game.FPSPlayerComponent.GetComponentInChildren<WeaponBehavior>();
string hud = "";
for (int frame = 0; frame < 30 * 16; frame++)
{
    // Every two seconds one shot of three rounds kills an enemy, and an enemy's hit costs 15 health.
    if (frame % 60 == 59 && frame / 60 < enemies.Length)
    {
        weapon.BulletsLeft -= 3;
        enemies[frame / 60].ApplyDamage(100);
        game.FPSPlayerComponent.HitPoints -= 15;
    }
    Engine.Step(1 / 30f);
    string now = "health " + game.healthText.text + ", ammo " + game.ammo_bulletsText.text + ", enemies " + game.enemiesText.text;
    if (now != hud)
        Console.WriteLine(">> HUD: " + (hud = now));
}
Console.WriteLine(">> " + game.winCash.text.Replace("\t", "") + ", cash " + game.totalCash.text);
Console.WriteLine(">> win panel " + game.gameWin.activeSelf + ", HUD " + game.HUD.activeSelf
    + ", lucky package " + game.luckPackage.activeSelf + ", double cash " + game.doubleCash.activeSelf);
