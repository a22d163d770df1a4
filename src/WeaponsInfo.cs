/*
 * Asset holding an ordered weapon array. It finds a weapon's position and the weapon that leads in
 * damage, ammo, magazine size or accuracy.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WeaponsInfo", menuName = "Weapons/WeaponsInfo", order = 2)]
public class WeaponsInfo : ScriptableObject {

	public Weapon[] weapons;

	public int IndexOf(Weapon weapon) {
		for(int i=0; i< weapons.Length; i++) {
			// Compares by object reference and returns -1 when the weapon is not in the array.
			if (weapons[i] == weapon)
				return i;
		}
		return -1;
	}

	public Weapon BestDamageWeapon {
		get {
			if (weapons.Length == 0)
				return null;
			// Linear scan with a strict comparison, so ties keep the earliest weapon, e.g. damages
			// 10, 30, 30 pick index 1. An empty array returns null.
			Weapon bestWeapon = weapons[0];
			for (int i=1; i<weapons.Length; i++) {
				if (weapons[i].damage > bestWeapon.damage)
					bestWeapon = weapons[i];
			}
			return bestWeapon;
		}
	}

	public Weapon BestAmmoWeapon {
		get {
			if (weapons.Length == 0)
				return null;
			Weapon bestWeapon = weapons[0];
			for (int i=1; i<weapons.Length; i++) {
				if (weapons[i].ammo > bestWeapon.ammo)
					bestWeapon = weapons[i];
			}
			return bestWeapon;
		}
	}

	public Weapon BestMagazineWeapon {
		get {
			if (weapons.Length == 0)
				return null;
			Weapon bestWeapon = weapons[0];
			for (int i=1; i<weapons.Length; i++) {
				if (weapons[i].magazineSize > bestWeapon.magazineSize)
					bestWeapon = weapons[i];
			}
			return bestWeapon;
		}
	}

	public Weapon BestAccuracyWeapon {
		get {
			if (weapons.Length == 0)
				return null;
			Weapon bestWeapon = weapons[0];
			for (int i=1; i<weapons.Length; i++) {
				// Picks the lowest inaccuracy, unlike the other properties, which pick the highest
				// value.
				if (weapons[i].inaccuracy < bestWeapon.inaccuracy)
					bestWeapon = weapons[i];
			}
			return bestWeapon;
		}
	}
}
