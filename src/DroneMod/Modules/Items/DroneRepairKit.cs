/*
 * Adds an activatable drone repair equipment to the game through R2API: it registers the language
 * strings, an EquipmentDef with per-character display rules and a recoloured orb effect, and then
 * hooks the game's equipment slot. On activation, Fire sends a DroneRepairOrb from the item's spot
 * on the player to each drone-named body in the team's minion groups, and a DronePurchaseOrb to
 * each money-costed drone interactable within 10 units. Each fixed step, the local player's slot
 * also tags nearby buyable drones with a DroneRepairKitPurchaseEffect component. All scans share
 * one SphereSearch and one collider list, so each result must be used before the next scan, and
 * the equipment index is only known once the equipment catalog has initialised.
 */
using R2API;
using RoR2;
using RoR2.Orbs;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DroneMod.Modules.Items
{
    static class DroneRepairKit
    {
        /// <summary>
        /// Base of every token this item registers: CreateLang, CreateItem and GetEquipmentIndex
        /// each put "ITEM_" in front of it and add a suffix, so the three must build the same
        /// strings or the lookups return nothing.
        /// </summary>
        internal static string itemLangTokenName = "DRONE_REPAIR_KIT";

        internal static string itemName = "Drone Repair Kit";
        internal static string itemPickupDesc = "Heals all friendly drones. Repairs nearby broken drones.";
        internal static string itemFullDesc = "Repairs all friendly robotic minions to <style=cIsHealing>full health</style>. Nearby broken robots are also <style=cIsUtility>repaired</style>.";
        internal static string itemLore = "<style=cMono>REPAIR FAILED: STATIC INTERFERENCE DETECTED</style>\n<style=cMono>INTERCEPTING LOG FROM DAMAGED COMPONENT(S)...</style>\n\n<mspace=0.6em>INTERNAL SYSTEM STATUS...      TESTING DATA\nSTATUS      MDP        ][     .     LED Upper End\nSTATUS      SBC        ][     .         Before End\nSTATUS      ETR        ][     .     LED Lower End\nSTATUS      ESP        ][     .         Before End\nLine Error\nLine Error\nLine Error                         LED M. Start\n\nPiston Overrun +       ][     PROTOCOL_I       FAILED\nPiston Overrun -       ][     PROTOCOL_II      FAILED\nPressure Servo         ][     PROTOCOL_III     FAILED\nPressure Hydr.         ][     PROTOCOL_IV      FAILED\nOil Pollution          ][     PROTOCOL_V       FAILED\nOverload               ][     ........................\nOVERLOAD               ][      WAITING APPROVAL FOR P_VI...\nProt Shield +          ][     SET VALUE OVERTURN COMMAND\n\n               PROTOCOL_VI ENGAGED...\n>Eradicate.  >BUTCHER            >MASSACRE\n>Dispatch    >TO THE SWORD       >DESTROY\n>ERASE.      >ANNIHILATE         >MAIM\n>EXECUTE     >SLAUGHTER          >MOW THEM DOWN\n>MOW THEM DOWN        >MOW THEM DOWN        >MOW THEM DOWN\n>MOW THEM DOWN        >MOW THEM DOWN        >MOW THEM DOWN\n>MOW THEM DOWN        >MOW THEM DOWN        >MOW THEM DOWN\n>MOW THEM DOWN        >MOW THEM DOWN        >MOW THEM DOWN\n>MOW THEM DOWN        >MOW THEM DOWN        >MOW THEM DOWN\n>MOW THEM DOWN        >MOW THEM DOWN        >MOW THEM DOWN\n\n2.16-21.01.03/2.7-28.08.02/2.11-03.12.96";

        /// <summary>
        /// Holds the default value until EquipmentCatalog_Init runs GetEquipmentIndex, so the
        /// comparisons against it in the hooks can only match this item after the catalog is built.
        /// </summary>
        public static EquipmentIndex index;
        /// <summary>
        /// Cloned and recoloured in CreateOrbEffect and registered with EffectAPI.
        /// </summary>
        internal static GameObject orbEffect;
        /// <summary>
        /// One search object is reused for every scan and only its origin changes, so the mask,
        /// trigger mode and radius set in Initialize apply to both FixedUpdate and Fire.
        /// </summary>
        internal static SphereSearch sphereSearch;
        /// <summary>
        /// Filled by GetPurchasableDrones and read straight after by BuyDrones within the same Fire
        /// call; it is cleared at the start of each fill.
        /// </summary>
        internal static List<PurchaseInteraction> dronesToPurchase;
        /// <summary>
        /// Passed to each orb as overrideDuration, so both repair and purchase orbs reach their
        /// target 0.3 seconds after launch.
        /// </summary>
        internal static float travelTime = 0.3f;
        /// <summary>
        /// Rebuilt on every fixed step by FixedUpdate with the purchase-effect components found
        /// near the local player.
        /// </summary>
        internal static List<DroneRepairKitPurchaseEffect> activeEffects;
        internal static List<DroneRepairKitPurchaseEffect> newActiveEffects;

        /// <summary>
        /// Shared output buffer for SearchForEntities; every search clears and refills this same
        /// list.
        /// </summary>
        internal static List<Collider> foundColliders;

        /// <summary>
        /// Loaded in CreatePurchaseEffect.
        /// </summary>
        internal static Sprite indicator;

        /// <summary>
        /// Must run once at load, before any equipment slot updates, because FixedUpdate and Fire
        /// use the search object and lists created at the end of this method.
        /// </summary>
        internal static void Initialize()
        {
            // The language tokens go first so the names referenced by the EquipmentDef in
            // CreateItem already resolve.
            CreateLang();

            CreateItem();

            CreateOrbEffect();

            CreatePurchaseEffect();

            // Search parameters they used in Captain Supply Drop
            sphereSearch = new SphereSearch();
            // Restricts the search to the interactable layer, so only interactables such as drone
            // terminals are found.
            sphereSearch.mask = LayerIndex.CommonMasks.interactable;
            // Trigger colliders are included, so an interactable whose collider is only a trigger
            // is still found.
            sphereSearch.queryTriggerInteraction = QueryTriggerInteraction.Collide;
            // Radius in world units; both the per-step highlight scan and the purchase scan in
            // Fire reach this far.
            sphereSearch.radius = 10f;

            dronesToPurchase = new List<PurchaseInteraction>();
            activeEffects = new List<DroneRepairKitPurchaseEffect>();
            newActiveEffects = new List<DroneRepairKitPurchaseEffect>();

            foundColliders = new List<Collider>();
        }

        /// <summary>
        /// Builds the equipment definition: a 30 second cooldown, the token names derived from
        /// itemLangTokenName, the icon and model from Assets, and droppable, Enigma-compatible,
        /// non-boss and non-lunar flags. It is then registered with ItemAPI together with the
        /// display rules, and the hooks are attached.
        /// </summary>
        internal static void CreateItem()
        {
            var equipmentDef = ScriptableObject.CreateInstance<EquipmentDef>();
            equipmentDef.cooldown = 30f;
            // The internal name is also the key that GetEquipmentIndex passes to
            // EquipmentCatalog.FindEquipmentIndex.
            equipmentDef.name = "ITEM_" + itemLangTokenName;
            equipmentDef.nameToken = "ITEM_" + itemLangTokenName + "_NAME";
            equipmentDef.pickupToken = "ITEM_" + itemLangTokenName + "_PICKUP";
            equipmentDef.descriptionToken = "ITEM_" + itemLangTokenName + "_DESCRIPTION";
            equipmentDef.loreToken = "ITEM_" + itemLangTokenName + "_LORE";
            equipmentDef.pickupIconSprite = Assets.droneRepairKitSprite;
            equipmentDef.pickupModelPrefab = Assets.droneRepairKitPrefab;
            equipmentDef.canDrop = true;
            equipmentDef.enigmaCompatible = true;
            equipmentDef.isBoss = false;
            equipmentDef.isLunar = false;

            CustomEquipment myEquipment = new CustomEquipment(equipmentDef, CreateItemDisplayRules());

            ItemAPI.Add(myEquipment);

            // Replaces activation for this equipment only; EquipmentSlot_PerformEquipmentAction
            // sends every other equipment back to the game's own handler.
            On.RoR2.EquipmentSlot.PerformEquipmentAction += EquipmentSlot_PerformEquipmentAction;
            // The index can only be resolved after the catalog has built its entries, so the
            // lookup runs from this hook rather than right after ItemAPI.Add.
            On.RoR2.EquipmentCatalog.Init += EquipmentCatalog_Init;

            Hooks();
        }

        internal static void Hooks()
        {
            On.RoR2.EquipmentSlot.FixedUpdate += EquipmentSlot_FixedUpdate;
        }

        /// <summary>
        /// Runs the game's own slot update first and then the highlight scan, on every fixed step
        /// for every equipment slot; FixedUpdate itself filters out slots that do not matter.
        /// </summary>
        internal static void EquipmentSlot_FixedUpdate(On.RoR2.EquipmentSlot.orig_FixedUpdate orig, EquipmentSlot self)
        {
            orig(self);
            FixedUpdate(self);
        }

        /// <summary>
        /// orig must run first because it fills the catalog that GetEquipmentIndex searches.
        /// </summary>
        internal static void EquipmentCatalog_Init(On.RoR2.EquipmentCatalog.orig_Init orig)
        {
            orig();
            GetEquipmentIndex();
        }

        /// <summary>
        /// Returns the result of Fire for this equipment, so activation counts as successful only
        /// when at least one orb was sent; all other equipment keeps its normal behaviour.
        /// </summary>
        internal static bool EquipmentSlot_PerformEquipmentAction(On.RoR2.EquipmentSlot.orig_PerformEquipmentAction orig, EquipmentSlot self, EquipmentDef equipmentDef)
        {
            if (equipmentDef.equipmentIndex == index)
            {
                return Fire(self);
            }

            return orig(self, equipmentDef);
        }

        internal static void CreateLang()
        {
            LanguageAPI.Add("ITEM_" + itemLangTokenName + "_NAME", itemName);
            LanguageAPI.Add("ITEM_" + itemLangTokenName + "_PICKUP", itemPickupDesc);
            LanguageAPI.Add("ITEM_" + itemLangTokenName + "_DESCRIPTION", itemFullDesc);
            LanguageAPI.Add("ITEM_" + itemLangTokenName + "_LORE", itemLore);
        }

        /// <summary>
        /// Only loads a sprite into indicator; nothing else in this class reads it.
        /// </summary>
        internal static void CreatePurchaseEffect()
        {
            indicator = Resources.Load<Sprite>("textures/miscicons/texWIPIcon");
        }

        /// <summary>
        /// Only acts when the slot holds this equipment and belongs to the first local user's body,
        /// so the scan runs on a client for its own player only. activeEffects is emptied each
        /// step, and it is refilled only while the slot has stock left.
        /// </summary>
        internal static void FixedUpdate(EquipmentSlot self)
        {
            if (self.equipmentIndex == index)
            {
                var body = self.characterBody;

                if (IsLocalPlayer(body))
                {
                    activeEffects.Clear();

                    if (self.stock > 0)
                    {
                        // This local list is the shared buffer returned by SearchForEntities, not
                        // a copy of it.
                        var foundColliders = SearchForEntities(self.transform.position);

                        for (var i = 0; i < foundColliders.Count; i++)
                        {
                            // Each collider left after the entity filters in SearchForEntities is
                            // expected to carry an EntityLocator; the interactable's components
                            // are read from that entity.
                            var entity = foundColliders[i].GetComponent<EntityLocator>().entity;
                            var purchaseInteraction = entity.GetComponent<PurchaseInteraction>();

                            if (PurchaseInteractionIsValidTarget(purchaseInteraction))
                            {  
                                // The display name is tested twice: once as its English text and
                                // once as the raw token. Either one containing a drone keyword is
                                // enough, for example "Gunner Turret" passes on "TURRET".
                                if (IsDroneName(Language.GetString(purchaseInteraction.displayNameToken, Language.english.name)) ||
                                    IsDroneName(purchaseInteraction.displayNameToken))
                                {
                                    var summonMasterBehavior = entity.GetComponent<SummonMasterBehavior>();

                                    // Entities without a SummonMasterBehavior are skipped even
                                    // when their name matches, because they cannot summon a
                                    // minion.
                                    if (summonMasterBehavior)
                                    {
                                        // The component is created only once per entity and then
                                        // re-enabled on later steps, so repeated scans do not
                                        // stack duplicate components.
                                        var droneRepairKitPurchaseEffect = purchaseInteraction.GetComponent<DroneRepairKitPurchaseEffect>();
                                        if (!droneRepairKitPurchaseEffect)
                                        {
                                            droneRepairKitPurchaseEffect = entity.AddComponent<DroneRepairKitPurchaseEffect>();
                                        }
                                        else
                                        {
                                            droneRepairKitPurchaseEffect.enabled = true;
                                        }

                                        activeEffects.Add(droneRepairKitPurchaseEffect);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the shared foundColliders list itself, so the result is overwritten by the next
        /// call and callers must finish iterating before searching again.
        /// </summary>
        internal static List<Collider> SearchForEntities(Vector3 origin)
        {
            foundColliders.Clear();

            sphereSearch.origin = origin;
            // Old candidates are cleared first; otherwise results from the previous origin would
            // mix into this scan.
            sphereSearch.ClearCandidates();
            sphereSearch.RefreshCandidates();
            // The first filter keeps only colliders that resolve to an entity, and the second
            // keeps one collider per entity, so an object with several colliders is handled once.
            sphereSearch.FilterCandidatesByColliderEntities();
            sphereSearch.FilterCandidatesByDistinctColliderEntities();
            sphereSearch.GetColliders(foundColliders);

            return foundColliders;
        }

        /// <summary>
        /// Clones the game's infusion orb effect without network registration, recolours it yellow,
        /// swaps the trail's ramp texture and clears its arrival callback, then registers the clone
        /// as an effect.
        /// </summary>
        internal static void CreateOrbEffect()
        {
            var infusionOrbEffect = Resources.Load<GameObject>("Prefabs/Effects/Orbeffects/InfusionOrbEffect");

            orbEffect = PrefabAPI.InstantiateClone(infusionOrbEffect, "DroneRepairOrbEffect", false);

            var particleSystems = orbEffect.GetComponentsInChildren<ParticleSystem>();

            // Assumes the prefab has at least two particle systems: index 0 is treated as the core
            // and index 1 as the glow.
            var core = particleSystems[0];

            var module = core.main;
            module.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 210, 40, 255));

            var subModule = core.colorOverLifetime;
            // Colour over lifetime is disabled so it cannot override the solid start colour set
            // just above.
            subModule.enabled = false;

            var glow = particleSystems[1];

            module = glow.main;
            // An alpha of 10 out of 255 keeps the glow faint next to the opaque core.
            module.startColor = new ParticleSystem.MinMaxGradient(new Color32(255, 200, 0, 10));

            var trail = orbEffect.GetComponentInChildren<TrailRenderer>();

            // Both settings change the trail's first material only.
            trail.materials[0].SetTexture("_RemapTex", Assets.mainAssetBundle.LoadAsset<Texture>("texRampDroneRepair"));
            trail.materials[0].SetColor("_TintColor", new Color32(255, 210, 40, 255));

            var orbEffectComponent = orbEffect.GetComponentInChildren<OrbEffect>();

            // Clearing onArrival means arrival of the cloned effect triggers nothing that was
            // attached to the source prefab.
            orbEffectComponent.onArrival = null;

            EffectAPI.AddEffect(orbEffect);
        }

        internal static void GetEquipmentIndex()
        {
            index = EquipmentCatalog.FindEquipmentIndex("ITEM_" + itemLangTokenName);
        }

        /// <summary>
        /// Upper-cases the name and checks for four keywords, so matching ignores case and finds
        /// partial words; for example "Healing Drone" becomes "HEALING DRONE" and matches on DRONE.
        /// A null name would throw here.
        /// </summary>
        internal static bool IsDroneName(string name)
        {
            name = name.ToUpper();
            return name.Contains("DRONE") || name.Contains("TURRET") || name.Contains("ROBOBALL") || name.Contains("PROBE");
        }

        /// <summary>
        /// Note the argument order: element is searched for inside str, so the call is (needle,
        /// haystack), using the current culture and ignoring case.
        /// </summary>
        internal static bool ContainsInsensitive(string element, string str)
        {
            return str.IndexOf(element, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Builds a new list of every minion group whose owner master has been resolved and is on
        /// the given team, so the drones of every player on that team are included, not just the
        /// caller's.
        /// </summary>
        internal static List<MinionOwnership.MinionGroup> GetAllMinionsOfTeam(TeamIndex team)
        {
            List<MinionOwnership.MinionGroup> list = new List<MinionOwnership.MinionGroup>();
            for (int i = 0; i < MinionOwnership.MinionGroup.instancesList.Count; i++)
            {
                MinionOwnership.MinionGroup minionGroup = MinionOwnership.MinionGroup.instancesList[i];
                if (minionGroup.resolvedOwnerMaster && minionGroup.resolvedOwnerMaster.teamIndex == team)
                {
                    list.Add(minionGroup);
                }
            }
            return list;
        }

        /// <summary>
        /// For each live member with a master and a body whose base name passes IsDroneName (in
        /// English or as a raw token), queues one DroneRepairOrb from origin to that body's main
        /// hurt box. Returns true once any orb has been queued and false when none matched.
        /// </summary>
        internal static bool HealDronesInMinionGroups(List<MinionOwnership.MinionGroup> groups, Vector3 origin)
        {
            bool didHeal = false;

            foreach (var group in groups)
            {
                for (var i = 0; i < group.members.Length; i++)
                {
                    // Members can be destroyed objects, so each one is checked before its
                    // components are read.
                    if (group.members[i])
                    {
                        var master = group.members[i].GetComponent<CharacterMaster>();

                        if (master)
                        {
                            var body = master.GetBody();

                            if (body)
                            {
                                if (IsDroneName(Language.GetString(body.baseNameToken, Language.english.name)) ||
                                    IsDroneName(body.baseNameToken))
                                {
                                    DroneRepairOrb orb = new DroneRepairOrb();
                                    orb.origin = origin;
                                    orb.target = body.mainHurtBox;
                                    orb.overrideDuration = travelTime;
                                    OrbManager.instance.AddOrb(orb);

                                    didHeal = true;
                                }
                            }
                        }
                    }
                }
            }

            return didHeal;
        }

        /// <summary>
        /// Queues one DronePurchaseOrb for each entry that GetPurchasableDrones has just collected,
        /// with the activating player's interactor attached. Returns true when at least one orb was
        /// queued, so an empty list makes the activation fail.
        /// </summary>
        internal static bool BuyDrones(Vector3 origin, Interactor interactor)
        {
            bool isUsed = false;

            foreach (var purchaseInteraction in dronesToPurchase)
            {
                DronePurchaseOrb orb = new DronePurchaseOrb();
                orb.origin = origin;
                orb.targetTransform = purchaseInteraction.transform;
                orb.targetInteraction = purchaseInteraction;
                orb.interactorComponent = interactor;
                orb.overrideDuration = travelTime;
                OrbManager.instance.AddOrb(orb);

                isUsed = true;
            }

            return isUsed;
        }

        /// <summary>
        /// Walks from the body to its model, character model and child locator, takes the first
        /// display rule for this equipment and converts that rule's local position on the named
        /// child bone into world space. For a Commando that is the point (0.2175, -0.0045, 0.0175)
        /// relative to the Pelvis bone. If any link is missing, it falls back to the body's root
        /// position.
        /// </summary>
        internal static Vector3 GetItemLocationOnPlayer(CharacterBody body)
        {
            var modelLocator = body.GetComponent<ModelLocator>();
            if (modelLocator)
            {
                var modelTransform = modelLocator.modelTransform;

                if (modelTransform)
                {
                    var charModel = modelTransform.GetComponent<CharacterModel>();

                    if (charModel)
                    {
                        var childLocator = modelTransform.GetComponent<ChildLocator>();

                        if (childLocator)
                        {
                            // The lookup uses index, so it depends on the catalog hook having
                            // already run.
                            DisplayRuleGroup drg = charModel.itemDisplayRuleSet.GetEquipmentDisplayRuleGroup(index);

                            if (drg.rules.Length > 0)
                            {
                                ItemDisplayRule idr = drg.rules[0];
                                Transform itemContainerTransform = childLocator.FindChild(idr.childName);

                                if (itemContainerTransform)
                                {
                                    return itemContainerTransform.TransformPoint(idr.localPos);
                                }
                            }
                        }
                    }
                }
            }

            return body.transform.position;
        }

        /// <summary>
        /// Unlike the highlight scan in FixedUpdate, this check matches on the name of the summoned
        /// master prefab, not on the interactable's display name. So an interactable can be
        /// highlighted without being bought, or bought without being highlighted.
        /// </summary>
        internal static void GetPurchasableDrones(Vector3 origin)
        {
            dronesToPurchase.Clear();

            var foundColliders = SearchForEntities(origin);

            for (var i = 0; i < foundColliders.Count; i++)
            {
                var entity = foundColliders[i].GetComponent<EntityLocator>().entity;
                var purchaseInteraction = entity.GetComponent<PurchaseInteraction>();

                if (PurchaseInteractionIsValidTarget(purchaseInteraction))
                {
                    var summonMasterBehavior = entity.GetComponent<SummonMasterBehavior>();

                    if (summonMasterBehavior)
                    {
                        if (IsDroneName(summonMasterBehavior.masterPrefab.name))
                        {
                            dronesToPurchase.Add(purchaseInteraction);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the repair first and the purchase second. The repair reaches every drone of the
        /// player's team wherever it is, while the purchase is limited to the 10 unit search around
        /// the slot. The orbs start at the item's displayed position, but the purchase search is
        /// centred on the slot's transform.
        /// </summary>
        internal static bool Fire(EquipmentSlot self)
        {
            var healsDrones = false;
            var usedDiscount = false;

            // Reads the master through the slot's body, so activation assumes the slot has a body
            // with a master.
            var teamIndex = self.characterBody.master.teamIndex;

            var allDrones = GetAllMinionsOfTeam(teamIndex);

            var itemPos = GetItemLocationOnPlayer(self.characterBody);

            healsDrones = HealDronesInMinionGroups(allDrones, itemPos);

            var interactor = self.GetComponent<Interactor>();

            // Without an Interactor on the slot object no purchase is attempted, and the result
            // then depends on the repair alone.
            if (interactor)
            {
                GetPurchasableDrones(self.transform.position);

                usedDiscount = BuyDrones(itemPos, interactor);
            }

            // Activation succeeds if either part did anything; with no drones on the team and none
            // to buy nearby it returns false.
            return healsDrones || usedDiscount;
        }

        /// <summary>
        /// Compares only against the first local user, so a second local user's body never counts.
        /// It also returns false when there is no local user or that user has no cached body yet.
        /// </summary>
        public static bool IsLocalPlayer(CharacterBody body)
        {
            var firstLocalUser = LocalUserManager.GetFirstLocalUser();

            if (firstLocalUser != null)
            {
                if (firstLocalUser.cachedBody)
                {
                    return firstLocalUser.cachedBody == body;
                }
            }

            return false;
        }

        /// <summary>
        /// Excludes free interactables and any interactable paid in something other than money, as
        /// well as those already used or not available.
        /// </summary>
        public static bool PurchaseInteractionIsValidTarget(PurchaseInteraction purchaseInteraction)
        {
            return purchaseInteraction && //It exists
                purchaseInteraction.costType == CostTypeIndex.Money && //Is a money based interaction
                purchaseInteraction.cost > 0 && //Actually has a cost
                purchaseInteraction.available;
        }

        /// <summary>
        /// Gives one parented display rule for each listed model name. GetItemLocationOnPlayer also
        /// reads the first rule of a model's set for this equipment to decide where orbs start, so
        /// moving a rule here also moves the orb origin for that character.
        /// </summary>
        public static ItemDisplayRuleDict CreateItemDisplayRules()
        {
            ItemDisplayRuleDict rules = new ItemDisplayRuleDict();

            // Each key is a model name; a character whose model is not listed shows no item, and
            // its orbs start from the body position.
            rules.Add("mdlCommandoDualies", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "Pelvis",
                localPos = new Vector3(0.2175F, -0.0045F, 0.0175F),
                localAngles = new Vector3(354.8298F, 351.071F, 153.6583F),
                localScale = new Vector3(0.5746F, 0.5746F, 0.5746F)
            }});
            rules.Add("mdlHuntress", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "Chest",
                localPos = new Vector3(0.0956F, -0.0106F, -0.0883F),
                localAngles = new Vector3(0.503F, 233.7094F, 19.314F),
                localScale = new Vector3(0.6248F, 0.6248F, 0.6248F)
            }});
            rules.Add("mdlBandit2", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "Stomach",
                localPos = new Vector3(-0.0091F, -0.0117F, -0.1759F),
                localAngles = new Vector3(355.0262F, 273.2364F, 330.1859F),
                localScale = new Vector3(0.5275F, 0.5275F, 0.5275F)
            }});
            // The much larger scale and offsets here follow from this model's size compared with
            // the smaller survivors above.
            rules.Add("mdlToolbot", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "Chest",
                localPos = new Vector3(0.0203F, 2.481F, -1.8894F),
                localAngles = new Vector3(0F, 269.7144F, 0F),
                localScale = new Vector3(5.6187F, 5.6187F, 5.6187F)
            }});
            rules.Add("mdlEngi", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "HandL",
                localPos = new Vector3(0.0065F, 0.2228F, -0.0402F),
                localAngles = new Vector3(345.6203F, 277.8958F, 184.3216F),
                localScale = new Vector3(0.7765F, 0.7765F, 0.7765F)
            }});
            rules.Add("mdlMage", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "HandR",
                localPos = new Vector3(0.1008F, 0.1789F, 0.07F),
                localAngles = new Vector3(330.0713F, 320.1326F, 127.2136F),
                localScale = new Vector3(0.6837F, 0.6837F, 0.6837F)
            }});
            rules.Add("mdlMerc", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "HandR",
                localPos = new Vector3(-0.0335F, 0.2721F, 0.0097F),
                localAngles = new Vector3(16.8619F, 262.9659F, 183.4921F),
                localScale = new Vector3(1.0563F, 1.0563F, 1.0563F)
            }});
            rules.Add("mdlTreebot", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "Chest",
                localPos = new Vector3(0.9371F, 0.2736F, 0.0983F),
                localAngles = new Vector3(359.6563F, 336.6284F, 0.1811F),
                localScale = new Vector3(1.4669F, 1.4669F, 1.4669F)
            }});
            // The rule is attached to a named bone, which must exist in the model's ChildLocator
            // or the display and the orb origin both fall back.
            rules.Add("mdlLoader", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "MechHandL",
                localPos = new Vector3(0.0041F, 0.3987F, 0.0199F),
                localAngles = new Vector3(358.7781F, 243.1165F, 177.5913F),
                localScale = new Vector3(1F, 1F, 1F)
            }});
            rules.Add("mdlCroco", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "Head",
                localPos = new Vector3(-0.0551F, 4.8142F, -1.3362F),
                localAngles = new Vector3(357.288F, 270.7567F, 242.4885F),
                localScale = new Vector3(9.2674F, 9.2674F, 9.2674F)
            }});
            rules.Add("mdlCaptain", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "HandR",
                localPos = new Vector3(0.0179F, 0.2291F, 0.0129F),
                localAngles = new Vector3(0F, 180F, 184.8434F),
                localScale = new Vector3(0.9067F, 0.9067F, 0.9067F)
            }});
            // Drone models can carry equipment too, so this one gets its own rule on its gun
            // barrel base.
            rules.Add("mdlEquipmentDrone", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "GunBarrelBase",
                localPos = new Vector3(0.0341F, 0.007F, 1.7296F),
                localAngles = new Vector3(270.9818F, 179.9671F, 180.0324F),
                localScale = new Vector3(2.9993F, 2.9993F, 2.9993F)
            }});
            // This scale of about 8.5 is among the largest in this set, in line with the model's
            // size.
            rules.Add("mdlScav", new ItemDisplayRule[]
            {new ItemDisplayRule
            {
                limbMask = LimbFlags.None,
                ruleType = ItemDisplayRuleType.ParentedPrefab,
                followerPrefab = Assets.droneRepairKitDisplayPrefab,
                childName = "HandL",
                localPos = new Vector3(0.5963F, 3.8427F, -0.1165F),
                localAngles = new Vector3(339.1429F, 250.7157F, 179.9168F),
                localScale = new Vector3(8.5009F, 8.5009F, 8.5009F)
            }});

            // The dictionary is handed to CustomEquipment in CreateItem, which is its only use in
            // this class.
            return rules;
        }
    }
}
