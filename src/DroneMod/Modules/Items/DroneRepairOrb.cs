/*
 * Orb that fully heals its target's health on arrival. Begin sets the travel time from
 * overrideDuration and ties the shared orb effect to the target's health object.
 */
using RoR2;
using RoR2.Orbs;

namespace DroneMod.Modules.Items
{
    class DroneRepairOrb : Orb
    {
        internal float overrideDuration;

        public override void Begin()
        {
            duration = overrideDuration;

            var effectData = new EffectData
            {
                origin = origin,
                genericFloat = duration
            };
            effectData.SetHurtBoxReference(target);

            EffectManager.SpawnEffect(DroneRepairKit.orbEffect, effectData, true);
        }

        public override void OnArrival()
        {
            // A destroyed or missing hurt box is skipped.
            if (target)
            {
                target.healthComponent.HealFraction(1f, default(ProcChainMask));
            }
        }
    }
}
