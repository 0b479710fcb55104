// Stand-in for Risk of Rain 2's game code (RoR2, RoR2.Orbs), written from what DroneMod and its example call.
// LocalUserManager.localUsersList is how the example makes its player the first local user.
using System.Collections.Generic;
using System.Linq;
using R2API;
using UnityEngine;
using UnityEngine.Events;

namespace RoR2
{
    public enum EquipmentIndex { None = -1 }

    public enum TeamIndex { None = -1, Neutral, Player, Monster }

    public enum CostTypeIndex { None, Money }

    public enum LimbFlags { None }

    public enum ItemDisplayRuleType { ParentedPrefab }

    public struct ProcChainMask { }

    public class EquipmentDef : ScriptableObject
    {
        public EquipmentIndex equipmentIndex = EquipmentIndex.None;
        public float cooldown;
        public string nameToken, pickupToken, descriptionToken, loreToken;
        public Sprite pickupIconSprite;
        public GameObject pickupModelPrefab;
        public bool canDrop, enigmaCompatible, isBoss, isLunar;
    }

    public static class EquipmentCatalog
    {
        static List<EquipmentDef> equipmentDefs = new List<EquipmentDef>();

        public static void Init()
        {
            On.RoR2.EquipmentCatalog.Run(() =>
            {
                equipmentDefs = ItemAPI.EquipmentDefinitions.Select(e => e.EquipmentDef).ToList();
                for (var i = 0; i < equipmentDefs.Count; i++)
                {
                    equipmentDefs[i].equipmentIndex = (EquipmentIndex)i;
                }
            });
        }

        public static EquipmentIndex FindEquipmentIndex(string equipmentName)
        {
            var equipmentDef = equipmentDefs.Find(d => d.name == equipmentName);
            return equipmentDef ? equipmentDef.equipmentIndex : EquipmentIndex.None;
        }

        public static EquipmentDef GetEquipmentDef(EquipmentIndex equipmentIndex)
        {
            return equipmentDefs.ElementAtOrDefault((int)equipmentIndex);
        }
    }

    public class Language
    {
        public static readonly Language english = new Language { name = "en" };
        public string name;
        readonly Dictionary<string, string> stringsByToken = new Dictionary<string, string>();

        public void SetStringByToken(string token, string localizedString)
        {
            stringsByToken[token] = localizedString;
        }

        /// <summary>
        /// The language argument is ignored here and every lookup goes to english. The game's
        /// Language.GetString reads the language it is given.
        /// </summary>
        public static string GetString(string token, string language)
        {
            return english.stringsByToken.TryGetValue(token, out var localizedString) ? localizedString : token;
        }
    }

    public class EquipmentSlot : MonoBehaviour
    {
        public EquipmentIndex equipmentIndex = EquipmentIndex.None;
        public int stock;
        public CharacterBody characterBody => GetComponent<CharacterBody>();

        public bool ExecuteIfReady()
        {
            if (stock > 0 && PerformEquipmentAction(EquipmentCatalog.GetEquipmentDef(equipmentIndex)))
            {
                stock--;
                return true;
            }
            return false;
        }

        bool PerformEquipmentAction(EquipmentDef equipmentDef)
        {
            return On.RoR2.EquipmentSlot.Run((self, def) => false, this, equipmentDef);
        }

        void FixedUpdate()
        {
            On.RoR2.EquipmentSlot.Run(self => { }, this);
        }
    }

    public class CharacterMaster : MonoBehaviour
    {
        public TeamIndex teamIndex;
        public GameObject bodyInstanceObject;

        public CharacterBody GetBody()
        {
            return bodyInstanceObject ? bodyInstanceObject.GetComponent<CharacterBody>() : null;
        }
    }

    public class CharacterBody : MonoBehaviour
    {
        public string baseNameToken;
        public HurtBox mainHurtBox;
        public CharacterMaster master;
    }

    public class HurtBox : MonoBehaviour
    {
        public HealthComponent healthComponent;
    }

    public class HealthComponent : MonoBehaviour
    {
        public float health, fullHealth;

        public float HealFraction(float fraction, ProcChainMask procChainMask)
        {
            var healed = System.Math.Min(fraction * fullHealth, fullHealth - health);
            health += healed;
            return healed;
        }
    }

    public class MinionOwnership : MonoBehaviour
    {
        public void SetOwner(CharacterMaster newOwnerMaster)
        {
            var group = MinionGroup.instancesList.Find(g => g.resolvedOwnerMaster == newOwnerMaster);
            if (group == null)
            {
                group = new MinionGroup { resolvedOwnerMaster = newOwnerMaster };
                MinionGroup.instancesList.Add(group);
            }
            group.members = group.members.Concat(new[] { this }).ToArray();
        }

        public class MinionGroup
        {
            public static readonly List<MinionGroup> instancesList = new List<MinionGroup>();
            public CharacterMaster resolvedOwnerMaster;
            public MinionOwnership[] members = new MinionOwnership[0];
        }
    }

    public static class LocalUserManager
    {
        public static readonly List<LocalUser> localUsersList = new List<LocalUser>();

        public static LocalUser GetFirstLocalUser()
        {
            return localUsersList.FirstOrDefault();
        }
    }

    public class LocalUser
    {
        public CharacterBody cachedBody;
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
    }

    public class CharacterModel : MonoBehaviour
    {
        public ItemDisplayRuleSet itemDisplayRuleSet;
    }

