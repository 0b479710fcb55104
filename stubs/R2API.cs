// Stand-in for R2API (ItemAPI, LanguageAPI, PrefabAPI, EffectAPI, R2APISubmoduleDependency), written from
// what DroneMod and its example call; it registers on the stand-in game.
using System;
using System.Collections.Generic;
using RoR2;
using UnityEngine;

namespace R2API
{
    public class CustomEquipment
    {
        public EquipmentDef EquipmentDef;
        public ItemDisplayRuleDict ItemDisplayRules;

        public CustomEquipment(EquipmentDef equipmentDef, ItemDisplayRuleDict itemDisplayRules)
        {
            EquipmentDef = equipmentDef;
            ItemDisplayRules = itemDisplayRules;
        }
    }

    public class ItemDisplayRuleDict : Dictionary<string, ItemDisplayRule[]> { }

    public static class ItemAPI
    {
        public static readonly List<CustomEquipment> EquipmentDefinitions = new List<CustomEquipment>();

        public static void Add(CustomEquipment item)
        {
            EquipmentDefinitions.Add(item);
        }
    }

    public static class LanguageAPI
    {
        public static void Add(string key, string value)
        {
            Language.english.SetStringByToken(key, value);
        }
    }

    public static class PrefabAPI
    {
        /// <summary>
        /// registerNetwork is ignored here, while real R2API registers the clone as a network
        /// prefab when it is true.
        /// </summary>
        public static GameObject InstantiateClone(GameObject g, string nameToSet, bool registerNetwork)
        {
            var clone = UnityEngine.Object.Instantiate(g);
            clone.name = nameToSet;
            return clone;
        }
    }

    public static class EffectAPI
    {
        internal static readonly HashSet<GameObject> effects = new HashSet<GameObject>();

        public static bool AddEffect(GameObject effect)
        {
            return effects.Add(effect);
        }
    }
}

namespace R2API.Utils
{
    [AttributeUsage(AttributeTargets.Class)]
    public class R2APISubmoduleDependency : Attribute
    {
        public R2APISubmoduleDependency(params string[] submodules) { }
    }
}
