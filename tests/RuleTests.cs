using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
	static GameObject Player => GameObject.FindGameObjectWithTag("Player");

	static void Mission()
	{
		Lay.Fresh("DogFights");
		EncryptedPrefs.SetBool("dogfight-helped", true);
		EncryptedPrefs.SetBool("flare-helped", true);
		Lay.Mission();
	}

	// An enemy gunner whose one launcher fires at the given tag.
	static WeaponController Gunner(Vector3 at, string name, string targetTag)
	{
		var e = Lay.Enemy(at, name);
		var wc = e.GetComponent<WeaponController>();
		wc.TargetTag = new[] { targetTag };
		var l = Lay.Go("weapon_iris", e, typeof(WeaponLauncher)).GetComponent<WeaponLauncher>();
		l.Missile = Lay.Missile(); l.ReloadTime = 1;
		return wc;
	}

	static GameObject Fire(WeaponController wc, string weapon, GameObject at)
	{
		foreach (var l in wc.GetComponentsInChildren<WeaponLauncher>()) l.target = at;
		return wc.LaunchByName(weapon);
	}

	// Three player missiles on one enemy: HP falls, OnHit per hit, OnDestroy once, the kill counted; an enemy's kill is not.
	[Fact]
	public void HitAndKill()
	{
		Mission();
		var e = Lay.Enemy(Player.transform.position + new Vector3(0, 0, 300), "Bandit", 150);
		var dm = e.GetComponent<DamageManager>();
		int hits = 0, deaths = 0;
		dm.OnHit = () => hits++; dm.OnDestroy = () => deaths++;
		var wc = Player.GetComponent<WeaponController>();
		Assert.NotNull(Fire(wc, "weapon_iris", e));
		Host.Run(1.5f);
		Assert.Equal((50f, 1, 0), (dm.HP, hits, deaths));
		foreach (var w in new[] { "weapon_meteor", "weapon_minigun" }) Assert.NotNull(Fire(wc, w, e));
		Host.Run(3);
		Assert.Equal((2, 1), (hits, deaths));
		Assert.False(e);
		var ally = Lay.Enemy(new Vector3(0, 3000, 0), "Ally");
		ally.tag = "Ally";
		Fire(Gunner(new Vector3(0, 3000, -600), "Bandit2", "Ally"), "weapon_iris", ally);
		Host.Run(3);
		Assert.False(ally);
		var game = Object.FindObjectOfType<GameManager>();
		Assert.Equal((1, 10), (game.Killed, game.Score));
		Assert.Empty(Host.Errors);
	}

	// A blast harms what is within its radius: the bomb's target far away keeps its HP, one next to it loses it.
	[Fact]
	public void BlastHarmsWithinRadius()
	{
		Lay.Fresh("BaseDefense");
		var bomber = Lay.Aircraft("bomber");
		var bomb = MissionTests.Bomb(20, null);
		bomb.GetComponent<Damage>().Radius = 20;
		Lay.Go("weapon_mk82", bomber, typeof(WeaponLauncher)).GetComponent<WeaponLauncher>().Missile = bomb;
		Lay.Mission(bomber);
		var e = Lay.Enemy(Player.transform.position + new Vector3(0, 0, 2000), "Bandit");
		var wc = Player.GetComponent<WeaponController>();
		Host.Step();
		Assert.Same(e, wc.LaunchByName("weapon_mk82").GetComponent<MoverBomb>().Target);
		Host.Run(1.1f);
		Assert.Null(Object.FindObjectOfType<MoverBomb>());
		Assert.Equal(50, e.GetComponent<DamageManager>().HP);
		e.transform.position = Player.transform.position + new Vector3(0, -5, 0);
		Assert.NotNull(wc.LaunchByName("weapon_mk82"));
		Host.Step(2);
		Assert.Equal(30, e.GetComponent<DamageManager>().HP);
		Assert.Empty(Host.Errors);
	}

	// The player shot down: a life goes with the respawn message and a new aircraft; the last one opens paid respawns.
	[Fact]
	public void LastLifeLost()
	{
		Mission();
		var spawner = Object.FindObjectOfType<PlayerSpawner>();
		spawner.Lives = 2;
		var subtitle = Object.FindObjectOfType<UiController>().transform.Find("RespawnPanel/RespawnSubtitle").GetComponent<Text>();
		var first = Player;
		var gunner = Gunner(first.transform.position + new Vector3(0, 50, -300), "Gunner", "Player");
		Fire(gunner, "weapon_iris", first);
		Host.Run(2);
		Assert.False(first);
		Assert.Equal("1 LIFE REMAINING", subtitle.text);
		Assert.NotNull(Player);
		Assert.False(Lay.Active("PaidRespawnsPanel"));
		gunner.transform.position = Player.transform.position + new Vector3(0, 50, -300);
		Fire(gunner, "weapon_iris", Player);
		Host.Run(2);
		Assert.Null(Player);
		Assert.Equal("ALL LIVES EXHAUSTED", subtitle.text);
		Assert.True(Lay.Active("PaidRespawnsPanel"));
		Assert.Empty(Host.Errors);
	}

	// A launcher won't fire while reloading; reloadProgress climbs to 1, then it fires.
	[Fact]
	public void LauncherReloads()
	{
		Mission();
		var wc = Player.GetComponent<WeaponController>();
		Assert.Equal(1, wc.reloadProgress());
		Assert.NotNull(wc.LaunchWeapon());
		Assert.Null(wc.LaunchWeapon());
		Assert.Equal(0, wc.reloadProgress(), 0.01);
		Host.Run(1);
		Assert.Equal(0.5, wc.reloadProgress(), 0.02);
		Assert.Null(wc.LaunchWeapon());
		Host.Run(1.05f);
		Assert.Equal(1, wc.reloadProgress());
		Assert.NotNull(wc.LaunchWeapon());
		Assert.Empty(Host.Errors);
	}

	// A flare thrown from the targeted aircraft takes the enemy missile, which misses; no damage.
	[Fact]
	public void FlareDecoysMissile()
	{
		Mission();
		var flight = Player.GetComponent<FlightSystem>();
		flight.throwFlare();
		Assert.Null(GameObject.Find("Flare(Clone)"));
		var m = Fire(Gunner(Player.transform.position + new Vector3(0, 0, -1500), "Gunner", "Player"), "weapon_iris", Player).GetComponent<MoverMissile>();
		Host.Step();
		Assert.True(flight.flaresAvailable);
		flight.throwFlare();
		Assert.Equal("Flare(Clone)", m.Target.name);
		Assert.True(m.missed);
		Assert.False(flight.flaresAvailable);
		Host.Run(6);
		Assert.Equal(100, Player.GetComponent<DamageManager>().HP);
		Assert.Empty(Host.Errors);
	}

	// A pref absent gives its default; SetDefaultInt writes only an absent key.
	[Fact]
	public void PrefDefaults()
	{
		Lay.Fresh("MainMenu");
		Assert.Equal(7, EncryptedPrefs.GetInt("credits", 7));
		EncryptedPrefs.SetDefaultInt("credits", 500);
		Assert.Equal(500, EncryptedPrefs.GetInt("credits", 7));
		EncryptedPrefs.SetDefaultInt("credits", 9);
		EncryptedPrefs.SetInt("level", 0);
		EncryptedPrefs.SetDefaultInt("level", 3);
		Assert.Equal((500, 0), (EncryptedPrefs.GetInt("credits", 7), EncryptedPrefs.GetInt("level", 7)));
		Assert.Empty(Host.Errors);
	}
}
