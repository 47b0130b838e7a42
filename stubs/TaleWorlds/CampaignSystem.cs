// Stand-in for the game's TaleWorlds.CampaignSystem assembly: only what the module calls, and the encyclopedia's links.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SandBox.GauntletUI;
using TaleWorlds.Core;
using TaleWorlds.CampaignSystem.ViewModelCollection.Encyclopedia;
using TaleWorlds.Library;
using TaleWorlds.ObjectSystem;

namespace TaleWorlds.CampaignSystem
{
    public class CharacterObject
    {
        internal readonly Dictionary<string, int> Skills = new Dictionary<string, int>();

        public List<Equipment> AllEquipments { get; } = new List<Equipment>();
        public IEnumerable<Equipment> BattleEquipments { get { return AllEquipments.Where(equipment => !equipment.IsCivilian); } }
        public IEnumerable<Equipment> CivilianEquipments { get { return AllEquipments.Where(equipment => equipment.IsCivilian); } }

        public bool HasMount()
        {
            return !AllEquipments[0][(int)EquipmentIndex.Horse].IsEmpty;
        }

        public int GetSkillValue(SkillObject skill)
        {
            int value;
            return Skills.TryGetValue(skill.StringId, out value) ? value : 0;
        }
    }

    public class Hero
    {
        public Hero(CharacterObject characterObject)
        {
            CharacterObject = characterObject;
        }

        public CharacterObject CharacterObject { get; }
        /// <summary>
        /// This stub takes the first battle set of the hero's CharacterObject and throws if there
        /// is none. The game's Hero keeps its own battle and civilian equipment.
        /// </summary>
        public Equipment BattleEquipment { get { return CharacterObject.BattleEquipments.First(); } }
        public Equipment CivilianEquipment { get { return CharacterObject.CivilianEquipments.First(); } }
    }

    public class SkillEffect
    {
        public SkillEffect(string description, float bonusPerSkillPoint)
        {
            Description = description;
            BonusPerSkillPoint = bonusPerSkillPoint;
        }

        // {0} stands for the bonus.
        public string Description { get; }
        public float BonusPerSkillPoint { get; }
    }

    public static class DefaultSkillEffects
    {
        public static SkillEffect AthleticsSpeed { get; } = new SkillEffect("Running speed: +{0}%", 0.1f);
        public static SkillEffect HorseSpeed { get; } = new SkillEffect("Horse speed: +{0}%", 0.2f);
        public static SkillEffect HorseManeuver { get; } = new SkillEffect("Horse maneuver: +{0}%", 0.05f);
        public static SkillEffect BowAccuracy { get; } = new SkillEffect("Bow accuracy: +{0}%", 0.1f);
        public static SkillEffect BowDamage { get; } = new SkillEffect("Bow damage: +{0}%", 0.2f);
        public static SkillEffect CrossbowAccuracy { get; } = new SkillEffect("Crossbow accuracy: +{0}%", 0.05f);
        public static SkillEffect CrossbowReloadSpeed { get; } = new SkillEffect("Crossbow reload speed: +{0}%", 0.1f);
        public static SkillEffect ThrowingAccuracy { get; } = new SkillEffect("Throwing accuracy: +{0}%", 0.05f);
        public static SkillEffect ThrowingDamage { get; } = new SkillEffect("Throwing damage: +{0}%", 0.2f);
        public static SkillEffect ThrowingSpeed { get; } = new SkillEffect("Throwing speed: +{0}%", 0.1f);
        public static SkillEffect TwoHandedDamage { get; } = new SkillEffect("Two handed damage: +{0}%", 0.15f);
        public static SkillEffect TwoHandedSpeed { get; } = new SkillEffect("Two handed speed: +{0}%", 0.07f);
        public static SkillEffect OneHandedDamage { get; } = new SkillEffect("One handed damage: +{0}%", 0.15f);
        public static SkillEffect OneHandedSpeed { get; } = new SkillEffect("One handed speed: +{0}%", 0.07f);
        public static SkillEffect PolearmDamage { get; } = new SkillEffect("Polearm damage: +{0}%", 0.15f);
        public static SkillEffect PolearmSpeed { get; } = new SkillEffect("Polearm speed: +{0}%", 0.07f);
    }

    public class Campaign
    {
        public Campaign()
        {
            Current = this;
        }

        public static Campaign Current { get; private set; }
        public EncyclopediaManager EncyclopediaManager { get; } = new EncyclopediaManager();
    }

    public class EncyclopediaManager
    {
        internal EncyclopediaData Screen;

        // Opens the page of the hero or character that "Hero-<id>" or "Unit-<id>" names; a link that names nothing opens nothing.
        public void GoToLink(string link)
        {
            object page = null;
            if (link.StartsWith("Hero-"))
                page = MBObjectManager.Instance.GetObject<Hero>(link.Substring(5));
            else if (link.StartsWith("Unit-"))
                page = MBObjectManager.Instance.GetObject<CharacterObject>(link.Substring(5));
            if (page != null)
                Screen.OpenPage(new EncyclopediaPageArgs(page));
        }
    }
}

namespace TaleWorlds.CampaignSystem.ViewModelCollection
{
    public static class CampaignUIHelper
    {
        public static string GetSkillEffectText(SkillEffect effect, int skillValue)
        {
            return string.Format(effect.Description, (skillValue * effect.BonusPerSkillPoint).ToString("0.##", CultureInfo.InvariantCulture));
        }
    }
}

namespace TaleWorlds.CampaignSystem.ViewModelCollection.Encyclopedia
{
    public class EncyclopediaPageArgs
    {
        public EncyclopediaPageArgs(object obj)
        {
            Obj = obj;
        }

        public object Obj { get; }
    }

    public class EncyclopediaPageVM : ViewModel
    {
        private readonly EncyclopediaPageArgs _args;

        public EncyclopediaPageVM(EncyclopediaPageArgs args)
        {
            _args = args;
        }

        public object Obj { get { return _args.Obj; } }
    }

    public class EncyclopediaHeroPageVM : EncyclopediaPageVM
    {
        public EncyclopediaHeroPageVM(EncyclopediaPageArgs args) : base(args)
        {
        }
    }

    public class EncyclopediaUnitPageVM : EncyclopediaPageVM
    {
        public EncyclopediaUnitPageVM(EncyclopediaPageArgs args) : base(args)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class EncyclopediaViewModelAttribute : Attribute
    {
        /// <summary>
        /// This stub drops the type it is given. In the game, the encyclopedia reads that type back
        /// to tie a page view model to the kind of object it shows.
        /// </summary>
        public EncyclopediaViewModelAttribute(Type pageTargetType)
        {
        }
    }
}
