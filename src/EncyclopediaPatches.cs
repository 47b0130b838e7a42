/*
 * A postfix on EncyclopediaData.GetEncyclopediaPageInstance replaces hero and unit pages with
 * CustomHeroPage and CustomUnitPage, built from the same page arguments. Any other page is
 * returned unchanged.
 */
using HarmonyLib;
using TaleWorlds.CampaignSystem.ViewModelCollection.Encyclopedia;
using System.Reflection;
using SandBox.GauntletUI;

namespace EquipmentInEncyclopedia
{
    [HarmonyPatch(typeof(EncyclopediaData))]
    class EncyclopediaPatches
    {
        [HarmonyPatch("GetEncyclopediaPageInstance")]
        [HarmonyPostfix]
        public static void LoadCustomPages(ref EncyclopediaPageVM __result)
        {
            if (__result is EncyclopediaHeroPageVM)
            {
                // _args is a private field of EncyclopediaPageVM, so it is read by reflection, and
                // the replacement page gets the arguments the game's page was built with.
                EncyclopediaPageArgs args = (EncyclopediaPageArgs)typeof(EncyclopediaPageVM).GetField("_args", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(__result);
                __result = new CustomHeroPage(args);
            }
            else if(__result is EncyclopediaUnitPageVM)
            {
                EncyclopediaPageArgs args = (EncyclopediaPageArgs)typeof(EncyclopediaPageVM).GetField("_args", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(__result);
                __result = new CustomUnitPage(args);
            }
        }
    }
}