    // Named as its model is: it answers with the rules that R2API registered for that name.
    public class ItemDisplayRuleSet : ScriptableObject
    {
        public DisplayRuleGroup GetEquipmentDisplayRuleGroup(EquipmentIndex equipmentIndex)
        {
            ItemDisplayRule[] rules = null;
            ItemAPI.EquipmentDefinitions.Find(e => e.EquipmentDef.equipmentIndex == equipmentIndex)?.ItemDisplayRules.TryGetValue(name, out rules);
            return new DisplayRuleGroup { rules = rules ?? new ItemDisplayRule[0] };
        }
    }

    public struct DisplayRuleGroup
    {
        public ItemDisplayRule[] rules;
    }

    public struct ItemDisplayRule
    {
        public ItemDisplayRuleType ruleType;
        public GameObject followerPrefab;
        public string childName;
        public Vector3 localPos, localAngles, localScale;
        public LimbFlags limbMask;
    }

    public struct LayerIndex
    {
        public static class CommonMasks
        {
            public static LayerMask interactable;
        }
    }

    public class SphereSearch
    {
        public LayerMask mask;
        public Vector3 origin;
        public float radius;
        public QueryTriggerInteraction queryTriggerInteraction;
        List<Collider> candidates = new List<Collider>();

        public SphereSearch ClearCandidates()
        {
            candidates.Clear();
            return this;
        }

        public SphereSearch RefreshCandidates()
        {
            // The game's SphereSearch asks physics for overlapping colliders using mask and
            // queryTriggerInteraction. This stub instead scans every Collider by its transform
            // position and ignores both fields.
            candidates = Object.FindObjectsOfType<Collider>().Where(c => Vector3.Distance(c.transform.position, origin) <= radius).ToList();
            return this;
        }

        public SphereSearch FilterCandidatesByColliderEntities()
        {
            candidates.RemoveAll(c =>
            {
                var locator = c.GetComponent<EntityLocator>();
                return !(locator && locator.entity);
            });
            return this;
        }

        public SphereSearch FilterCandidatesByDistinctColliderEntities()
        {
            candidates = candidates.GroupBy(c => c.GetComponent<EntityLocator>().entity).Select(g => g.First()).ToList();
            return this;
        }

        public void GetColliders(List<Collider> dest)
        {
            dest.AddRange(candidates);
        }
    }

    public class EntityLocator : MonoBehaviour
    {
        public GameObject entity;
    }

    public class Interactor : MonoBehaviour { }

    public class PurchaseInteraction : MonoBehaviour
    {
        public string displayNameToken;
        public CostTypeIndex costType;
        public int cost;
        public bool available = true;
        public PurchaseEvent onPurchase = new PurchaseEvent();

        public void SetAvailable(bool newAvailable)
        {
            available = newAvailable;
        }

        public class PurchaseEvent : UnityEvent<Interactor> { }
    }

    public class SummonMasterBehavior : MonoBehaviour
    {
        public GameObject masterPrefab;

        public void OpenSummon(Interactor activator)
        {
            var ownerMaster = activator.GetComponent<CharacterBody>().master;
            var summonedMaster = Instantiate(masterPrefab).GetComponent<CharacterMaster>();
            summonedMaster.teamIndex = ownerMaster.teamIndex;
            summonedMaster.GetComponent<MinionOwnership>().SetOwner(ownerMaster);
            Destroy(gameObject);
        }
    }

    public class EffectData
    {
        public Vector3 origin;
        public float genericFloat;
        public GameObject rootObject;

        public void SetHurtBoxReference(HurtBox hurtBox)
        {
            rootObject = hurtBox.healthComponent.gameObject;
        }
    }

    public static class EffectManager
    {
        /// <summary>
        /// Here transmit is ignored and nothing is sent to clients. Only effects registered through
        /// EffectAPI spawn, placed at origin, and the other effectData fields go unused. The game's
        /// EffectManager sends the effect over the network when transmit is true.
        /// </summary>
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit)
        {
            if (EffectAPI.effects.Contains(effectPrefab))
            {
                Object.Instantiate(effectPrefab).transform.position = effectData.origin;
            }
        }
    }

    public class OrbEffect : MonoBehaviour
    {
        public UnityEvent onArrival;
    }
}

namespace RoR2.Orbs
{
    public class Orb
    {
        public Vector3 origin;
        public HurtBox target;
        public float duration;
        internal float arrivalTime;

        public virtual void Begin() { }

        public virtual void OnArrival() { }
    }

    public class OrbManager : MonoBehaviour
    {
        public static OrbManager instance;
        readonly List<Orb> orbs = new List<Orb>();

        void OnEnable()
        {
            instance = this;
        }

        public void AddOrb(Orb orb)
        {
            orb.Begin();
            orb.arrivalTime = Time.fixedTime + orb.duration;
            orbs.Add(orb);
        }

        void FixedUpdate()
        {
            foreach (var orb in orbs.Where(o => o.arrivalTime <= Time.fixedTime).ToList())
            {
                orbs.Remove(orb);
                orb.OnArrival();
            }
        }
    }
}

// ChildLocator stands in the global namespace, as in the game.
public class ChildLocator : MonoBehaviour
{
    public NameTransformPair[] transformPairs;

    public Transform FindChild(string childName)
    {
        return transformPairs.FirstOrDefault(p => p.name == childName).transform;
    }

    public struct NameTransformPair
    {
        public string name;
        public Transform transform;
    }
}
