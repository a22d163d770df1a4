/*
 * Data asset holding one weapon's name, image, model, price and combat numbers, created through
 * the Weapons/Weapon asset menu entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Weapon", menuName = "Weapons/Weapon", order = 1)]
public class Weapon : ScriptableObject {

	public string weaponName = "New Weapon";
	public Sprite weaponImage = null;
	public GameObject weaponModel = null;

	public int price = 0;

	public float damage;
	public int ammo;
	public int magazineSize;
	/// <summary>
	/// WeaponsInfo.BestAccuracyWeapon treats the lowest inaccuracy as best.
	/// </summary>
	public float inaccuracy = 0;
}
