// Stand-in for MMHOOK_RoR2 (On.RoR2), written from what DroneMod hooks: the stand-in game's method runs through
// every hook added, the last added outermost, with the method's own body as the innermost orig.
using RoR2;

namespace On.RoR2
{
    public static class EquipmentCatalog
    {
        public delegate void orig_Init();
        public delegate void hook_Init(orig_Init orig);
        public static event hook_Init Init;

        /// <summary>
        /// Hooks take effect only when this is called, unlike MMHOOK, where adding to the event
        /// detours the game method itself.
        /// </summary>
        internal static void Run(orig_Init orig)
        {
            foreach (hook_Init hook in Init?.GetInvocationList() ?? new hook_Init[0])
            {
                var next = orig;
                orig = () => hook(next);
            }
            orig();
        }
    }

    public static class EquipmentSlot
    {
        public delegate bool orig_PerformEquipmentAction(global::RoR2.EquipmentSlot self, EquipmentDef equipmentDef);
        public delegate bool hook_PerformEquipmentAction(orig_PerformEquipmentAction orig, global::RoR2.EquipmentSlot self, EquipmentDef equipmentDef);
        public static event hook_PerformEquipmentAction PerformEquipmentAction;

        public delegate void orig_FixedUpdate(global::RoR2.EquipmentSlot self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::RoR2.EquipmentSlot self);
        public static event hook_FixedUpdate FixedUpdate;

        internal static bool Run(orig_PerformEquipmentAction orig, global::RoR2.EquipmentSlot self, EquipmentDef equipmentDef)
        {
            foreach (hook_PerformEquipmentAction hook in PerformEquipmentAction?.GetInvocationList() ?? new hook_PerformEquipmentAction[0])
            {
                var next = orig;
                orig = (s, d) => hook(next, s, d);
            }
            return orig(self, equipmentDef);
        }

        internal static void Run(orig_FixedUpdate orig, global::RoR2.EquipmentSlot self)
        {
            foreach (hook_FixedUpdate hook in FixedUpdate?.GetInvocationList() ?? new hook_FixedUpdate[0])
            {
                var next = orig;
                orig = s => hook(next, s);
            }
            orig(self);
        }
    }
}
