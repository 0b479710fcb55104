/*
 * Shows a sprite two units above its object while enabled. Once DroneRepairKit.activeEffects stops
 * holding the component, it disables itself, which hides the sprite.
 */
using UnityEngine;

namespace DroneMod.Modules.Items
{
    class DroneRepairKitPurchaseEffect : MonoBehaviour
    {
        internal SpriteRenderer indicatorRenderer;

        /// <summary>
        /// Awake runs before OnEnable, so the renderer exists when OnEnable first touches it.
        /// </summary>
        void Awake()
        {
            var indicatorObject = new GameObject("DroneRepairKitIndicator");
            indicatorObject.transform.parent = transform;
            indicatorObject.transform.localPosition = new Vector3(0f, 2f, 0f);

            indicatorRenderer = indicatorObject.AddComponent<SpriteRenderer>();
            indicatorRenderer.sprite = DroneRepairKit.indicator;
        }

        void OnEnable()
        {
            indicatorRenderer.enabled = true;
        }

        void OnDisable()
        {
            indicatorRenderer.enabled = false;
        }

        void FixedUpdate()
        {
            if (!DroneRepairKit.activeEffects.Contains(this))
            {
                enabled = false;
            }
        }
    }
}
