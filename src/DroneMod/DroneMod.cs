/*
 * BepInEx plug-in whose Awake first loads the asset bundle into Assets, then initializes the drone
 * repair kit.
 */
using BepInEx;
using DroneMod.Modules;
using DroneMod.Modules.Items;
using R2API;
using R2API.Utils;

namespace DroneMod
{
    [BepInDependency("com.bepis.r2api")]
    [BepInPlugin("com.DroneMod.DroneMod", "DroneMod", "1.0.0")]
    [R2APISubmoduleDependency(nameof(ItemAPI), nameof(LanguageAPI), nameof(PrefabAPI), nameof(EffectAPI))]
    public class DroneMod : BaseUnityPlugin
    {
        void Awake()
        {
            Assets.PopulateAssets();

            DroneRepairKit.Initialize();
        }
    }
}
