// Stand-in for the hook events that HookGen generates for the game (namespace On.RoR2): not the
// real assembly. A handler added to an event wraps the method: the last one added runs first and
// gets the one before it, down to the stock method, as orig.
namespace On.RoR2
{
	public static class LunarSunBehavior
	{
		public delegate void orig_FixedUpdate(global::RoR2.LunarSunBehavior self);
		public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::RoR2.LunarSunBehavior self);

		public static event hook_FixedUpdate FixedUpdate;

		internal static void Invoke(orig_FixedUpdate stock, global::RoR2.LunarSunBehavior self)
		{
			var call = stock;
			foreach (hook_FixedUpdate hook in FixedUpdate?.GetInvocationList() ?? new hook_FixedUpdate[0])
			{
				var orig = call;
				call = s => hook(orig, s);
			}
			call(self);
		}
	}

	public static class GlobalEventManager
	{
		public delegate void orig_OnHitEnemy(global::RoR2.GlobalEventManager self, global::RoR2.DamageInfo damageInfo, UnityEngine.GameObject victim);
		public delegate void hook_OnHitEnemy(orig_OnHitEnemy orig, global::RoR2.GlobalEventManager self, global::RoR2.DamageInfo damageInfo, UnityEngine.GameObject victim);

		public static event hook_OnHitEnemy OnHitEnemy;

		internal static void Invoke(orig_OnHitEnemy stock, global::RoR2.GlobalEventManager self, global::RoR2.DamageInfo damageInfo, UnityEngine.GameObject victim)
		{
			var call = stock;
			foreach (hook_OnHitEnemy hook in OnHitEnemy?.GetInvocationList() ?? new hook_OnHitEnemy[0])
			{
				var orig = call;
				call = (s, d, v) => hook(orig, s, d, v);
			}
			call(self, damageInfo, victim);
		}
	}
}
