// Stand-in for the game's TaleWorlds.Core assembly: only what the module calls.
using System.Collections.Generic;
using System.Linq;
using TaleWorlds.Library;
using TaleWorlds.Localization;

namespace TaleWorlds.Core
{
    public static class GameTexts
    {
        internal static readonly Dictionary<string, string> Texts = new Dictionary<string, string>();

        public static TextObject FindText(string id)
        {
            // In this stub, an id with no loaded string throws KeyNotFoundException. The game's
            // FindText returns an error text instead.
            return new TextObject(Texts[id]);
        }
    }

    public enum EquipmentIndex
    {
        Weapon0, Weapon1, Weapon2, Weapon3, ExtraWeaponSlot, Head, Body, Leg, Gloves, Cape, Horse, HorseHarness, NumEquipmentSetSlots
    }

    public enum WeaponClass
    {
        Dagger, OneHandedSword, TwoHandedSword, OneHandedAxe, TwoHandedAxe, Mace, Pick, TwoHandedMace, OneHandedPolearm, TwoHandedPolearm,
        Javelin, ThrowingAxe, ThrowingKnife, Arrow, Bolt, Bow, Crossbow, SmallShield, LargeShield
    }

    public class WeaponComponentData
    {
        public WeaponClass WeaponClass { get; internal set; }
        public int MaxDataValue { get; internal set; }
        public int SwingDamage { get; internal set; }
        public int ThrustDamage { get; internal set; }
        public int MissileSpeed { get; internal set; }
        public bool IsShield { get { return WeaponClass == WeaponClass.SmallShield || WeaponClass == WeaponClass.LargeShield; } }
        public bool IsAmmo { get { return WeaponClass == WeaponClass.Arrow || WeaponClass == WeaponClass.Bolt; } }
    }

    public class ItemObject
    {
        public TextObject Name { get; internal set; }
        public List<WeaponComponentData> Weapons { get; } = new List<WeaponComponentData>();
        public float Weight { get; internal set; }
        public int HeadArmor { get; internal set; }
        public int BodyArmor { get; internal set; }
        public int ArmArmor { get; internal set; }
        public int LegArmor { get; internal set; }
    }

    public struct EquipmentElement
    {
        public EquipmentElement(ItemObject item)
        {
            Item = item;
        }

        public ItemObject Item { get; }
        public bool IsEmpty { get { return Item == null; } }
    }

    public class Equipment
    {
        private readonly EquipmentElement[] _slots = new EquipmentElement[(int)EquipmentIndex.NumEquipmentSetSlots];

        public Equipment(bool isCivilian)
        {
            IsCivilian = isCivilian;
        }

        public bool IsCivilian { get; }

        public EquipmentElement this[int index]
        {
            get { return _slots[index]; }
            internal set { _slots[index] = value; }
        }

        public int GetHeadArmorSum() { return Armor().Sum(item => item.HeadArmor); }
        public int GetHumanBodyArmorSum() { return Armor().Sum(item => item.BodyArmor); }
        public int GetArmArmorSum() { return Armor().Sum(item => item.ArmArmor); }
        public int GetLegArmorSum() { return Armor().Sum(item => item.LegArmor); }

        public int GetHorseArmorSum()
        {
            return Items(EquipmentIndex.HorseHarness, EquipmentIndex.HorseHarness).Sum(item => item.BodyArmor);
        }

        public float GetTotalWeightOfArmor(bool forHuman)
        {
            return (forHuman ? Armor() : Items(EquipmentIndex.HorseHarness, EquipmentIndex.HorseHarness)).Sum(item => item.Weight);
        }

        public float GetTotalWeightOfWeapons()
        {
            return Items(EquipmentIndex.Weapon0, EquipmentIndex.Weapon3).Sum(item => item.Weight);
        }

        private IEnumerable<ItemObject> Armor()
        {
            return Items(EquipmentIndex.Head, EquipmentIndex.Cape);
        }

        private IEnumerable<ItemObject> Items(EquipmentIndex first, EquipmentIndex last)
        {
            return _slots.Skip((int)first).Take(last - first + 1).Where(slot => !slot.IsEmpty).Select(slot => slot.Item);
        }
    }

    public class SkillObject
    {
        public SkillObject(string stringId)
        {
            StringId = stringId;
        }

        public string StringId { get; }
    }

    public static class DefaultSkills
    {
        public static SkillObject Athletics { get; } = new SkillObject("Athletics");
        public static SkillObject Riding { get; } = new SkillObject("Riding");
        public static SkillObject Bow { get; } = new SkillObject("Bow");
        public static SkillObject Crossbow { get; } = new SkillObject("Crossbow");
        public static SkillObject Throwing { get; } = new SkillObject("Throwing");
        public static SkillObject TwoHanded { get; } = new SkillObject("TwoHanded");
        public static SkillObject OneHanded { get; } = new SkillObject("OneHanded");
        public static SkillObject Polearm { get; } = new SkillObject("Polearm");
    }
}

namespace TaleWorlds.Core.ViewModelCollection
{
    public class BindingListStringItem : ViewModel
    {
        public BindingListStringItem(string value)
        {
            Item = value;
        }

        [DataSourceProperty]
        public string Item { get; }
    }
}
