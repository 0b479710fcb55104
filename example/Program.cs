using System;
using System.Linq;
using RoR2;
using UnityEngine;

namespace Example
{
    static class Program
    {
        static void Main()
        {
            // The kit is read through Scene's static member before any Scene instance exists; the
            // cast prints equipmentIndex as its catalog number.
            var kit = Scene.kit;
            Console.WriteLine("Registered " + kit.name + " at catalog index " + (int)kit.equipmentIndex);
            foreach (var token in new[] { kit.nameToken, kit.pickupToken, kit.descriptionToken })
            {
                Console.WriteLine("  " + token + ": " + Language.GetString(token, "en"));
            }
            Console.WriteLine("  icon: " + kit.pickupIconSprite.name + ", cooldown: " + kit.cooldown + " s, bodies with display rules: " + Scene.registered.ItemDisplayRules.Count);

            // `using var` disposes the scene when Main returns, so it lives through the final
            // indicator check.
            using var scene = new Scene();
            var interactables = new[] { scene.nearDrone, scene.nearTurret, scene.farDrone, scene.chest };
            var minions = new[] { ("player's drone", scene.drone), ("player's turret", scene.turret), ("player's other minion", scene.otherMinion), ("enemy's drone", scene.enemyDrone) };
            // Health and names are snapshotted now, because the orbs change health and a repaired
            // interactable later tests false, yet it must still be listed by name.
            var before = minions.Select(m => m.Item2.health).ToArray();
            var names = interactables.Select(i => i.name).ToArray();
            // One fixed step runs every live behaviour's FixedUpdate, so the indicators reflect
            // the current stock and positions before they are read.
            Simulation.Step(1);
            Console.WriteLine("Repair indicators, with " + scene.slot.stock + " stock:");
            foreach (var interactable in interactables)
            {
                Console.WriteLine("  " + interactable.name + " at " + interactable.transform.position + ": " + Indicator(interactable));
            }

            // The body and Pelvis positions are printed so they can be compared with the start
            // points of the orbs listed next.
            Console.WriteLine("ExecuteIfReady(): " + scene.slot.ExecuteIfReady() + "; body at " + scene.body.transform.position + ", Pelvis at " + scene.pelvis.position);
            // Orb effects are found by their clone name among the components of all live
            // GameObjects.
            foreach (var orbEffect in GameObject.FindObjectsOfType<OrbEffect>().Where(e => e.name == "DroneRepairOrbEffect(Clone)"))
            {
                Console.WriteLine("  an orb starts at " + orbEffect.transform.position);
            }
            // At the default fixedDeltaTime of 0.02 s, 20 steps advance fixedTime by 0.4 s. The
            // tests wait the same span before checking health.
            Simulation.Step(20);
            Console.WriteLine("Health before -> after the orbs arrived:");
            for (var i = 0; i < minions.Length; i++)
            {
                Console.WriteLine("  " + minions[i].Item1 + ": " + before[i] + " -> " + minions[i].Item2.health + " of " + minions[i].Item2.fullHealth);
            }
            Console.WriteLine("Broken drones and chest after:");
            for (var i = 0; i < interactables.Length; i++)
            {
                // The GameObject's bool conversion is false once it is null or destroyed, and that
                // case is reported as repaired.
                Console.WriteLine("  " + names[i] + ": " + (interactables[i] ? "still there, available: " + interactables[i].GetComponent<PurchaseInteraction>().available : "repaired"));
            }
            Console.WriteLine("Player's minions now: " + string.Join(", ", scene.PlayerMinions()));
            Console.WriteLine("Stock left: " + scene.slot.stock);

            // Teleporting the body onto the far drone puts that drone in reach after the stock was
            // spent by the firing above.
            scene.body.transform.position = scene.farDrone.transform.position;
            Simulation.Step(1);
            Console.WriteLine("Next to " + scene.farDrone.name + " with no stock: " + Indicator(scene.farDrone));
        }

        /// <summary>
        /// When ShowsIndicator holds, names the sprite of the first SpriteRenderer found on the
        /// object or its children.
        /// </summary>
        static string Indicator(GameObject interactable)
        {
            return Scene.ShowsIndicator(interactable) ? "shows " + interactable.GetComponentInChildren<SpriteRenderer>().sprite.name : "not shown";
        }
    }
}
