using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using RoR2;
using RoR2.Projectile;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The mod loader's and the game's part: loads the plug-in, keeps a survivor and delivers hits.
	/// </summary>
	public static class Host
	{
		/// <summary>
		/// As the mod loader does: the class marked BepInPlugin becomes a component, so its Awake runs.
		/// </summary>
		public static BaseUnityPlugin LoadPlugin()
		{
			// Takes the first type carrying BepInPlugin; First throws if there is none.
			var pluginType = Assembly.Load("SubmitToEgodeath").GetTypes().First(type => type.GetCustomAttribute<BepInPlugin>() != null);
			// AddComponent runs the plug-in's Awake at once, before any frame or hit below.
			return (BaseUnityPlugin)new GameObject("BepInEx_Manager").AddComponent(pluginType);
		}

		public static LunarSunBehavior MakeSurvivor(float damage, float crit, float health, float fullHealth)
		{
			var master = new GameObject("SurvivorMaster").AddComponent<CharacterMaster>();
			var survivor = new GameObject("Survivor");
			var body = survivor.AddComponent<CharacterBody>();
			body.master = master;
			// The inventory sits on the master's GameObject, not on the survivor's.
			body.inventory = master.gameObject.AddComponent<Inventory>();
			body.healthComponent = survivor.AddComponent<HealthComponent>();
			body.damage = damage;
			body.crit = crit;
			body.healthComponent.health = health;
			body.healthComponent.fullHealth = fullHealth;
			// Awake runs inside AddComponent, before body is set on the next line.
			var behaviour = survivor.AddComponent<LunarSunBehavior>();
			behaviour.body = body;
			return behaviour;
		}

		/// <summary>
		/// One fixed frame; the game keeps the behaviour's stack at the inventory's Egocentrism count.
		/// </summary>
		public static void FixedFrame(LunarSunBehavior behaviour)
		{
			// Re-reading the count each frame lets items that were given or converted take effect
			// from the next frame.
			behaviour.stack = behaviour.body.inventory.GetItemCount(DLC1Content.Items.LunarSun);
			behaviour.FixedUpdate();
		}

		public static void Hit(GlobalEventManager events, FireProjectileInfo bomb, GameObject victim)
		{
			// Only owner, damage and proc mask carry over; the bomb's crit is not passed on.
			events.OnHitEnemy(new DamageInfo { attacker = bomb.owner, damage = bomb.damage, procChainMask = bomb.procChainMask }, victim);
		}
	}

	public static class Program
	{
		public static void Main()
		{
			Host.LoadPlugin();

			var survivor = Host.MakeSurvivor(12f, 5f, 99f, 100f);
			var inventory = survivor.body.inventory;
			inventory.GiveItem(DLC1Content.Items.LunarSun, 2);
			inventory.GiveItem(ItemCatalog.Define("Syringe", ItemTier.Tier1), 3);
			inventory.GiveItem(ItemCatalog.Define("Key", ItemTier.NoTier), 1);
			inventory.GiveItem(ItemCatalog.Define("Brooch", ItemTier.Tier3), 1);
			inventory.GiveItem(ItemCatalog.Define("Polyp", ItemTier.VoidTier1), 1);
			inventory.GiveItem(ItemCatalog.Define("Pearl", ItemTier.Boss), 1);
			inventory.GiveItem(ItemCatalog.Define("Glass", ItemTier.Lunar), 1);

			Console.WriteLine("\n61 seconds of fixed frames:");
			// At the stub's 0.02-second step this is about 3050 frames.
			for (int frame = 0; frame < 61f / Time.fixedDeltaTime; frame++)
				Host.FixedFrame(survivor);

			var bombs = ProjectileManager.instance.fired;
			Console.WriteLine($"\nBombs fired: {bombs.Count} (body damage {survivor.body.damage})");
			foreach (var group in bombs.GroupBy(bomb => bomb.damage))
				Console.WriteLine($"  damage {group.Key}: {group.Count()} bombs, {group.Count(bomb => bomb.crit)} crits");
			Console.WriteLine($"Bomb target range: {bombs[0].projectilePrefab.GetComponent<ProjectileSphereTargetFinder>().lookRange}");

			Console.WriteLine("\nInventory after:");
			foreach (var itemIndex in inventory.itemAcquisitionOrder)
			{
				var itemDef = ItemCatalog.GetItemDef(itemIndex);
				Console.WriteLine($"  {itemDef.name} ({itemDef.tier}) x{inventory.GetItemCount(itemDef)}");
			}

			var health = survivor.body.healthComponent;
			Console.WriteLine($"\nBefore the hits: health {health.health}/{health.fullHealth}, barrier {health.barrier}");
			var events = new GameObject("GlobalEventManager").AddComponent<GlobalEventManager>();
			var enemy = new GameObject("Enemy");
			// Hits with the last three bombs fired; with fewer than three, Skip takes them all.
			foreach (var bomb in bombs.Skip(bombs.Count - 3))
				Host.Hit(events, bomb, enemy);
			Console.WriteLine($"After the hits: health {health.health}/{health.fullHealth}, barrier {health.barrier}");
		}
	}
}
