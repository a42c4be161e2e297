// The start: does the game's and the mod loader's part, then shows what the plug-in changed.
using System;
using EntityStates;
using EntityStates.Toolbot;
using RoR2;
using ScrapLauncherMobility;
using UnityEngine;

Game.Load();
// As the mod loader does: add the plug-in to a game object, then call Awake.
new GameObject().AddComponent<Base>().Awake();

var explosion = Game.launcherExplosion;
var skill = Game.launcherSkill;
Console.WriteLine($"Explosion: radius {explosion.blastRadius}, falloff {explosion.falloffModel}, coefficient {explosion.blastDamageCoefficient:0.###}");
Console.WriteLine($"Skill: stock {skill.baseMaxStock}, recharge stock {skill.rechargeStock}, cooldown {skill.baseRechargeInterval}, reset on use {skill.resetCooldownTimerOnUse}");
Console.WriteLine($"Description: {Language.GetString("TOOLBOT_PRIMARY_ALT2_DESCRIPTION")}");
Fire("Scrap Launcher on the ground", new FireGrenadeLauncher(), true, new Vector3 { y = -0.6f, z = 0.8f });
Fire("Scrap Launcher in the air", new FireGrenadeLauncher(), false, new Vector3 { y = -1f });
Fire("Other projectile state", new GenericProjectileBaseState(), true, new Vector3 { y = -1f });

static void Fire(string name, GenericProjectileBaseState state, bool grounded, Vector3 aim)
{
    var change = Game.Fire(state, grounded, aim);
    Console.WriteLine($"{name}: velocity change {change}, duration {state.duration}, spread {state.minSpread} to {state.maxSpread}");
}
