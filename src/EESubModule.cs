/*
 * Applies every Harmony patch in this assembly when the module loads, under one Harmony id.
 */
using TaleWorlds.MountAndBlade;
using HarmonyLib;

namespace EquipmentInEncyclopedia
{
    public class EESubModule : MBSubModuleBase
    {
        protected override void OnSubModuleLoad()
        {
            base.OnSubModuleLoad();
            new Harmony("mod.equipmentinencyclopedia").PatchAll();
        }
    }
}
