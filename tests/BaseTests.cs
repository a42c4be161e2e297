/*
 * Tests drive the plug-in the way a mod loader would: each test calls Start to load a fresh game,
 * write or remove the settings file, and run Awake. Then each test checks what changed. Some check
 * the written config file. Others fire states through Game.Fire and read the velocity change. The
 * rest read the launcher skill, the explosion, or the description string.
 */
using System;
using System.IO;
using EntityStates;
using EntityStates.Toolbot;
using RoR2;
using UnityEngine;
using Xunit;
using static RoR2.Game;

namespace ScrapLauncherMobility.Tests
{
    // Settings, hooks and assets are static, so every test stays in this one class and runs in turn.
    public class BaseTests
    {
        /// <summary>
        /// The file the plug-in's Config opens, named after its GUID under the working folder.
        /// </summary>
        private const string ConfigPath = "BepInEx/config/com.elrizo.ScrapLauncherMobility.cfg";
        /// <summary>
        /// A section header that puts the settings after it under the tweaks section, since saved
        /// values are looked up by section and key.
        /// </summary>
        private const string Tweaks = "[Scrap Launcher Tweaks]\n";

        private static readonly Vector3 Down = new Vector3 { y = -1f };

        /// <summary>
        /// Game.Load clears the string table, so this gives the token itself when the plug-in added
        /// no text.
        /// </summary>
        private static string Description => Language.GetString("TOOLBOT_PRIMARY_ALT2_DESCRIPTION");

        // Starts a new game, changed by the test, and the plug-in with these settings; none is a first start.
        private static void Start(string settings = "", Action changeGame = null)
        {
            // The game loads first so that changeGame alters this game's fresh assets, before
            // Awake reads them.
            Game.Load();
            changeGame?.Invoke();
            Directory.CreateDirectory("BepInEx/config");
            // Deleting the file keeps one test's settings from leaking into the next; with no
            // file, every Bind keeps and writes its default.
            File.Delete(ConfigPath);
            if (settings != "")
            {
                File.WriteAllText(ConfigPath, settings);
            }
            new GameObject().AddComponent<Base>().Awake();
        }

        [Fact]
        public void FirstStartWritesTheSettingsAndTheNextReadsTheUsersEdits()
        {
            Start();
            string written = File.ReadAllText(ConfigPath);
            Assert.Contains("[Scrap Launcher Mobility]\n\n# Enable the mobility associated with Scrap Launcher\n# Default value: True\nScrap Launcher Mobility = True\n", written);
            Assert.Contains("\n[Scrap Launcher Tweaks]\n", written);
            // Counts occurrences of " = ", one per bound "key = value" line, so thirteen settings
            // were bound.
            Assert.Equal(13, written.Split(" = ").Length - 1);

            // An unreadable value keeps its default.
            Start(written.Replace("Radius = 7", "Radius = 10").Replace("Damage = 3.6", "Damage = lots").Replace("Model = SweetSpot", "Model = None"));
            // Radius 10 and model None are read, but "lots" fails Convert.ChangeType, so Damage
            // stays 3.6.
            Assert.Equal((10f, 3.6f, BlastAttack.FalloffModel.None), (Base.Radius.Value, Base.Damage.Value, Base.FalloffModel.Value));
        }

        [Fact]
        public void ShotPushesAgainstTheAimWithGroundOrAirStrength()
        {
            Start();
            var ground = Fire(new FireGrenadeLauncher(), true, new Vector3 { y = -0.6f, z = 0.8f });
            // The push is opposite the aim: aim (0, -0.6, 0.8) gives (0, 4.8, -6.4), a change of
            // length 8 on the ground.
            Assert.Equal((0f, 4.8, -6.4), (ground.x, Math.Round(ground.y, 2), Math.Round(ground.z, 2)));
            // In the air, aiming straight down pushes up by about 12.65.
            Assert.Equal(12.65, Fire(new FireGrenadeLauncher(), false, Down).y, 2);
        }

