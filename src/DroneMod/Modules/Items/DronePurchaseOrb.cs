/*
 * Orb that buys an interactable when it arrives. Begin must set duration from overrideDuration
 * because AddOrb reads duration right after Begin to schedule arrival.
 */
using RoR2;
using RoR2.Orbs;
using UnityEngine;

namespace DroneMod.Modules.Items
{
    class DronePurchaseOrb : Orb
    {
        internal Transform targetTransform;
        internal PurchaseInteraction targetInteraction;
        internal Interactor interactorComponent;
        internal float overrideDuration;

        public override void Begin()
        {
            duration = overrideDuration;

            EffectManager.SpawnEffect(DroneRepairKit.orbEffect, new EffectData
            {
                origin = origin,
                genericFloat = duration,
                rootObject = targetTransform.gameObject
            }, true);
        }

        public override void OnArrival()
        {
            // Skips a destroyed interactable or one already bought, for example by an earlier orb.
            // Clearing availability before invoking makes each purchase happen once.
            if (targetInteraction && targetInteraction.available)
            {
                targetInteraction.SetAvailable(false);
                targetInteraction.onPurchase.Invoke(interactorComponent);
            }
        }
    }
}
