/*
 * Builds a small Risk of Rain 2 run for exercising the drone repair kit. The static constructor
 * loads the plug-in and builds the equipment catalog once per process. Each instance then places a
 * Commando player at the origin holding one kit charge. A populated scene adds three player
 * minions and one enemy drone, each at 40 of 100 health. It also adds broken gunner-drone, turret
 * and healing-drone interactables at 4, 7 and 30 units along x, and a plain chest at 5. Every
 * object is created through Make so that Dispose can destroy it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using R2API;
using RoR2;
using RoR2.Orbs;
using UnityEngine;

namespace Example
{
    // The host's part: BepInEx loads the plug-in and the game inits its catalog, once; then a small scene of a run.
    public class Scene : IDisposable
    {
        /// <summary>
        /// The kit's definition, looked up by name once the catalog has assigned indices. It is
        /// null when the catalog holds no def of that name.
        /// </summary>
        public static readonly EquipmentDef kit;
        /// <summary>
        /// R2API's record for the same def, whose display rules are keyed by model name.
        /// </summary>
        public static readonly CustomEquipment registered;

        public CharacterMaster playerMaster;
        public EquipmentSlot slot;
        public Transform pelvis;
        public HealthComponent drone, turret, otherMinion, enemyDrone;
        public GameObject nearDrone, nearTurret, farDrone, chest;
        readonly List<GameObject> made = new List<GameObject>();

        static Scene()
        {
            // AddComponent runs the plug-in's Awake at once, and this must come before Init. Init
            // builds the catalog from ItemAPI.EquipmentDefinitions, so anything added there later
            // gets no index.
            new GameObject("BepInEx_Manager").AddComponent<DroneMod.DroneMod>();
            EquipmentCatalog.Init();
            // An unknown name gives EquipmentIndex.None (-1), and GetEquipmentDef(-1) then yields
            // null rather than throwing.
            kit = EquipmentCatalog.GetEquipmentDef(EquipmentCatalog.FindEquipmentIndex("ITEM_DRONE_REPAIR_KIT"));
            registered = ItemAPI.EquipmentDefinitions.Find(e => e.EquipmentDef == kit);
        }

        public Scene(bool populated = true)
        {
            // OnEnable runs as the component is added, which sets OrbManager.instance for any orb
            // added later.
            Make("OrbManager", 0f).AddComponent<OrbManager>();

            playerMaster = Master("CommandoMaster", TeamIndex.Player);
            var body = Body("CommandoBody", "COMMANDO_BODY_NAME", playerMaster);
            // OpenSummon reads the CharacterBody beside the buyer's Interactor to find the owner
            // master, so the player body needs one.
            body.gameObject.AddComponent<Interactor>();
            var model = Make("mdlCommandoDualies", 0f);
            model.transform.parent = body.transform;
            // Naming the rule set after the model lets GetEquipmentDisplayRuleGroup find the
            // display rules R2API stored under that model name.
            var ruleSet = ScriptableObject.CreateInstance<ItemDisplayRuleSet>();
            ruleSet.name = model.name;
            model.AddComponent<CharacterModel>().itemDisplayRuleSet = ruleSet;
            // Pelvis sits one unit above the model's origin. ChildLocator exposes it so that a
            // display rule with childName "Pelvis" resolves through FindChild.
            pelvis = Make("Pelvis", 0f).transform;
            pelvis.parent = model.transform;
            pelvis.localPosition = new Vector3(0f, 1f, 0f);
            model.AddComponent<ChildLocator>().transformPairs = new[] { new ChildLocator.NameTransformPair { name = "Pelvis", transform = pelvis } };
            body.gameObject.AddComponent<ModelLocator>().modelTransform = model.transform;
            slot = body.gameObject.AddComponent<EquipmentSlot>();
            slot.equipmentIndex = kit.equipmentIndex;
            // With one charge, a second ExecuteIfReady returns false, because stock is only
            // decremented when the equipment action succeeds.
            slot.stock = 1;
            // Clearing first makes this body the first local user, even when an earlier scene left
            // a user in the static list.
            LocalUserManager.localUsersList.Clear();
            LocalUserManager.localUsersList.Add(new LocalUser { cachedBody = body });
            if (!populated)
            {
                return;
            }

            drone = Minion("Drone1", "DRONE_GUNNER_BODY_NAME", playerMaster);
            turret = Minion("Turret1", "TURRET1_BODY_NAME", playerMaster);
            otherMinion = Minion("BeetleGuardAlly", "BEETLEGUARDALLY_BODY_NAME", playerMaster);
            // Same body as the player's drone but owned by a Monster-team master, so it joins a
            // separate minion group.
            enemyDrone = Minion("Drone1", "DRONE_GUNNER_BODY_NAME", Master("ScavMaster", TeamIndex.Monster));

            nearDrone = Broken("DRONE_GUNNER_INTERACTABLE_NAME", "Drone1Master", 4f);
            nearTurret = Broken("TURRET1_INTERACTABLE_NAME", "Turret1Master", 7f);
            farDrone = Broken("DRONE_HEALING_INTERACTABLE_NAME", "Drone2Master", 30f);
            chest = Interactable("CHEST1_NAME", 5f);
        }

        public CharacterBody body => slot.characterBody;

        /// <summary>
        /// Returns member names in join order, for example Drone1Master, Turret1Master,
        /// BeetleGuardAllyMaster in a populated scene. It throws when the player owns no group, as
        /// in an unpopulated scene before any summon.
        /// </summary>
        public string[] PlayerMinions()
        {
            var group = MinionOwnership.MinionGroup.instancesList.Find(g => g.resolvedOwnerMaster == playerMaster);
            return group.members.Select(m => m.name).ToArray();
        }

        /// <summary>
        /// Finds the child SpriteRenderer that the purchase effect adds. A missing or destroyed
        /// renderer or sprite counts as false.
        /// </summary>
        public static bool ShowsIndicator(GameObject interactable)
        {
            var indicator = interactable.GetComponentInChildren<SpriteRenderer>();
            return indicator && indicator.enabled && indicator.sprite;
        }

        /// <summary>
        /// The distance becomes the x coordinate, so every object lies on one line out from the
        /// player at the origin.
        /// </summary>
        GameObject Make(string name, float distance)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.position = new Vector3(distance, 0f, 0f);
            made.Add(gameObject);
            return gameObject;
        }

        CharacterMaster Master(string name, TeamIndex team)
        {
            var master = Make(name, 0f).AddComponent<CharacterMaster>();
            master.teamIndex = team;
            // Minion and OpenSummon both fetch this component to call SetOwner.
            master.gameObject.AddComponent<MinionOwnership>();
            return master;
        }

        CharacterBody Body(string name, string token, CharacterMaster master)
        {
            var body = Make(name, 0f).AddComponent<CharacterBody>();
            body.baseNameToken = token;
            body.master = master;
            // Links both ways: master.GetBody() reads bodyInstanceObject.
            master.bodyInstanceObject = body.gameObject;
            return body;
        }

        /// <summary>
        /// The master takes the owner's team and joins the owner's group before its body exists.
        /// Health 40 of 100 makes a full heal visible: HealFraction(1) adds min(100, 60) = 60. The
        /// hurt box points at the health so that orbs targeting it can reach HealthComponent.
        /// </summary>
        HealthComponent Minion(string name, string token, CharacterMaster owner)
        {
            var master = Master(name + "Master", owner.teamIndex);
            master.GetComponent<MinionOwnership>().SetOwner(owner);
            var body = Body(name + "Body", token, master);
            var health = body.gameObject.AddComponent<HealthComponent>();
            health.fullHealth = 100f;
            health.health = 40f;
            body.mainHurtBox = body.gameObject.AddComponent<HurtBox>();
            body.mainHurtBox.healthComponent = health;
            return health;
        }

        /// <summary>
        /// The Collider lets a sphere search find the interactable, and the EntityLocator pointing
        /// at itself keeps it through the entity filters.
        /// </summary>
        GameObject Interactable(string token, float distance)
        {
            var interactable = Make(token, distance);
            interactable.AddComponent<Collider>();
            interactable.AddComponent<EntityLocator>().entity = interactable;
            var purchase = interactable.AddComponent<PurchaseInteraction>();
            purchase.displayNameToken = token;
            purchase.costType = CostTypeIndex.Money;
            purchase.cost = 25;
            return interactable;
        }

        /// <summary>
        /// Buying runs OpenSummon. It clones the neutral master prefab, gives the clone the buyer's
        /// team and owner, and destroys the interactable.
        /// </summary>
        GameObject Broken(string token, string masterName, float distance)
        {
            var broken = Interactable(token, distance);
            var summon = broken.AddComponent<SummonMasterBehavior>();
            summon.masterPrefab = Master(masterName, TeamIndex.Neutral).gameObject;
            broken.GetComponent<PurchaseInteraction>().onPurchase.AddListener(summon.OpenSummon);
            return broken;
        }

        /// <summary>
        /// Unity's Destroy takes effect after the current update, so the objects still exist for
        /// the rest of the frame.
        /// </summary>
        public void Dispose()
        {
            foreach (var gameObject in made)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }
    }
}
