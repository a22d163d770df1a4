/*
 * Checks pieces that work outside a level: the Prefs singleton and its stored defaults, the
 * shipped WeaponsInfo asset and its best-weapon queries, and level buttons unlocked by completion
 * keys. It also covers the one-frame ButtonPad press and the FPSDisplay label. Components are
 * added to bare GameObjects, one engine frame runs their lifecycle, and results are read from
 * fields, PlayerPrefs or the last GUI label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void PrefsKeepsOneInstanceAcrossScenes()
    {
        Prefs first = new GameObject("Prefs").AddComponent<Prefs>();
        Prefs second = new GameObject("Prefs").AddComponent<Prefs>();
        first.CurrentCash = 250;
        SceneManager.LoadScene(0);
        Engine.Step(0.02f);
        // The later duplicate is destroyed, while the first survives the scene load with its cash,
        // so one instance persists.
        Assert.True(second == null);
        Assert.True(first != null);
        Assert.Same(first, Prefs.Instance);
        Assert.Equal(250, Prefs.Instance.CurrentCash);
    }

    [Fact]
    public void PrefsDefaultsUntilSaved()
    {
        Prefs prefs = new GameObject("Prefs").AddComponent<Prefs>();
        // AimSensitivity reads defaultSensi until a value is saved.
        prefs.defaultSensi = 0.7f;
        Assert.Equal(0.7f, prefs.AimSensitivity);
        prefs.AimSensitivity = 0.2f;
        Assert.Equal(0.2f, prefs.AimSensitivity);

        // By default weapon 0 is owned and weapon 2 is not; SetHasWeaponStatus can change either
        // way.
        Assert.True(prefs.HasWeapon(0));
        Assert.False(prefs.HasWeapon(2));
        prefs.SetHasWeaponStatus(2, true);
        prefs.SetHasWeaponStatus(0, false);
        Assert.True(prefs.HasWeapon(2));
        Assert.False(prefs.HasWeapon(0));

        // A fresh store counts as the first game, not rated, and without the no-ads purchase.
        Assert.True(prefs.IsFirstGame);
        prefs.IsFirstGame = false;
        Assert.False(prefs.IsFirstGame);
        Assert.False(prefs.IsRateDone || prefs.IsNoAdsPurchased);
    }

    [Fact]
    public void WeaponsInfoFindsTheBestOfTheShippedWeapons()
    {
        WeaponsInfo info = (WeaponsInfo)Resources.Load("Data/Weapons/WeaponsInfo");
        Assert.Equal(1, info.IndexOf(info.weapons[1]));
        // A weapon not in the list gives -1.
        Assert.Equal(-1, info.IndexOf(new Weapon()));
        // In the shipped data the Shotgun has the most damage, and the Rifle wins ammo, magazine
        // and accuracy.
        Assert.Equal("Shotgun", info.BestDamageWeapon.name);
        Assert.Equal("Rifle", info.BestAmmoWeapon.name);
        Assert.Equal("Rifle", info.BestMagazineWeapon.name);
        Assert.Equal("Rifle", info.BestAccuracyWeapon.name);
    }

    [Fact]
    public void WeaponsInfoTiesKeepTheEarlierAndEmptyGivesNull()
    {
        Weapon a = new Weapon { damage = 5, ammo = 5, magazineSize = 5, inaccuracy = 5 };
        Weapon b = new Weapon { damage = 5, ammo = 5, magazineSize = 5, inaccuracy = 5 };
        WeaponsInfo info = new WeaponsInfo { weapons = new[] { a, b } };
        // With equal stats every best-of query returns the first weapon, and an empty array makes
        // each return null.
        Assert.All(new[] { info.BestDamageWeapon, info.BestAmmoWeapon, info.BestMagazineWeapon, info.BestAccuracyWeapon }, w => Assert.Same(a, w));
        info.weapons = new Weapon[0];
        Assert.All(new[] { info.BestDamageWeapon, info.BestAmmoWeapon, info.BestMagazineWeapon, info.BestAccuracyWeapon }, Assert.Null);
    }

    [Fact]
    public void LevelButtonsOpenOnceThePreviousLevelIsComplete()
    {
        // Only complete3 is set, so buttons 1 and 3 open and button 2 stays locked. An open button
        // is interactable, hides its lock and shows its number.
        PlayerPrefs.SetInt("complete3", 1);
        LevelButton[] buttons = new LevelButton[3];
        for (int num = 1; num <= 3; num++)
        {
            GameObject button = new GameObject("Level" + num);
            button.AddComponent<Button>();
            buttons[num - 1] = button.AddComponent<LevelButton>();
            buttons[num - 1].num = num;
            buttons[num - 1].locked = Scenes.Child(button, "locked").AddComponent<Image>();
            buttons[num - 1].number = Scenes.Text(button, "number");
        }
        Engine.Step(0.02f);
        foreach (var (button, open) in new[] { (buttons[0], true), (buttons[1], false), (buttons[2], true) })
        {
            Assert.Equal(open, button.GetComponent<Button>().interactable);
            Assert.Equal(!open, button.locked.gameObject.activeSelf);
            Assert.Equal(open, button.number.gameObject.activeSelf);
        }
    }

    /// <summary>Reads Button1Pressed in its Update; the first one also presses, as the event system's Update does.</summary>
    class Probe : MonoBehaviour
    {
        public ButtonPad pad;
        public bool press;
        public List<bool> seen = new List<bool>();

        void Update()
        {
            // The first probe presses inside its own Update before reading, so the pad's one-frame
            // flag must be visible to later readers in that same frame.
            if (press)
                pad.Button1_OnPinterDown();
            press = false;
            seen.Add(pad.Button1Pressed);
        }
    }

    [Fact]
    public void ButtonPadPressLastsOneFrameAndHoldUntilUp()
    {
        GameObject gameObject = new GameObject("ButtonPad");
        ButtonPad pad = gameObject.AddComponent<ButtonPad>();
        Probe events = new GameObject("EventSystem").AddComponent<Probe>(), reader = new GameObject("reader").AddComponent<Probe>();
        events.pad = reader.pad = pad;
        Engine.Step(0.02f);
        events.press = true;
        Engine.Step(0.02f);
        Engine.Step(0.02f);
        // Pressed is true only in the frame of the press, and both probes see the same values;
        // Held stays set until pointer-up.
        Assert.Equal(new[] { false, true, false }, events.seen);
        Assert.Equal(events.seen, reader.seen);
        Assert.True(pad.Button1Held);
        pad.Button1_OnPointerUp();
        Assert.False(pad.Button1Held);

        for (int i = 0; i < 4; i++)
            Scenes.Child(gameObject, "Button" + (i + 1));
        // EnableButton counts from 1, so button 2 is the second child.
        pad.EnableButton(2, false);
        Assert.False(gameObject.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(gameObject.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void FPSDisplayDrawsTheSmoothedFrameTime()
    {
        new GameObject("FPS").AddComponent<FPSDisplay>();
        Engine.Step(0.016f);
        // 1.6 ms is one tenth of the 16 ms step, and 625 fps is 1 / 0.0016 s.
        Assert.Equal("1.6 ms (625 fps)", GUI.lastLabel.text);
        Assert.Equal(21, GUI.lastLabel.style.fontSize);
        Assert.Equal(new Rect(0, 0, 1920, 21), GUI.lastLabel.position);
    }
}
