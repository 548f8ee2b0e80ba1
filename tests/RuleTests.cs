using UnityEngine;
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
		var e = Lay.Go(name);
		// The gunner stays inactive while its launcher and TargetTag are set, and is activated
		// only once configured.
		e.SetActive(false);
		e.transform.position = at;
		Lay.Go("weapon_iris", e, typeof(WeaponLauncher)).GetComponent<WeaponLauncher>().Missile = Lay.Missile();
		var wc = e.AddComponent<WeaponController>();
		wc.TargetTag = new[] { targetTag };
		e.SetActive(true);
		return wc;
	}

	static GameObject Fire(WeaponController wc, string weapon, GameObject at)
	{
		// Every launcher under the controller is aimed before LaunchByName, whose result tests
		// assert non-null when a launch should happen.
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
		// One iris hit takes the 150 HP enemy down to 50, so it deals 100 here.
		Assert.Equal((50f, 1, 0), (dm.HP, hits, deaths));
		foreach (var w in new[] { "weapon_meteor", "weapon_minigun" }) Assert.NotNull(Fire(wc, w, e));
		Host.Run(3);
		// The two later shots add one hit in all and finish the enemy: OnDestroy ran once and the
		// object now compares false.
		Assert.Equal((2, 1), (hits, deaths));
		Assert.False(e);
		var ally = Lay.Enemy(new Vector3(0, 3000, 0), "Ally");
		ally.tag = "Ally";
		Fire(Gunner(new Vector3(0, 3000, -600), "Bandit2", "Ally"), "weapon_iris", ally);
		Host.Run(3);
		Assert.False(ally);
		var game = Object.FindObjectOfType<GameManager>();
		// Killed stays 1 and Score 10, since the ally destroyed by the enemy gunner adds nothing.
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
		// Though the first bomb was aimed at e, it is gone after 1.1 s, and e, 2000 ahead, keeps
		// its 50 HP.
		Assert.Equal(50, e.GetComponent<DamageManager>().HP);
		e.transform.position = Player.transform.position + new Vector3(0, -5, 0);
		Assert.NotNull(wc.LaunchByName("weapon_mk82"));
		Host.Step(2);
		// Moved 5 below the player, well inside the radius of 20, e drops from 50 to 30.
		Assert.Equal(30, e.GetComponent<DamageManager>().HP);
		Assert.Empty(Host.Errors);
	}
}
