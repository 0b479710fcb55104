/*
 * Loads the asset bundle embedded in the plug-in's own assembly and caches the kit's icon, model
 * and display prefab in static fields. The fields stay null until PopulateAssets runs, so it must
 * run before anything reads them.
 */
using System.Reflection;
using UnityEngine;

namespace DroneMod.Modules
{
    internal static class Assets
    {
        internal static AssetBundle mainAssetBundle;

        internal static Sprite droneRepairKitSprite;
        internal static GameObject droneRepairKitPrefab;
        internal static GameObject droneRepairKitDisplayPrefab;

        internal static void PopulateAssets()
        {
            using (var assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("DroneMod.dronemodassets"))
            {
                mainAssetBundle = AssetBundle.LoadFromStream(assetStream);
            }

            droneRepairKitSprite = mainAssetBundle.LoadAsset<Sprite>("texDroneRepairKitIcon");
            droneRepairKitPrefab = mainAssetBundle.LoadAsset<GameObject>("mdlDroneRepairKit");
            droneRepairKitDisplayPrefab = mainAssetBundle.LoadAsset<GameObject>("DisplayDroneRepairKit");
        }
    }
}
