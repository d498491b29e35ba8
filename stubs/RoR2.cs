// Stand-in for the game's own classes (namespaces RoR2 and RoR2.Projectile): not the real game.
// Only what the plug-in and the example's host part call. The stock bodies of the hooked methods
// are not rebuilt: the plug-in replaces FixedUpdate, and stock OnHitEnemy only says that it ran.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoR2
{
	public enum ItemIndex
	{
		None = -1
	}

	public enum ItemTier
	{
		Tier1,
		Tier2,
		Tier3,
		Lunar,
		Boss,
		NoTier,
		VoidTier1,
		VoidTier2,
		VoidTier3,
		VoidBoss
	}

	public enum ProcType
	{
		LunarSun
	}

	public enum DamageColorIndex
	{
		Item
	}

	public enum DeployableSlot
	{
		LunarSunBomb
	}

	public class ItemDef : ScriptableObject
	{
		public ItemTier tier;
		public ItemIndex itemIndex;
	}

	public static class ItemCatalog
	{
		private static readonly List<ItemDef> itemDefs = new List<ItemDef>();

		/// <summary>
		/// Gives the new item the next index.
		/// </summary>
		public static ItemDef Define(string name, ItemTier tier)
		{
			var itemDef = new ItemDef { name = name, tier = tier, itemIndex = (ItemIndex)itemDefs.Count };
			itemDefs.Add(itemDef);
			return itemDef;
		}

		public static ItemDef GetItemDef(ItemIndex itemIndex) => itemIndex >= 0 && (int)itemIndex < itemDefs.Count ? itemDefs[(int)itemIndex] : null;
	}

	public static class DLC1Content
	{
		public static class Items
		{
			public static readonly ItemDef LunarSun = ItemCatalog.Define("LunarSun", ItemTier.Lunar);
		}
	}

	public class Inventory : MonoBehaviour
	{
		private readonly Dictionary<ItemIndex, int> counts = new Dictionary<ItemIndex, int>();

		/// <summary>
		/// Held items in order of first acquisition; an item leaves it when its count reaches 0.
		/// </summary>
		public readonly List<ItemIndex> itemAcquisitionOrder = new List<ItemIndex>();

		public void GiveItem(ItemDef itemDef, int count) => Change(itemDef.itemIndex, count);

		public void RemoveItem(ItemIndex itemIndex, int count) => Change(itemIndex, -count);

		public int GetItemCount(ItemDef itemDef) => counts.TryGetValue(itemDef.itemIndex, out var count) ? count : 0;

		private void Change(ItemIndex itemIndex, int delta)
		{
			counts.TryGetValue(itemIndex, out var had);
			var now = Math.Max(0, had + delta);
			counts[itemIndex] = now;
			if (had == 0 && now > 0)
				itemAcquisitionOrder.Add(itemIndex);
			else if (now == 0)
				itemAcquisitionOrder.Remove(itemIndex);
		}
	}

	public class CharacterMaster : MonoBehaviour
	{
		public float luck;

		/// <summary>
		/// Set by the host: the slots whose deployables are at their limit.
		/// </summary>
		public readonly HashSet<DeployableSlot> limitedSlots = new HashSet<DeployableSlot>();

		public bool IsDeployableLimited(DeployableSlot slot) => limitedSlots.Contains(slot);
	}

	public class CharacterBody : MonoBehaviour
	{
		public CharacterMaster master;
		public Inventory inventory;
		public HealthComponent healthComponent;
		public float crit;
		public float damage;
		public bool wasLucky;
	}

	public class HealthComponent : MonoBehaviour
	{
		public float health;
		public float fullHealth;
		public float barrier;

		public float Heal(float amount, ProcChainMask procChainMask, bool nonRegen)
		{
			var before = health;
			health = Math.Min(health + amount, fullHealth);
			return health - before;
		}

		public void AddBarrier(float value) => barrier += value;
	}

	public struct ProcChainMask
	{
		private uint mask;

		public void AddProc(ProcType procType) => mask |= 1u << (int)procType;

		public bool HasProc(ProcType procType) => (mask & (1u << (int)procType)) != 0;
	}

	public class DamageInfo
	{
		public GameObject attacker;
		public float damage;
		public ProcChainMask procChainMask;
	}

	public static class CharacterMasterNotificationQueue
	{
		public enum TransformationType
		{
			LunarSun
		}

		public static void PushItemTransformNotification(CharacterMaster master, ItemIndex oldIndex, ItemIndex newIndex, TransformationType transformationType)
		{
			Console.WriteLine($"{master.name}: {ItemCatalog.GetItemDef(oldIndex).name} became {ItemCatalog.GetItemDef(newIndex).name} ({transformationType})");
		}
	}

	/// <summary>
	/// An item behaviour on the body's GameObject. All behaviours share one bomb prefab.
	/// </summary>
	public class LunarSunBehavior : MonoBehaviour
	{
		private static GameObject sharedPrefab;

		public CharacterBody body;
		public int stack;
		private GameObject projectilePrefab;
#pragma warning disable CS0169 // The plug-in reads and writes the timers by reflection.
		private float projectileTimer;
		private float transformTimer;
#pragma warning restore CS0169

		private void Awake()
		{
			if (sharedPrefab == null)
			{
				sharedPrefab = new GameObject("LunarSunProjectile");
				sharedPrefab.AddComponent<Projectile.ProjectileSphereTargetFinder>();
			}
			projectilePrefab = sharedPrefab;
		}

		public void FixedUpdate() => On.RoR2.LunarSunBehavior.Invoke(self => { }, this);
	}

	public class GlobalEventManager : MonoBehaviour
	{
		public void OnHitEnemy(DamageInfo damageInfo, GameObject victim)
		{
			On.RoR2.GlobalEventManager.Invoke((self, info, target) => Console.WriteLine($"GlobalEventManager: stock OnHitEnemy ran on {target.name}"), this, damageInfo, victim);
		}
	}
}

namespace RoR2.Projectile
{
	public class ProjectileSphereTargetFinder : MonoBehaviour
	{
		public float lookRange;
	}

	public struct FireProjectileInfo
	{
		public GameObject projectilePrefab;
		public bool crit;
		public float damage;
		public DamageColorIndex damageColorIndex;
		public float force;
		public GameObject owner;
		public Vector3 position;
		public Quaternion rotation;
		public ProcChainMask procChainMask;
	}

	public class ProjectileManager
	{
		public static readonly ProjectileManager instance = new ProjectileManager();

		/// <summary>
		/// Every projectile fired, in order, for the host to read.
		/// </summary>
		public readonly List<FireProjectileInfo> fired = new List<FireProjectileInfo>();

		public void FireProjectile(FireProjectileInfo fireProjectileInfo) => fired.Add(fireProjectileInfo);
	}
}
