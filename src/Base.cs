/*
 * Changes the Scrap Launcher's handling and stats when the plugin loads, driven by config entries
 * that Awake binds first. A hook on GenericProjectileBaseState.OnEnter picks out
 * FireGrenadeLauncher states. For those it can override fire duration and spread, and push the
 * body backwards along the aim ray, before running the original method. When tweaks are enabled,
 * Awake also edits the shared grenade projectile prefab and the launcher's SkillDef once, and
 * registers a matching description string. Most stat settings that equal their default leave the
 * game's own value alone.
 */
using BepInEx;
using BepInEx.Configuration;
using EntityStates;
using EntityStates.Toolbot;
using R2API;
using R2API.Utils;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;

namespace ScrapLauncherMobility
{
    /// <summary>
    /// The hard dependency stops this plugin loading without R2API. The soft one only orders
    /// loading after that plugin when it is present.
    /// </summary>
    [BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.elrizo.ToolbotDeconstructed", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInPlugin("com.elrizo.ScrapLauncherMobility", "ScrapLauncherMobility", "2.0.0")]
    [R2APISubmoduleDependency(nameof(LanguageAPI))]
    public class Base : BaseUnityPlugin
    {
        /// <summary>
        /// The hook reads these values on every shot, so a change to them takes effect on the next
        /// firing.
        /// </summary>
        public static ConfigEntry<bool> EnableMobility { get; set; }
        public static ConfigEntry<float> GroundDistance { get; set; }
        public static ConfigEntry<float> AirDistance { get; set; }

        /// <summary>
        /// The hook reads Duration, MinSpread and MaxSpread on every shot. The remaining entries
        /// are read only in Awake.
        /// </summary>
        public static ConfigEntry<bool> EnableTweaks { get; set; }
        public static ConfigEntry<float> Damage { get; set; }
        public static ConfigEntry<float> Radius { get; set; }
        public static ConfigEntry<float> Duration { get; set; }
        public static ConfigEntry<float> MinSpread { get; set; }
        public static ConfigEntry<float> MaxSpread { get; set; }
        public static ConfigEntry<float> Cooldown { get; set; }
        public static ConfigEntry<int> MaxCharges { get; set; }
        public static ConfigEntry<bool> ResetCooldown { get; set; }
        public static ConfigEntry<BlastAttack.FalloffModel> FalloffModel { get; set; }

        /// <summary>
        /// These serve as the config defaults and as the baseline the code compares against. The
        /// hook and most prefab edits run only when a setting differs from its default.
        /// defaultDamage is also the divisor for the damage multiplier.
        /// </summary>
        public static float defaultDamage = 3.6f; // 360% damage
        public static float defaultRadius = 7f; // 7m
        public static float defaultDuration = 0.3f; // 0.3s
        public static float defaultMinSpread = 0f; // no spread
        public static float defaultMaxSpread = 1f;
        public static float defaultCooldown = 1.5f; // 1.5s per charge
        public static int defaultStock = 4; // 4 stock
        public static BlastAttack.FalloffModel defaultFalloff = BlastAttack.FalloffModel.SweetSpot; // sweet spot falloff

        public void Awake()
        {
            // Mobility options
            EnableMobility = Config.Bind("Scrap Launcher Mobility", "Scrap Launcher Mobility", true, "Enable the mobility associated with Scrap Launcher");
            GroundDistance = Config.Bind("Scrap Launcher Mobility", "Ground Knockback Distance", 4f, "The force applied to the character when Scrap Launcher is used on the ground");
            AirDistance = Config.Bind("Scrap Launcher Mobility", "Air Knockback Distance", 10f, "The force applied to the character when Scrap Launcher is used in the air");

            // Tweaks options
            EnableTweaks = Config.Bind("Scrap Launcher Tweaks", "Scrap Launcher Tweaks", true, "Enable options to modify Scrap Launcher");
            Damage = Config.Bind("Scrap Launcher Tweaks", "Damage", defaultDamage, "The damage coefficient of Scrap Launcher");
            Radius = Config.Bind("Scrap Launcher Tweaks", "Radius", defaultRadius, "The radius of the Scrap Launcher explosion");
            Duration = Config.Bind("Scrap Launcher Tweaks", "Base Duration", defaultDuration, "The amount of time required to fire Scrap Launcher");
            MinSpread = Config.Bind("Scrap Launcher Tweaks", "Minimum Spread", defaultMinSpread, "The minimum spread of Scrap Launcher");
            MaxSpread = Config.Bind("Scrap Launcher Tweaks", "Maximum Spread", defaultMaxSpread, "The maximum spread of Scrap Launcher");
            Cooldown = Config.Bind("Scrap Launcher Tweaks", "Cooldown", defaultCooldown, "The cooldown of Scrap Launcher");
            MaxCharges = Config.Bind("Scrap Launcher Tweaks", "Stock", defaultStock, "The base max charges of Scrap Launcher");
            ResetCooldown = Config.Bind("Scrap Launcher Tweaks", "Reset Cooldown On Use", true, "Whether or not firing Scrap Launcher should restart the cooldown for reloading. This was false for a short time after the Anniversary Update");
            FalloffModel = Config.Bind("Scrap Launcher Tweaks", "Falloff Model", defaultFalloff, "Which falloff model the Scrap Launcher explosion will use");

            // Load prefab
            GameObject toolbotPrefab = Resources.Load<GameObject>("Prefabs/CharacterBodies/ToolbotBody");
            GameObject rocketPrefab = Resources.Load<GameObject>("prefabs/projectiles/ToolbotGrenadeLauncherProjectile");

            // Load skill
            SkillDef launcherSkillDef = toolbotPrefab.GetComponent<SkillLocator>().primary.skillFamily.variants[2].skillDef;

            // The hook fires for every GenericProjectileBaseState subclass, so the type test below
            // keeps other skills untouched. The original OnEnter runs last, after baseDuration and
            // spread have already been overwritten.
            On.EntityStates.GenericProjectileBaseState.OnEnter += (orig, self) =>
            {
                if (self is FireGrenadeLauncher) // Check if the state being entered is the Scrap Launcher firing state
                {
                    if (EnableTweaks.Value)
                    {
                        if (Duration.Value != defaultDuration)
                        {
                            // Change duration of fire
                            self.baseDuration = Duration.Value;
                        }

                        if (MinSpread.Value != defaultMinSpread)
                        {
                            // Change min spread
                            self.minSpread = MinSpread.Value;
                        }

                        if (MaxSpread.Value != defaultMaxSpread)
                        {
                            // Change max spread
                            self.maxSpread = MaxSpread.Value;
                        }
                    }

                    // The aim ray is fetched before the authority check, but it is used only when
                    // the push is applied.
                    if (EnableMobility.Value)
                    {
                        // Apply mobility
                        var aimRay = self.GetAimRay();
                        // Only the instance with authority applies the push, and only when the
                        // body and its motor exist. Other instances skip straight to the original
                        // method.
                        if (self.isAuthority && self.characterBody && self.characterBody.characterMotor)
                        {
                            float distance = self.characterBody.characterMotor.isGrounded ? GroundDistance.Value : AirDistance.Value;
                            // The configured distance is scaled down tenfold. For example, a
                            // ground value of 4 becomes 0.4 and an air value of 10 becomes 1.
                            distance /= 10f;
                            float mass = self.characterBody.characterMotor ? self.characterBody.characterMotor.mass : 1f;
                            float gravity = self.characterBody.acceleration;

                            // The scaled distance is treated as a height. It is turned into a
                            // speed using the body's acceleration, negated, as the gravity
                            // argument.
                            float kbForce = Trajectory.CalculateInitialYSpeedForHeight(distance, -gravity);
                            // Negating the force pushes the body opposite to where it aims. Firing
                            // downward therefore lifts it. The force is scaled by the motor's
                            // mass.
                            self.characterBody.characterMotor.ApplyForce(-kbForce * mass * (aimRay.direction), false, false);
                        }
                    }
                }

                // Invoke original method
                orig.Invoke(self);
            };

            // These edits touch the shared prefab and SkillDef only once, at load. Changing these
            // settings later has no effect until the plugin loads again.
            if (EnableTweaks.Value)
            {
                ProjectileImpactExplosion projectileImpactExplosion = rocketPrefab.GetComponent<ProjectileImpactExplosion>();

                if (Radius.Value != defaultRadius)
                {
                    // Change explosion radius
                    projectileImpactExplosion.blastRadius = Radius.Value;
                }

                if (FalloffModel.Value != defaultFalloff)
                {
                    // Change falloff model
                    projectileImpactExplosion.falloffModel = FalloffModel.Value;
                }

                // The coefficient is stored as a multiplier relative to the default. For example,
                // Damage 7.2 gives 7.2 / 3.6 = 2.
                if (Damage.Value != defaultDamage)
                {
                    // Change damage
                    projectileImpactExplosion.blastDamageCoefficient = Damage.Value / defaultDamage;
                }

                // Both values are set to the same number, so each recharge refills every charge.
                // For example, Stock 6 gives 6 max charges and 6 restored per recharge.
                if (MaxCharges.Value != defaultStock)
                {
                    // Change stock
                    launcherSkillDef.baseMaxStock = MaxCharges.Value;
                    launcherSkillDef.rechargeStock = MaxCharges.Value;
                }

                if (Cooldown.Value != defaultCooldown)
                {
                    // Change cooldown
                    launcherSkillDef.baseRechargeInterval = Cooldown.Value;
                }

                // Change cooldown reset on use
                launcherSkillDef.resetCooldownTimerOnUse = ResetCooldown.Value;

                // The description formats Damage with "P0", then strips spaces and commas. Under a
                // culture that writes "360 %", a value of 3.6 becomes "360%".
                string maxChargeString = $" Hold up to {MaxCharges.Value}.";

                // With a single charge, the "Hold up to" sentence is left out of the description.
                if (MaxCharges.Value == 1)
                {
                    maxChargeString = "";
                }

                // Apply language token
                LanguageAPI.Add("TOOLBOT_PRIMARY_ALT2_DESCRIPTION", $"Fire a rocket that explodes for <style=cIsDamage>{Damage.Value.ToString("P0").Replace(" ", "").Replace(",", "")} damage</style>." + maxChargeString);
            }
        }
    }
}
