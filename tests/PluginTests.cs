using System;
using System.IO;
using Example;
using R2API.Utils;
using RoR2;
using RoR2.Projectile;
using SubmitToEgodeath.Util;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The plug-in is loaded once, as the mod loader does; every test reaches it through the hooks.
	/// The hooks, ProjectileManager and Time are shared, so the tests stay in this one class, which
	/// xunit runs one test at a time.
	/// </summary>
	public class PluginTests
	{
		private static readonly string loadLog;
		private static readonly GlobalEventManager events = new GameObject("GlobalEventManager").AddComponent<GlobalEventManager>();
		private static readonly GameObject enemy = new GameObject("Enemy");

		static PluginTests()
		{
			// The load log is kept so a test can read what the plug-in printed while loading.
			loadLog = Capture(() => Host.LoadPlugin());
		}

		public PluginTests()
		{
			ProjectileManager.instance.fired.Clear();
		}

		private static string Capture(Action action)
		{
			var console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try
			{
				action();
			}
			finally
			{
				// Restored in finally so a throwing action does not leave later output captured.
				Console.SetOut(console);
			}
			return output.ToString();
		}

		private static LunarSunBehavior Survivor(int egocentrism, float crit = 0f, float health = 100f)
		{
			var survivor = Host.MakeSurvivor(10f, crit, health, 100f);
			survivor.body.inventory.GiveItem(DLC1Content.Items.LunarSun, egocentrism);
			return survivor;
		}

		private static void Frames(LunarSunBehavior survivor, int count)
		{
			for (int i = 0; i < count; i++)
				Host.FixedFrame(survivor);
		}

		private static void Hit(LunarSunBehavior survivor, float damage, bool lunarSun)
		{
			var damageInfo = new DamageInfo { attacker = survivor.gameObject, damage = damage };
			// Only with the flag does the hit carry the LunarSun proc that bombs carry.
			if (lunarSun)
				damageInfo.procChainMask.AddProc(ProcType.LunarSun);
			events.OnHitEnemy(damageInfo, enemy);
		}

		[Fact]
		public void LoadBuildsTheTierOrderAndConnectsTheFrameHook()
		{
			Assert.Contains("Tier count: 9", loadLog);
			Assert.EndsWith("Egodeath loaded!", loadLog.Trim());

			var survivor = Survivor(1);
			Frames(survivor, 1);
			// Both timers start at 0, so one frame advancing each by one step leaves exactly
			// fixedDeltaTime.
			Assert.Equal(Time.fixedDeltaTime, survivor.GetFieldValue<float>("projectileTimer"));
			Assert.Equal(Time.fixedDeltaTime, survivor.GetFieldValue<float>("transformTimer"));
		}

		[Fact]
		public void BombFiresOnlyAfterItsIntervalWithStackedDamageProcAndRange()
		{
			var survivor = Survivor(1);
			// 140 frames are 2.8 seconds, too soon; 20 more reach 3.2 seconds and exactly one
			// bomb.
			Frames(survivor, 140);
			Assert.Empty(ProjectileManager.instance.fired);

			Frames(survivor, 20);
			var bomb = Assert.Single(ProjectileManager.instance.fired);
			// 46 to three decimals: body damage 10 times 4.6.
			Assert.Equal(10f * 4.6f, bomb.damage, 3);
			Assert.True(bomb.procChainMask.HasProc(ProcType.LunarSun));
			Assert.Same(survivor.gameObject, bomb.owner);
			Assert.Equal(16f, bomb.projectilePrefab.GetComponent<ProjectileSphereTargetFinder>().lookRange);
		}

		[Fact]
		public void NoBombWhileTheSlotIsFullThenOneOnTheFirstFreeFrame()
		{
			var survivor = Survivor(1);
			survivor.body.master.limitedSlots.Add(DeployableSlot.LunarSunBomb);
			// While the slot is listed as limited no bomb fires, even long past the interval; the
			// bomb comes on the first frame after the slot is freed.
			Frames(survivor, 200);
			Assert.Empty(ProjectileManager.instance.fired);

			survivor.body.master.limitedSlots.Clear();
			Frames(survivor, 1);
			Assert.Single(ProjectileManager.instance.fired);
		}

		[Fact]
		public void CritIsRolledOnBodyCritPlusTheAddedChance()
		{
			// At one stack the added chance is 0.15, so these give chances of 0 and above 100.
			Frames(Survivor(1, crit: -0.15f), 1000);
			Assert.All(ProjectileManager.instance.fired, bomb => Assert.False(bomb.crit));

			ProjectileManager.instance.fired.Clear();
			Frames(Survivor(1, crit: 100f), 1000);
			Assert.All(ProjectileManager.instance.fired, bomb => Assert.True(bomb.crit));
			// Requiring more than five bombs keeps the all-crit check from passing on an empty
			// list.
			Assert.True(ProjectileManager.instance.fired.Count > 5);
		}

		[Fact]
		public void ConversionTakesHigherTiersFirstAndNeverEgocentrismNorNoTier()
		{
			// Four copies: the interval is about 58.8 seconds and a pass takes five items.
			var survivor = Survivor(4);
			var inventory = survivor.body.inventory;
			var tiers = new[] { ItemTier.VoidBoss, ItemTier.VoidTier1, ItemTier.NoTier, ItemTier.Tier1, ItemTier.VoidTier3, ItemTier.Tier2, ItemTier.VoidTier2, ItemTier.Boss, ItemTier.Tier3, ItemTier.Lunar };
			var items = Array.ConvertAll(tiers, tier => ItemCatalog.Define(tier.ToString(), tier));
			foreach (var item in items)
				inventory.GiveItem(item, 1);

			// 2900 frames are 58 seconds, before the conversion; 50 more make 59 seconds, after
			// it.
			Frames(survivor, 2900);
			Assert.Equal(4, inventory.GetItemCount(DLC1Content.Items.LunarSun));

			Frames(survivor, 50);
			Assert.Equal(9, inventory.GetItemCount(DLC1Content.Items.LunarSun));
			foreach (var item in items)
				Assert.Equal(item.tier <= ItemTier.Boss ? 0 : 1, inventory.GetItemCount(item));
		}

		[Fact]
		public void ConversionWithNothingToTakeChangesNothing()
		{
			var survivor = Survivor(1);
			var noTier = ItemCatalog.Define("NoTier", ItemTier.NoTier);
			survivor.body.inventory.GiveItem(noTier, 1);

			// 3100 frames are 62 seconds, past the one-copy interval, yet the NoTier item is left
			// as it was.
			Frames(survivor, 3100);
			Assert.Equal(1, survivor.body.inventory.GetItemCount(DLC1Content.Items.LunarSun));
			Assert.Equal(1, survivor.body.inventory.GetItemCount(noTier));
		}

		[Fact]
		public void BombHitHealsByItsShareAndOverflowBecomesBarrier()
		{
			// Ten copies return 1% of the damage.
			var survivor = Survivor(10, health: 50f);
			var health = survivor.body.healthComponent;
			Hit(survivor, 100f, true);
			// 50 plus 1% of 100 gives 51, below full health, so no barrier.
			Assert.Equal(51f, health.health, 3);
			Assert.Equal(0f, health.barrier);

			health.health = 99.5f;
			Hit(survivor, 100f, true);
			Assert.Equal(100f, health.health);
			// 99.5 plus 1 is capped at 100, and the 0.5 beyond it becomes barrier.
			Assert.Equal(0.5f, health.barrier, 3);

			// From a thousand copies on, the share stays at 99.9% of the damage.
			survivor.body.inventory.GiveItem(DLC1Content.Items.LunarSun, 1990);
			Hit(survivor, 100f, true);
			// With 2000 copies the heal is 99.9, all of it barrier at full health: 0.5 plus 99.9
			// gives 100.4.
			Assert.Equal(100.4f, health.barrier, 3);
		}

		[Fact]
		public void StockOnHitRunsAfterTheHealOnEveryHit()
		{
			var survivor = Survivor(10, health: 50f);
			var output = Capture(() => Hit(survivor, 100f, false));
			// A hit without the LunarSun proc heals nothing, yet the stock method still runs.
			Assert.Equal(50f, survivor.body.healthComponent.health);
			Assert.Contains("stock OnHitEnemy ran", output);

			output = Capture(() => Hit(survivor, 100f, true));
			// The heal's log line must come before the stock method's output.
			Assert.True(output.IndexOf("Amount being healed") < output.IndexOf("stock OnHitEnemy ran"));
		}

		[Fact]
		public void FormulasKeepTheirBaseAndBounds()
		{
			Assert.Equal(3f, Formula.CalculateExponentialDivide(3f, 0, 1f, 1f));
			Assert.Equal(15f, Formula.CalculateHeadache(15f, 1));
			Assert.Equal(156.46f, Formula.CalculateHeadache(15f, 2), 2);
			Assert.Equal(60f, Formula.CalculateExponentialInterval(60f, 1));
			Assert.True(Formula.CalculateExponentialInterval(60f, 2) < 60f);
		}

		[Fact]
		public void TierNamesParseExactlyOrGiveNoTier()
		{
			Assert.Equal(ItemTier.VoidTier2, ItemUtil.GetTierFromString(" VoidTier2 "));
			// Surrounding spaces are ignored, but matching is case-sensitive, and anything unknown
			// or blank gives NoTier.
			foreach (var name in new[] { "", "  ", "Tier9x", "lunar" })
				Assert.Equal(ItemTier.NoTier, ItemUtil.GetTierFromString(name));
		}
	}
}
