/*
 * The game's tuning tables. Each weapon table holds one entry per upgrade level (x rate of fire in
 * shots a second, y damage, z clip size, within the store's bars of 15, 40 and 60);
 * GunUpdateNeedCoins[n] is the coin cost of upgrading a weapon from level n to n + 1.
 */
using UnityEngine;
using System.Linq;

public static class NewDate
{
	public static Vector3[] PistolProperty = { new Vector3(3f, 10, 12), new Vector3(3.5f, 12, 14), new Vector3(4f, 14, 16), new Vector3(4.5f, 16, 18), new Vector3(5f, 18, 20), new Vector3(5.5f, 20, 22) };
	public static Vector3[] ShotgunProperty = { new Vector3(1.5f, 20, 6), new Vector3(1.8f, 23, 7), new Vector3(2.1f, 26, 8), new Vector3(2.4f, 29, 9), new Vector3(2.7f, 32, 10), new Vector3(3f, 35, 11) };
	public static Vector3[] UziProperty = { new Vector3(10f, 5, 30), new Vector3(10.5f, 6, 32), new Vector3(11f, 7, 34), new Vector3(11.5f, 8, 36), new Vector3(12f, 9, 38), new Vector3(12.5f, 10, 40) };
	public static Vector3[] SG90Property = { new Vector3(9f, 8, 40), new Vector3(9.8f, 9, 42), new Vector3(10.6f, 10, 44), new Vector3(11.4f, 11, 46), new Vector3(12.2f, 12, 48), new Vector3(13f, 13, 50) };
	public static Vector3[] RifleProperty = { new Vector3(6f, 12, 30), new Vector3(6.5f, 14, 32), new Vector3(7f, 16, 34), new Vector3(7.5f, 18, 36), new Vector3(8f, 20, 38), new Vector3(8.5f, 22, 40) };
	public static Vector3[] LightGunProperty = { new Vector3(10f, 10, 50), new Vector3(10.5f, 11, 52), new Vector3(11f, 12, 54), new Vector3(11.5f, 13, 56), new Vector3(12f, 14, 58), new Vector3(12.5f, 15, 60) };
	public static Vector3[] AutoLauncherProperty = { new Vector3(2f, 25, 6), new Vector3(2.3f, 27, 7), new Vector3(2.6f, 29, 8), new Vector3(2.9f, 31, 9), new Vector3(3.2f, 33, 10), new Vector3(3.5f, 35, 11) };
	public static Vector3[] PlasmaProperty = { new Vector3(7f, 15, 30), new Vector3(7.5f, 17, 32), new Vector3(8f, 19, 34), new Vector3(8.5f, 21, 36), new Vector3(9f, 23, 38), new Vector3(9.5f, 25, 40) };
	public static Vector3[] ChickenLauncherProperty = { new Vector3(2f, 20, 5), new Vector3(2.2f, 22, 6), new Vector3(2.4f, 24, 7), new Vector3(2.6f, 26, 8), new Vector3(2.8f, 28, 9), new Vector3(3f, 30, 10) };
	public static Vector3[] ChainGunProperty = { new Vector3(12f, 8, 50), new Vector3(12.6f, 9, 52), new Vector3(13.2f, 10, 54), new Vector3(13.8f, 11, 56), new Vector3(14.4f, 12, 58), new Vector3(15f, 13, 60) };
	public static Vector3[] SilencedPistolProperty = { new Vector3(3.5f, 12, 12), new Vector3(4f, 14, 14), new Vector3(4.5f, 16, 16), new Vector3(5f, 18, 18), new Vector3(5.5f, 20, 20), new Vector3(6f, 22, 22) };
	public static Vector3[] AutoShotGunProperty = { new Vector3(3f, 18, 8), new Vector3(3.5f, 20, 10), new Vector3(4f, 22, 12), new Vector3(4.5f, 24, 14), new Vector3(5f, 26, 16), new Vector3(5.5f, 28, 18) };
	public static Vector3[] AutoSniperProperty = { new Vector3(2f, 30, 6), new Vector3(2.25f, 32, 7), new Vector3(2.5f, 34, 8), new Vector3(2.75f, 36, 9), new Vector3(3f, 38, 10), new Vector3(3.25f, 40, 11) };
	public static Vector3[] QuadzookaProperty = { new Vector3(1f, 35, 4), new Vector3(1.2f, 36, 5), new Vector3(1.4f, 37, 6), new Vector3(1.6f, 38, 7), new Vector3(1.8f, 39, 8), new Vector3(2f, 40, 8) };

	public static int[] GunUpdateNeedCoins = { 500, 1000, 2000, 3500, 5000 };

	// One entry per level finished in a run (GameModeManager's level count): x the difficulty count,
	// z a third of a charlie's idle wait before popping out of cover.
	public static Vector3[] Difficulties = Enumerable.Range(0, 100).Select(i => new Vector3(Mathf.Min(i * 5, 60), 0f, Mathf.Max(1f - i * 0.05f, 0.4f))).ToArray();

	// Percentages of the weapons WeaponTryRecHandler offers, in its order; they sum to 99, its top roll.
	public static int[] ActivityRandomWeaponProbability = { 20, 15, 15, 10, 10, 10, 8, 6, 5 };

	// Medals of the chapter needed to unlock each of its 16 levels, by the level's place in the chapter.
	public static int[] Chapter1NeedMedal = { 0, 0, 1, 3, 5, 7, 9, 11, 13, 15, 17, 19, 21, 23, 25, 27 };
	public static int[] Chapter2NeedMedal = { 0, 0, 2, 4, 7, 9, 12, 14, 17, 19, 22, 24, 27, 29, 32, 34 };
	public static int[] Chapter3NeedMedal = { 0, 0, 2, 5, 7, 10, 12, 15, 17, 20, 22, 25, 27, 30, 32, 35 };

	// Slots of each reward on the roulette, by GameModeManager.RewardsName, for each kind of event.
	public static int[] DrawprobabilityDailyEvents = { 6, 4, 3, 3, 3, 3, 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
	public static int[] DrawprobabilityWednesdayEvents = { 4, 3, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 1, 1 };
	public static int[] DrawprobabilitySaturday = { 4, 3, 2, 2, 2, 2, 2, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2 };

	// Coins a charlie drops in Timebomb mode, by its drop's timeBombQuantityId; entry 4 is for a charlie wearing a hat.
	public static int[] TimeBombCoinDropProbability = { 1, 2, 3, 5, 10 };

	// Seconds the power-ups last.
	public static float HeroTime = 20f;
	public static float bonusBulletTime = 20f;
	public static float RoboInvincibility = 20f;
}
