/*
 * Replaces Egocentrism's per-tick behavior and adds healing to its projectile hits. The
 * FixedUpdate hook reads the behavior's private fields by reflection. It fires a stack-scaled
 * projectile when its timer elapses, and periodically converts other items into Egocentrism in the
 * tier order built once in the constructor. The original method is never called, so the timers
 * persist only through the write-back at the end. OnHitEnemy recognises hits tagged with the
 * LunarSun proc and heals the attacker, overflowing into barrier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RoR2.Projectile;
using RoR2;
using SubmitToEgodeath.Util;
using System.Xml.Schema;
using R2API.Utils;

namespace SubmitToEgodeath.Hooks
{
	internal class CustomEgocentrism
	{
		/// <summary>
		/// Tiers in consumption order; index 0 is converted first.
		/// </summary>
		private List<ItemTier> TransformPriority { get; set; }
		private const string priority = "Lunar,Boss,Tier3,Tier2,Tier1,VoidBoss,VoidTier3,VoidTier2,VoidTier1";

		public CustomEgocentrism()
        {
			BuildTransformPriority();
		}

		private void BuildTransformPriority()
        {
			Log.Info("Building item transform priority list...");
			TransformPriority = new List<ItemTier>();
			// Names that don't parse to a tier are dropped, so the list can hold fewer than the
			// nine in the string.
			var tierStrs = priority.Split(',');

            foreach (var tierStr in tierStrs)
            {
				var tier = Util.ItemUtil.GetTierFromString(tierStr);

				if (tier != ItemTier.NoTier)
					TransformPriority.Add(tier);
				else
					Log.Debug("Invalid tier input into Transform Priority: " + tierStr);
            }

			Log.Info($"Item transform priority list built! Tier count: {TransformPriority.Count}");
		}

		public void FixedUpdate(On.RoR2.LunarSunBehavior.orig_FixedUpdate _orig, LunarSunBehavior self)
		{
			var body = self.GetFieldValue<CharacterBody>("body");

			var projectilePrefab = self.GetFieldValue<GameObject>("projectilePrefab");

			var stack = self.GetFieldValue<int>("stack");

			var projectileTimer = self.GetFieldValue<float>("projectileTimer");

			var transformTimer = self.GetFieldValue<float>("transformTimer");


			projectileTimer += Time.fixedDeltaTime;
			// The interval is 3 / stack seconds, so stack 3 fires once per second. While the owner
			// is at its LunarSunBomb deployable limit nothing fires, but the timer keeps growing.
			if (!body.master.IsDeployableLimited(DeployableSlot.LunarSunBomb) && projectileTimer > GetProjectileInterval(stack))
			{
				projectileTimer = 0f;
				// The range (15 + stack) is written onto the prefab's component, so it carries
				// over to every projectile spawned from that prefab afterwards.
				ProjectileSphereTargetFinder component = projectilePrefab.GetComponent<ProjectileSphereTargetFinder>();

				if (component)
					component.lookRange = GetProjectileRange(stack);
				else
					Log.Error("Unable to modify Egocentrism projectile range - ProjectileSphereTargetFinder is missing, somehow.");

				// Tagging the shot with LunarSun is what lets OnHitEnemy recognise its hits and
				// heal.
				ProcChainMask procChainMask = default;
				procChainMask.AddProc(ProcType.LunarSun);

				// Damage is body damage times 3.6 + stack, e.g. 5.6x at stack 2. At stack 1 the
				// crit bonus adds 15 / 100 = 0.15 to body.crit.
				var fireProjectileInfo = new FireProjectileInfo
				{
					projectilePrefab = projectilePrefab,
					crit = RollCrit(body.crit + GetAddedCritChance(15f, stack), body),
					damage = body.damage * GetProjectileDamage(stack),
					damageColorIndex = DamageColorIndex.Item,
					force = 0f,
					owner = self.gameObject,
					position = body.transform.position,
					rotation = Quaternion.identity,
					procChainMask = procChainMask
				};
				ProjectileManager.instance.FireProjectile(fireProjectileInfo);
			}
			transformTimer += Time.fixedDeltaTime;
			// The interval is 60 s at one stack and shrinks exponentially with more. Each firing
			// converts round(1 + stack) items, e.g. 2 at stack 1.
			if (transformTimer > GetTransformInterval(stack))
			{
				transformTimer = 0f;
				if (body.master && body.inventory)
				{
					var transformAmount = GetTransformAmount(stack);
					for (int i = 0; i < transformAmount; i++)
					{
						// Rebuilt on every pass so the item removed in the previous pass is
						// reflected.
						var items = body.inventory.itemAcquisitionOrder.ToList(); //i HATE linq :(
						// Tiers absent from TransformPriority get -1 and sort first. List.Sort is
						// unstable, so ties need not keep acquisition order.
						items.Sort((ItemIndex index1, ItemIndex index2) =>
						{
							int index1Priority = TransformPriority.IndexOf(ItemCatalog.GetItemDef(index1).tier);

							int index2Priority = TransformPriority.IndexOf(ItemCatalog.GetItemDef(index2).tier);

							if (index1Priority > index2Priority)
								return 1;
							else if (index1Priority < index2Priority)
								return -1;

							return 0;
						});

						ItemIndex itemIndex = ItemIndex.None;

						// Takes the first item that isn't Egocentrism and has a real tier, passing
						// over untiered items the sort put first.
						foreach (var testItem in items)
						{
							if (testItem == DLC1Content.Items.LunarSun.itemIndex)
								continue;

							var itemDef = ItemCatalog.GetItemDef(testItem);
							if (itemDef && itemDef.tier != ItemTier.NoTier)
							{
								itemIndex = testItem;
								break;
							}
						}

						// With nothing eligible the pass is skipped; later passes see the same
						// inventory and also do nothing.
						if (itemIndex == ItemIndex.None)
							continue;

						body.inventory.RemoveItem(itemIndex, 1);
						body.inventory.GiveItem(DLC1Content.Items.LunarSun, 1);
						CharacterMasterNotificationQueue.PushItemTransformNotification(body.master, itemIndex, DLC1Content.Items.LunarSun.itemIndex, CharacterMasterNotificationQueue.TransformationType.LunarSun);
					}
				}
			}

			self.SetFieldValue<float>("projectileTimer", projectileTimer);
			self.SetFieldValue<float>("transformTimer", transformTimer);
		}

		public void OnHitEnemy(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo damageInfo, GameObject victim)
		{
			var body = damageInfo.attacker ? damageInfo.attacker.GetComponent<CharacterBody>() : null;

			if (body && damageInfo.procChainMask.HasProc(ProcType.LunarSun))
			{
				Log.Debug("meatball damage detected, checking to see if it was intentional");
				var count = body.inventory.GetItemCount(DLC1Content.Items.LunarSun);

				if (count > 0)
                {
					Log.Debug($"Landed it! Attacker values: {body.healthComponent.health}/{body.healthComponent.fullHealth}");

					float fullHp = body.healthComponent.fullHealth;
					float healFraction = Mathf.Min(count / 1000f, 0.999f);

					float heal = damageInfo.damage * healFraction;

					float barrier = 0f;

					// Healing past full health becomes barrier: at 95/100 HP, a heal of 10
					// restores 5 and grants 5 barrier.
					if (body.healthComponent.health + heal > fullHp)
                    {
						barrier = heal - (fullHp - body.healthComponent.health);
						heal -= barrier;
                    }

					Log.Debug($"Amount being healed for: {heal} // Amount being shielded for: {barrier}");

					body.healthComponent.Heal(heal, damageInfo.procChainMask, true);

					body.healthComponent.AddBarrier(barrier);
				}
			}

			orig.Invoke(self, damageInfo, victim); //must be last, regardless.
		}

		/// <summary>
		/// Emulates luck: |luck| rounded up gives extra rolls, and positive luck keeps the lowest
		/// roll, negative the highest. Chance is a percentage against a 0–100 roll. E.g. with
		/// chance 20, luck 1 and rolls 50 then 10, it keeps 10, crits, and sets wasLucky because
		/// the first roll alone would have failed.
		/// </summary>
		private bool RollCrit(float chance, CharacterBody body)
        {
			if (chance <= 0f)
				return false;

			float luck = body.master ? body.master.luck : 0f;
			int extraRolls = Mathf.CeilToInt(Mathf.Abs(luck));
			float roll = UnityEngine.Random.Range(0f, 100f);
			float firstRoll = roll;
			for (int i = 0; i < extraRolls; i++)
			{
				float reroll = UnityEngine.Random.Range(0f, 100f);
				if (luck > 0f)
				{
					roll = Mathf.Min(roll, reroll);
				}
				else
				{
					roll = Mathf.Max(roll, reroll);
				}
			}
			if (roll <= chance)
			{
				if (firstRoll > chance && body.master)
				{
					body.wasLucky = true;
				}
				return true;
			}
			return false;
		}

		private float GetProjectileInterval(int stack)
        {
			return Formula.CalculateExponentialDivide(3f, stack, 1f, 1f);
        }
		
		private float GetProjectileRange(int stack)
        {
			return Formula.CalculateExponentialAdd(15f, stack, 1f, 1f);
        }

		private float GetAddedCritChance(float baseValue, int stack)
		{
			return Formula.CalculateHeadache(baseValue, stack) / 100f;
		}

		private float GetProjectileDamage(int stack)
        {
			return Formula.CalculateExponentialAdd(3.6f, stack, 1f, 1f);
        }

		private float GetTransformInterval(int stack)
        {
			return Formula.CalculateExponentialInterval(60f, stack);
        }

		private int GetTransformAmount(int stack)
        {
			return Mathf.RoundToInt(Formula.CalculateExponentialAdd(1f, stack, 1, 1));
        }
	}
}
