// Stand-in for the game: the assets the plug-in loads, with the game's values, and its string table.
using System;
using System.Collections.Generic;
using EntityStates;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;

namespace RoR2
{
    public class BlastAttack
    {
        public enum FalloffModel
        {
            None,
            Linear,
            SweetSpot
        }
    }

    public class CharacterMotor : MonoBehaviour
    {
        public bool isGrounded;
        public float mass = 1f;
        public Vector3 velocity;

        // A force changes the velocity by force / mass.
        public void ApplyForce(Vector3 force, bool alwaysApply, bool disableAirControlUntilCollision)
        {
            velocity = velocity + (1f / mass) * force;
        }
    }

    public class CharacterBody : MonoBehaviour
    {
        public CharacterMotor characterMotor;
        public float acceleration;
    }

    public class GenericSkill : MonoBehaviour
    {
        public SkillFamily skillFamily;
    }

    public class SkillLocator : MonoBehaviour
    {
        public GenericSkill primary;
    }

    public static class Trajectory
    {
        // The launch speed that reaches `height` under `gravity`, which is negative.
        public static float CalculateInitialYSpeedForHeight(float height, float gravity) => (float)Math.Sqrt(2f * height * -gravity);
    }

    public static class Language
    {
        public static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        // The game shows the token itself when it has no text for it.
        public static string GetString(string token) => strings.TryGetValue(token, out var text) ? text : token;
    }

    public static class Game
    {
        public static SkillDef launcherSkill;
        public static ProjectileImpactExplosion launcherExplosion;

        // Each load starts a new game: fresh assets, an empty string table and no hooks.
        public static void Load()
        {
            Language.strings.Clear();
            On.EntityStates.GenericProjectileBaseState.Reset();

            var toolbot = new GameObject();
            launcherSkill = new SkillDef { baseMaxStock = 4, rechargeStock = 1, baseRechargeInterval = 1.5f, resetCooldownTimerOnUse = true };
            var primary = toolbot.AddComponent<SkillLocator>().primary = toolbot.AddComponent<GenericSkill>();
            primary.skillFamily = new SkillFamily { variants = Array.ConvertAll(new[] { new SkillDef(), new SkillDef(), launcherSkill }, s => new SkillFamily.Variant { skillDef = s }) };

            var rocket = new GameObject();
            launcherExplosion = rocket.AddComponent<ProjectileImpactExplosion>();

            Resources.assets["Prefabs/CharacterBodies/ToolbotBody"] = toolbot;
            Resources.assets["Prefabs/Projectiles/ToolbotGrenadeLauncherProjectile"] = rocket;
        }

        // Fires the state from a body at rest, so its velocity afterwards is the change.
        public static Vector3 Fire(GenericProjectileBaseState state, bool grounded, Vector3 aim, bool authority = true, bool motor = true)
        {
            var characterMotor = new CharacterMotor { isGrounded = grounded, mass = 300f };
            state.isAuthority = authority;
            state.characterBody = new CharacterBody { characterMotor = motor ? characterMotor : null, acceleration = 80f };
            state.aimRay = new Ray { direction = aim };
            state.OnEnter();
            return characterMotor.velocity;
        }
    }
}

namespace RoR2.Skills
{
    public class SkillDef
    {
        public int baseMaxStock;
        public int rechargeStock;
        public float baseRechargeInterval;
        public bool resetCooldownTimerOnUse;
    }

    public class SkillFamily
    {
        public Variant[] variants;

        public struct Variant
        {
            public SkillDef skillDef;
        }
    }
}

namespace RoR2.Projectile
{
    // The game's values for the Scrap Launcher's rocket.
    public class ProjectileImpactExplosion : MonoBehaviour
    {
        public float blastRadius = 7f;
        public BlastAttack.FalloffModel falloffModel = BlastAttack.FalloffModel.SweetSpot;
        public float blastDamageCoefficient = 1f;
    }
}
