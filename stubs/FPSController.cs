// Stand-in for the FPS controller classes the level uses (the player, its walker, input and weapons, and
// the enemies' AI): only the members GameController reads and sets, doing that work.
using System;
using System.Collections;
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    /// <summary>A host lowers it as an enemy's hit would.</summary>
    public float HitPoints = 100;
    public FPSWalker FPSWalkerComponent;
    public InputControl InputComponent;
    public PlayerWeapons PlayerWeaponsComponent;
}

public class FPSWalker : MonoBehaviour
{
    public bool sprintActive;
}

public class InputControl : MonoBehaviour
{
    public bool sprintHold;
}

public class PlayerWeapons : MonoBehaviour
{
    public GameObject[] weaponOrder;
    public int currentWeapon;

    /// <summary>Makes the weapon with that weaponNumber the current one, the only active one.</summary>
    public IEnumerator SelectWeapon(int weaponNumber, bool sendMessage, bool deactivateOld)
    {
        foreach (GameObject weapon in weaponOrder)
            weapon.SetActive(weapon.GetComponent<WeaponBehavior>().weaponNumber == weaponNumber);
        currentWeapon = weaponNumber;
        yield break;
    }
}

public class WeaponBehavior : MonoBehaviour
{
    public int weaponNumber;
    public int bulletsPerClip, bulletsToReload, damage;
    public float shotSpread;
    int bulletsLeft, ammo;

    /// <summary>Rounds in the magazine; the HUD reads them through GameController.bulletsLeft.</summary>
    public int BulletsLeft
    {
        get { return bulletsLeft; }
        set { bulletsLeft = GameController.bulletsLeft = value; }
    }

    /// <summary>Rounds in reserve; the HUD reads them through GameController.ammoLeft.</summary>
    public int Ammo
    {
        get { return ammo; }
        set { ammo = GameController.ammoLeft = value; }
    }
}

public class AI : MonoBehaviour
{
    public float hitPoints = 100;
    public event EventHandler Died;

    /// <summary>A shot: Died is raised once, when the hit points run out.</summary>
    public void ApplyDamage(float damage)
    {
        if (hitPoints <= 0)
            return;
        hitPoints -= damage;
        if (hitPoints <= 0)
            Died?.Invoke(this, EventArgs.Empty);
    }
}
