// Stand-in for the game's SandBox.GauntletUI assembly: the encyclopedia screen.
using System.Runtime.CompilerServices;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.ViewModelCollection.Encyclopedia;

namespace SandBox.GauntletUI
{
    public class EncyclopediaData
    {
        // Opens its pages for the links of the current campaign's encyclopedia.
        public EncyclopediaData()
        {
            Campaign.Current.EncyclopediaManager.Screen = this;
        }

        public EncyclopediaPageVM ActivePage { get; private set; }

        internal void OpenPage(EncyclopediaPageArgs args)
        {
            ActivePage = GetEncyclopediaPageInstance(args);
        }

        // Not inlined, so that a Harmony patch on it takes.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private EncyclopediaPageVM GetEncyclopediaPageInstance(EncyclopediaPageArgs args)
        {
            if (args.Obj is Hero)
                return new EncyclopediaHeroPageVM(args);
            return new EncyclopediaUnitPageVM(args);
        }
    }
}
