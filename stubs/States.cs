// Stand-in for the game's projectile firing states and the generated On. hook of their entry.
using RoR2;
using UnityEngine;

namespace EntityStates
{
    public class GenericProjectileBaseState
    {
        // Set by Game.Fire.
        public bool isAuthority;
        public CharacterBody characterBody;
        public Ray aimRay;

        public float baseDuration, duration, minSpread, maxSpread;

        public Ray GetAimRay() => aimRay;

        // Entering runs the added hooks around the state's own entry.
        public void OnEnter() => On.EntityStates.GenericProjectileBaseState.Run(this);

        // The state's own entry takes its duration from baseDuration.
        internal void OwnEntry()
        {
            duration = baseDuration;
        }
    }
}

namespace EntityStates.Toolbot
{
    public class FireGrenadeLauncher : GenericProjectileBaseState
    {
        public FireGrenadeLauncher()
        {
            baseDuration = 0.3f;
            maxSpread = 1f;
        }
    }
}

namespace On.EntityStates
{
    public static class GenericProjectileBaseState
    {
        public delegate void orig_OnEnter(global::EntityStates.GenericProjectileBaseState self);

        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.GenericProjectileBaseState self);

        public static event hook_OnEnter OnEnter;

        internal static void Reset() => OnEnter = null;

        // Each hook wraps those added before it; the state's own entry is innermost.
        internal static void Run(global::EntityStates.GenericProjectileBaseState self)
        {
            orig_OnEnter call = s => s.OwnEntry();
            foreach (hook_OnEnter hook in OnEnter?.GetInvocationList() ?? new System.Delegate[0])
            {
                var inner = call;
                call = s => hook(inner, s);
            }
            call(self);
        }
    }
}