        [Fact]
        public void NoPushWithoutAuthorityOrMotorOrWithMobilityOff()
        {
            Start();
            Assert.Equal(0f, Fire(new FireGrenadeLauncher(), false, Down, authority: false).y);
            // Has no assert; the test fails only if firing with no motor throws.
            Fire(new FireGrenadeLauncher(), false, Down, motor: false);
            // Lower-case "false" still parses, because Convert.ChangeType reads bools regardless
            // of case.
            Start("[Scrap Launcher Mobility]\nScrap Launcher Mobility = false\n");
            Assert.Equal(0f, Fire(new FireGrenadeLauncher(), false, Down).y);
        }

        [Fact]
        public void ShotTweaksChangeOnlyTheLauncherStateBeforeItsOwnEntry()
        {
            Start(Tweaks + "Base Duration = 0.5\nMinimum Spread = 0.2\nMaximum Spread = 2\n");
            var launcher = new FireGrenadeLauncher();
            Fire(launcher, false, Down);
            // The state's own entry copies baseDuration into duration, so 0.5 here shows the tweak
            // was set before that entry ran.
            Assert.Equal((0.5f, 0.2f, 2f), (launcher.duration, launcher.minSpread, launcher.maxSpread));

            var other = new GenericProjectileBaseState();
            // A state that is not the launcher gets no push and keeps its zero spread.
            Assert.Equal((0f, 0f), (Fire(other, false, Down).y, other.maxSpread));
        }

        [Fact]
        public void ExplosionTweaksAreWrittenToTheProjectile()
        {
            Start(Tweaks + "Radius = 10\nFalloff Model = None\nDamage = 5.4\n");
            // The expected 1.5 matches 5.4 over the default 3.6, and rounding to five places
            // absorbs float error.
            Assert.Equal((10f, BlastAttack.FalloffModel.None, 1.5), (launcherExplosion.blastRadius, launcherExplosion.falloffModel, Math.Round(launcherExplosion.blastDamageCoefficient, 5)));
        }

        [Fact]
        public void SkillTweaksAreWrittenToTheLauncherSkill()
        {
            Start(Tweaks + "Stock = 2\nCooldown = 3\nReset Cooldown On Use = false\n");
            // One Stock setting sets both the maximum stock and the stock regained per recharge.
            Assert.Equal((2, 2, 3f, false), (launcherSkill.baseMaxStock, launcherSkill.rechargeStock, launcherSkill.baseRechargeInterval, launcherSkill.resetCooldownTimerOnUse));
        }

        [Fact]
        public void DescriptionShowsDamageAndStockUnlessStockIsOneOrTweaksAreOff()
        {
            Start();
            // Damage 3.6 shows as 360%, and the default stock of 4 adds the "Hold up to" sentence.
            Assert.Equal("Fire a rocket that explodes for <style=cIsDamage>360% damage</style>. Hold up to 4.", Description);
            Start(Tweaks + "Damage = 5.4\nStock = 1\n");
            // A stock of 1 leaves out the "Hold up to" sentence.
            Assert.Equal("Fire a rocket that explodes for <style=cIsDamage>540% damage</style>.", Description);
            Start(Tweaks + "Scrap Launcher Tweaks = false\n");
            // With tweaks off, no text is added, so the token itself comes back.
            Assert.Equal("TOOLBOT_PRIMARY_ALT2_DESCRIPTION", Description);
        }

        [Theory]
        [InlineData("")]
        [InlineData(Tweaks + "Scrap Launcher Tweaks = false\nRadius = 10\nStock = 2\nReset Cooldown On Use = false\nBase Duration = 0.5\n")]
        public void TweaksOffOrAtTheirDefaultsLeaveTheGamesValues(string settings)
        {
            // The game's values differ from the plug-in's defaults here, so any write would show.
            Start(settings, () => (launcherExplosion.blastRadius, launcherSkill.baseMaxStock) = (9f, 5));
            // The game's own base duration here is 0.4, not 0.3, so the test can tell whether the
            // plug-in overwrote it.
            var launcher = new FireGrenadeLauncher { baseDuration = 0.4f };
            Fire(launcher, false, Down);
            Assert.Equal((0.4f, 9f, 5, 1, true), (launcher.duration, launcherExplosion.blastRadius, launcherSkill.baseMaxStock, launcherSkill.rechargeStock, launcherSkill.resetCooldownTimerOnUse));
        }
    }
}
