using DroneMod.Modules;
using DroneMod.Modules.Items;
using Example;
using RoR2;
using UnityEngine;
using Xunit;

namespace DroneMod.Tests
{
    public class DroneRepairKitTests
    {
        [Fact]
        public void StartRegistersTheKit()
        {
            var kit = Scene.kit;
            // The token lookup must give the same catalog index the kit was registered with, so
            // registration went through the catalog.
            Assert.Equal(kit.equipmentIndex, EquipmentCatalog.FindEquipmentIndex("ITEM_DRONE_REPAIR_KIT"));
            Assert.Equal(DroneRepairKit.itemName, Language.GetString(kit.nameToken, "en"));
            Assert.Equal(DroneRepairKit.itemPickupDesc, Language.GetString(kit.pickupToken, "en"));
            Assert.Equal(DroneRepairKit.itemFullDesc, Language.GetString(kit.descriptionToken, "en"));
            Assert.Equal(DroneRepairKit.itemLore, Language.GetString(kit.loreToken, "en"));
            Assert.Equal("texDroneRepairKitIcon", kit.pickupIconSprite.name);
            Assert.Equal("mdlDroneRepairKit", kit.pickupModelPrefab.name);
            Assert.Equal(30f, kit.cooldown);
            // One display-rule entry per body key; 13 entries are expected.
            Assert.Equal(13, Scene.registered.ItemDisplayRules.Count);
        }

        [Fact]
        public void FiringWithNothingInReachSpendsNoStock()
        {
            // A scene built with populated: false has nothing in reach, so firing returns false
            // and the single stock stays at 1.
            using var scene = new Scene(populated: false);
            Assert.False(scene.slot.ExecuteIfReady());
            Assert.Equal(1, scene.slot.stock);
        }

        [Fact]
        public void FiringHealsOnlyTheTeamsDrones()
        {
            using var scene = new Scene();
            // The drone and turret start at 40 and end at 100. The other minion and the enemy's
            // drone stay at 40, so only the team's drones are healed, and stock drops from 1 to 0.
            Assert.True(scene.slot.ExecuteIfReady());
            Simulation.Step(20);
            Assert.Equal(100f, scene.drone.health);
            Assert.Equal(100f, scene.turret.health);
            Assert.Equal(40f, scene.otherMinion.health);
            Assert.Equal(40f, scene.enemyDrone.health);
            Assert.Equal(0, scene.slot.stock);
        }

        [Fact]
        public void FiringRepairsBrokenDronesInReach()
        {
            using var scene = new Scene();
            scene.slot.ExecuteIfReady();
            Simulation.Step(20);
            // Assert.False on a GameObject uses its bool conversion, which is false once it is
            // destroyed. Repaired drones reappear as player minions named after their master
            // clones, while the far drone and the chest stay purchasable.
            Assert.False(scene.nearDrone);
            Assert.False(scene.nearTurret);
            Assert.Contains("Drone1Master(Clone)", scene.PlayerMinions());
            Assert.Contains("Turret1Master(Clone)", scene.PlayerMinions());
            Assert.True(scene.farDrone.GetComponent<PurchaseInteraction>().available);
            Assert.True(scene.chest.GetComponent<PurchaseInteraction>().available);
        }

        [Fact]
        public void OrbsDoNothingWhenTheirTargetIsGoneOrTaken()
        {
            using var scene = new Scene();
            scene.slot.ExecuteIfReady();
            // Removing the drone and taking the turret after firing, but before the orbs land,
            // checks that each orb re-checks its target on arrival.
            Object.Destroy(scene.drone.gameObject);
            scene.nearTurret.GetComponent<PurchaseInteraction>().SetAvailable(false);
            Simulation.Step(20);
            Assert.Equal(40f, scene.drone.health);
            Assert.True(scene.nearTurret);
            Assert.DoesNotContain("Turret1Master(Clone)", scene.PlayerMinions());
        }

        [Fact]
        public void OnlyPaidAvailableDroneSummonsAreTargets()
        {
            var purchase = new GameObject("Interactable").AddComponent<PurchaseInteraction>();
            purchase.costType = CostTypeIndex.Money;
            purchase.cost = 40;
            // A cost of 40 in Money passes. Each following change on its own fails: a cost of 0, a
            // cost type of None, or the purchase made unavailable.
            Assert.True(DroneRepairKit.PurchaseInteractionIsValidTarget(purchase));
            purchase.cost = 0;
            Assert.False(DroneRepairKit.PurchaseInteractionIsValidTarget(purchase));
            purchase.cost = 40;
            purchase.costType = CostTypeIndex.None;
            Assert.False(DroneRepairKit.PurchaseInteractionIsValidTarget(purchase));
            purchase.costType = CostTypeIndex.Money;
            purchase.SetAvailable(false);
            Assert.False(DroneRepairKit.PurchaseInteractionIsValidTarget(purchase));
            // Name matching decides drone summons: RoboBallBossMaster counts as a drone and
            // BeetleGuardMaster does not.
            Assert.True(DroneRepairKit.IsDroneName("RoboBallBossMaster"));
            Assert.False(DroneRepairKit.IsDroneName("BeetleGuardMaster"));
        }

        [Fact]
        public void IndicatorShowsOnDronesInReachWhileStockLasts()
        {
            using var scene = new Scene();
            // Indicators change only when FixedUpdate runs, so each stock change is followed by a
            // step. Stock 0 hides the near indicators and stock 1 shows them again.
            Simulation.Step(1);
            Assert.True(Scene.ShowsIndicator(scene.nearDrone));
            Assert.True(Scene.ShowsIndicator(scene.nearTurret));
            Assert.False(Scene.ShowsIndicator(scene.farDrone));
            Assert.False(Scene.ShowsIndicator(scene.chest));
            scene.slot.stock = 0;
            Simulation.Step(1);
            Assert.False(Scene.ShowsIndicator(scene.nearDrone));
            Assert.False(Scene.ShowsIndicator(scene.nearTurret));
            scene.slot.stock = 1;
            Simulation.Step(1);
            Assert.True(Scene.ShowsIndicator(scene.nearDrone));
        }
    }
}
