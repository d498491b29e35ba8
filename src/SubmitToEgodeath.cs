/*
 * BepInEx plugin entry point that sets up logging, builds the Egocentrism replacement and
 * subscribes its two handlers to game hooks. The R2API item and language modules must be loaded
 * first.
 */
using BepInEx;
using BepInEx.Logging;
using R2API.Utils;
using RoR2;
using RoR2.Projectile;
using System;
using System.Security.Permissions;
using System.Security;
using UnityEngine;
using SubmitToEgodeath.Hooks;

#pragma warning disable CS0618 // Type or member is obsolete
[assembly: SecurityPermission(SecurityAction.RequestMinimum, SkipVerification = true)]
#pragma warning restore CS0618 // Type or member is obsolete

namespace SubmitToEgodeath
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    [BepInDependency("com.bepis.r2api.items", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.language", BepInDependency.DependencyFlags.HardDependency)]
    internal class SubmitToEgodeath : BaseUnityPlugin
    {
        /// <summary>
        /// Resolves to "obrirex.SubmitToEgodeath".
        /// </summary>
        public const string PluginGUID = PluginAuthor + "." + PluginName;
        public const string PluginAuthor = "obrirex";
        public const string PluginName = "SubmitToEgodeath";
        public const string PluginVersion = "1.0.0";

		private CustomEgocentrism CustomEgocentrism;

		/// <summary>
		/// Log.Init comes first because the CustomEgocentrism constructor already logs while
		/// building its priority list.
		/// </summary>
		public void Awake()
        {
			Log.Init(Logger);

			Log.Info("Loading Egodeath...");

			CustomEgocentrism = new CustomEgocentrism();

			Log.Info("Connecting hooks...");
			ConnectHooks();

			Log.Info("Egodeath loaded!");
		}

		/// <summary>
		/// FixedUpdate fully replaces the vanilla method, while OnHitEnemy wraps it. Nothing here
		/// unsubscribes either handler.
		/// </summary>
		private void ConnectHooks()
        {
			//procs.
			On.RoR2.LunarSunBehavior.FixedUpdate += CustomEgocentrism.FixedUpdate;
			On.RoR2.GlobalEventManager.OnHitEnemy += CustomEgocentrism.OnHitEnemy;
		}
    }
}
