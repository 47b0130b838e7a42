/*
 * Builds an encyclopedia unit page that shows a character's equipment and the skill effects that
 * apply to it. Everything is computed once, in the constructor, from the CharacterObject the base
 * page holds. Armor, weight, the stack total and the weapon flags come from the first equipment
 * set only, while the item list walks every set. Results go into three binding lists and several
 * string properties whose setters raise property-changed notifications by name. The class has no
 * refresh step of its own, so the values reflect the character as it was at construction.
 */
using TaleWorlds.Core;
using TaleWorlds.Core.ViewModelCollection;
using TaleWorlds.Library;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.ViewModelCollection;
using TaleWorlds.CampaignSystem.ViewModelCollection.Encyclopedia;
using System.Linq;

namespace EquipmentInEncyclopedia
{
    /// <summary>
    /// Registers the page as the encyclopedia view model for CharacterObject entries. It extends
    /// the game's unit page, so the base members remain and this class adds equipment and skill
    /// data on top.
    /// </summary>
    [EncyclopediaViewModel(typeof(CharacterObject))]
    public class CustomUnitPage : EncyclopediaUnitPageVM
    {

        /// <summary>
        /// Backing fields for the bound properties below. HorseArmor and Ammo stay null unless the
        /// constructor's mount or stack condition holds.
        /// </summary>
        private MBBindingList<CustomItemVM> _equipSets;
        private MBBindingList<BindingListStringItem> equipmentValues;
        private MBBindingList<BindingListStringItem> skillValues;
        private string headArmor;
        private string armArmor;
        private string bodyArmor;
        private string legArmor;
        private string horseArmor;
        private string weight;
        private string ammo;
        private string battleSets;
        private string civilianSets;
        // Lists all of one character's equipment sets
        public CustomUnitPage(EncyclopediaPageArgs args) : base(args)
        {
            // The lists are created through the setters first, because later lines add to the
            // equipmentValues field directly and would fail on a null list.
            EquipmentValues = new MBBindingList<BindingListStringItem>();
            SkillValues = new MBBindingList<BindingListStringItem>();
            EquipmentSets = new MBBindingList<CustomItemVM>();
            // Obj is the encyclopedia object this page was opened for, and every value below is
            // read from it.
            CharacterObject character = base.Obj as CharacterObject;

            // Each armor line is a label text followed directly by a sum over the first set (index
            // 0), with no separator added here. For example, a head sum of 24 becomes the label
            // immediately followed by "24". Lines enter EquipmentValues in the order head, body,
            // arm, leg, weight.
            HeadArmor = GameTexts.FindText("str_head_armor").ToString() + character.AllEquipments[0].GetHeadArmorSum().ToString();
            equipmentValues.Add(new BindingListStringItem(HeadArmor));
            BodyArmor = GameTexts.FindText("str_body_armor").ToString() + character.AllEquipments[0].GetHumanBodyArmorSum().ToString();
            equipmentValues.Add(new BindingListStringItem(BodyArmor));
            // Arm armor is built from an inline localized TextObject string instead of a GameTexts
            // lookup, and ToString resolves it for the current language.
            ArmArmor = new TaleWorlds.Localization.TextObject("{=cf61cce254c7dca65be9bebac7fb9bf5}Arm Armor: ").ToString() + character.AllEquipments[0].GetArmArmorSum().ToString();
            equipmentValues.Add(new BindingListStringItem(ArmArmor));
            LegArmor = GameTexts.FindText("str_leg_armor").ToString() + character.AllEquipments[0].GetLegArmorSum().ToString();
            equipmentValues.Add(new BindingListStringItem(LegArmor));
            // Armor weight and weapon weight are added before conversion, so one number is shown;
            // for example, 18.5 and 6 give 24.5.
            Weight = GameTexts.FindText("str_weight_text").ToString() + (character.AllEquipments[0].GetTotalWeightOfArmor(true) + character.AllEquipments[0].GetTotalWeightOfWeapons()).ToString();
            equipmentValues.Add(new BindingListStringItem(Weight));
            // The set counts use fixed literal labels rather than localized texts, and they are
            // kept only in BattleSets and CivilianSets, not in EquipmentValues.
            BattleSets = "战斗装备（套）：" + character.BattleEquipments.Count().ToString();
            CivilianSets = "民用装备（套）：" + character.CivilianEquipments.Count().ToString();
            // Horse armor is added only when the character has a mount, so the list has four or
            // five armor lines, the horse armor line after weight.
            if (character.HasMount())
            {
                HorseArmor = new TaleWorlds.Localization.TextObject("{=305cf7f98458b22e9af72b60a131714f}Horse Armor: ").ToString() + character.AllEquipments[0].GetHorseArmorSum().ToString();
                equipmentValues.Add(new BindingListStringItem(HorseArmor));
            }

            // Find out for any equipment satisfaction
            bool hasThrowing = false;
            bool hasOneHanded = false;
            bool hasBow = false;
            bool hasCrossbow = false;
            bool hasPolearm = false;
            bool hasTwoHanded = false;
            int stack = 0;
            // Walks the weapon slots of the first set, from Weapon0 up to but not including
            // ExtraWeaponSlot, and every usage of each item. The else-if chain gives each usage
            // one category. Ammo is tested first, so an ammo usage never sets a weapon flag, while
            // throwing usages both add to the stack and set hasThrowing.
            for (int i = (int)EquipmentIndex.Weapon0; i < (int)EquipmentIndex.ExtraWeaponSlot; i++)
            {
                // Empty slots are skipped before Item is read.
                if (!character.AllEquipments[0][i].IsEmpty)
                {
                    for (short j = 0; j < character.AllEquipments[0][i].Item.Weapons.Count(); j++)
                    {
                        if (character.AllEquipments[0][i].Item.Weapons[j].IsAmmo)
                        {
                            // The stack sums MaxDataValue over every ammo and throwing usage. For
                            // example, a quiver of 30 plus javelins of 3 gives 33, and an item
                            // with two such usages adds both.
                            stack += character.AllEquipments[0][i].Item.Weapons[j].MaxDataValue;
                        }
                        else if (character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.Javelin || character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.ThrowingAxe
                            || character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.ThrowingKnife)
                        {
                            stack += character.AllEquipments[0][i].Item.Weapons[j].MaxDataValue;
                            hasThrowing = true;
                        }
                        else if (character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.Bow)
                        {
                            hasBow = true;
                        }
                        else if (character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.Crossbow)
                        {
                            hasCrossbow = true;
                        }
                        else if (character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.TwoHandedAxe || character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.TwoHandedMace
                            || character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.TwoHandedSword)
                        {
                            hasTwoHanded = true;
                        }
                        else if (character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.OneHandedAxe || character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.Mace 
                            || character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.OneHandedSword || character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.Dagger
                            || character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.Pick)
                        {
                            hasOneHanded = true;
                        }
                        else if (character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.TwoHandedPolearm || character.AllEquipments[0][i].Item.Weapons[j].WeaponClass == WeaponClass.OneHandedPolearm)
                        {
                            // Both one- and two-handed polearm usages count as polearm here,
                            // whereas the usage-selection pass below sorts them into its one- and
                            // two-handed groups.
                            hasPolearm = true;
                        }
                    }
                }
            }
            // The ammo line appears only for a nonzero total, so it comes after weight, or after
            // horse armor when that is present. With no ammo or throwing items, Ammo stays null.
            if (stack != 0)
            {
                Ammo = new TaleWorlds.Localization.TextObject("{=05fdfc6e238429753ef282f2ce97c1f8}Stack Amount: ").ToString() + stack.ToString();
                equipmentValues.Add(new BindingListStringItem(Ammo));
            }
            // Grab all equipments one hand of character has
            foreach (Equipment equipment in character.AllEquipments)
            {
                // The shield check runs over every weapon slot of the set before any item is
                // listed, because its result changes which usage of each weapon is chosen.
                bool hasShield = false;
                // Check if character can use a shield at all
                for (int j = (int)EquipmentIndex.Weapon0; j < (int)EquipmentIndex.ExtraWeaponSlot; j++)
                {
                    if (!equipment[j].IsEmpty)
                    {
                        for (short i = 0; i < equipment[j].Item.Weapons.Count(); i++)
                        {
                            if (equipment[j].Item.Weapons[i].IsShield)
                            {
                                hasShield = true;
                            }
                        }
                    }
                }

                for (int j = (int)EquipmentIndex.Weapon0; j < (int)EquipmentIndex.ExtraWeaponSlot; j++)
                {
                    if (!equipment[j].IsEmpty)
                    {
                        // Each index keeps the last matching usage of its kind, with -1 meaning
                        // none. The three ifs are independent, unlike the chain above, so one
                        // usage can only match one of them, but an item may fill all three.
                        short primaryWeapon = -1;
                        short secondaryWeapon = -1;
                        short throwingWeapon = -1;
                        for (short i = 0; i < equipment[j].Item.Weapons.Count(); i++)
                        {
                            if (equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.TwoHandedAxe || equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.TwoHandedMace 
                                || equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.TwoHandedPolearm || equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.TwoHandedSword)
                            {
                                primaryWeapon = i;
                            }
                            if (equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.Dagger || equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.Mace
                                || equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.OneHandedAxe || equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.OneHandedPolearm
                                || equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.OneHandedSword || equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.Pick)
                            {
                                secondaryWeapon = i;
                            }
                            if (equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.Javelin || equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.ThrowingAxe
                                || equipment[j].Item.Weapons[i].WeaponClass == WeaponClass.ThrowingKnife)
                            {
                                throwingWeapon = i;
                            }
                        }

                        CustomItemVM item = new CustomItemVM();
                        int WeaponUsageIndex = 0;
                        // Usage choice starts at 0. A two-handed usage is preferred unless the
                        // item also has a one-handed usage and the set holds a shield; a throwing
                        // usage overrides both. For example, usages [0 one-handed polearm, 1
                        // two-handed polearm] give 1 without a shield and 0 with one, and [0
                        // javelin, 1 one-handed polearm] gives 0.
                        if (primaryWeapon != -1)
                        {
                            WeaponUsageIndex = primaryWeapon;
                            if (secondaryWeapon != -1 && hasShield)
                                WeaponUsageIndex = secondaryWeapon;
                        }
                            
                        if (throwingWeapon != -1)
                        {
                            WeaponUsageIndex = throwingWeapon;
                        }
                        item.SetItem(equipment[j], WeaponUsageIndex);
                        // Items of every set are appended to one flat list in set order, so an
                        // item carried in several sets appears once per set, with no marker
                        // between sets.
                        EquipmentSets.Add(item);
                    }
                }

                // Slots from ExtraWeaponSlot up to NumEquipmentSetSlots follow the same set's
                // weapons and always use usage 0.
                for (int j = (int)EquipmentIndex.ExtraWeaponSlot; j < (int)EquipmentIndex.NumEquipmentSetSlots; j++)
                {
                    if (!equipment[j].IsEmpty)
                    {
                        CustomItemVM item = new CustomItemVM();
                        item.SetItem(equipment[j], 0);
                        EquipmentSets.Add(item);
                    }
                }
            }
            // Skill lines follow a fixed order: athletics always comes first, then the riding,
            // ranged, two-handed, one-handed and polearm lines where their conditions hold. Each
            // line is the game's effect text for the character's skill value.
            SkillEffect effect = DefaultSkillEffects.AthleticsSpeed;
            int skillValue = character.GetSkillValue(DefaultSkills.Athletics);
            SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));

            if (character.HasMount())
            {
                // Both mount lines use the riding value. The mount check matches the one that
                // added the horse armor line.
                skillValue = character.GetSkillValue(DefaultSkills.Riding);
                effect = DefaultSkillEffects.HorseSpeed;
                SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
                effect = DefaultSkillEffects.HorseManeuver;
                SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
            }

            // Ranged lines need a nonzero stack as well as the weapon flag, so a bow in the first
            // set with no ammo there shows no bow lines.
            if (stack != 0)
            {
                if (hasBow)
                {
                    skillValue = character.GetSkillValue(DefaultSkills.Bow);
                    effect = DefaultSkillEffects.BowAccuracy;
                    SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
                    effect = DefaultSkillEffects.BowDamage;
                    SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
                }
                if (hasCrossbow)
                {
                    skillValue = character.GetSkillValue(DefaultSkills.Crossbow);
                    effect = DefaultSkillEffects.CrossbowAccuracy;
                    SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
                    effect = DefaultSkillEffects.CrossbowReloadSpeed;
                    SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
                }
                if (hasThrowing)
                {
                    skillValue = character.GetSkillValue(DefaultSkills.Throwing);
                    effect = DefaultSkillEffects.ThrowingAccuracy;
                    SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
                    effect = DefaultSkillEffects.ThrowingDamage;
                    SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
                    effect = DefaultSkillEffects.ThrowingSpeed;
                    SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
                }
            }

            // These melee flags come from the first pass, where two-handed polearms count as
            // polearm, not as two-handed.
            if (hasTwoHanded)
            {
                skillValue = character.GetSkillValue(DefaultSkills.TwoHanded);
                effect = DefaultSkillEffects.TwoHandedDamage;
                SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
                effect = DefaultSkillEffects.TwoHandedSpeed;
                SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
            }
            if (hasOneHanded)
            {
                skillValue = character.GetSkillValue(DefaultSkills.OneHanded);
                effect = DefaultSkillEffects.OneHandedDamage;
                SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
                effect = DefaultSkillEffects.OneHandedSpeed;
                SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
            }
            if (hasPolearm)
            {
                skillValue = character.GetSkillValue(DefaultSkills.Polearm);
                effect = DefaultSkillEffects.PolearmDamage;
                SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
                effect = DefaultSkillEffects.PolearmSpeed;
                SkillValues.Add(new BindingListStringItem(CampaignUIHelper.GetSkillEffectText(effect, skillValue)));
            }
        }
        /// <summary>
        /// Every bound property below follows one pattern: the setter stores the value and raises
        /// OnPropertyChanged only when it differs, comparing lists by reference and strings by
        /// value. The name passed must match the property name for the binding to update.
        /// </summary>
        [DataSourceProperty]
        public MBBindingList<CustomItemVM> EquipmentSets
        {
            get
            {
                return _equipSets;
            }
            set
            {
                if (value != _equipSets)
                {
                    _equipSets = value;
                    OnPropertyChanged("EquipmentSets");
                }
            }
        }
        [DataSourceProperty]
        public MBBindingList<BindingListStringItem> EquipmentValues
        {
            get
            {
                return equipmentValues;
            }
            set
            {
                if (value != equipmentValues)
                {
                    equipmentValues = value;
                    OnPropertyChanged("EquipmentValues");
                }
            }
        }
        [DataSourceProperty]
        public MBBindingList<BindingListStringItem> SkillValues
        {
            get
            {
                return skillValues;
            }
            set
            {
                if (value != skillValues)
                {
                    skillValues = value;
                    OnPropertyChanged("SkillValues");
                }
            }
        }
        /// <summary>
        /// Each armor string is also copied into a line of EquipmentValues when it is built, and
        /// setting the property afterwards does not change that line.
        /// </summary>
        [DataSourceProperty]
        public string ArmArmor
        {
            get
            {
                return armArmor;
            }
            set
            {
                if (value != armArmor)
                {
                    armArmor = value;
                    OnPropertyChanged("ArmArmor");
                }
            }
        }
        [DataSourceProperty]
        public string BodyArmor
        {
            get
            {
                return bodyArmor;
            }
            set
            {
                if (value != bodyArmor)
                {
                    bodyArmor = value;
                    OnPropertyChanged("BodyArmor");
                }
            }
        }
        [DataSourceProperty]
        public string LegArmor
        {
            get
            {
                return legArmor;
            }
            set
            {
                if (value != legArmor)
                {
                    legArmor = value;
                    OnPropertyChanged("LegArmor");
                }
            }
        }
        [DataSourceProperty]
        public string HeadArmor
        {
            get
            {
                return headArmor;
            }
            set
            {
                if (value != headArmor)
                {
                    headArmor = value;
                    OnPropertyChanged("HeadArmor");
                }
            }
        }
        /// <summary>
        /// Stays null when the character has no mount.
        /// </summary>
        [DataSourceProperty]
        public string HorseArmor
        {
            get
            {
                return horseArmor;
            }
            set
            {
                if (value != horseArmor)
                {
                    horseArmor = value;
                    OnPropertyChanged("HorseArmor");
                }
            }
        }
        /// <summary>
        /// Holds armor plus weapon weight of the first set only.
        /// </summary>
        [DataSourceProperty]
        public string Weight
        {
            get
            {
                return weight;
            }
            set
            {
                if (value != weight)
                {
                    weight = value;
                    OnPropertyChanged("Weight");
                }
            }
        }
        /// <summary>
        /// Stays null when the first set carries no ammo or throwing items.
        /// </summary>
        [DataSourceProperty]
        public string Ammo
        {
            get
            {
                return ammo;
            }
            set
            {
                if (value != ammo)
                {
                    ammo = value;
                    OnPropertyChanged("Ammo");
                }
            }
        }
        /// <summary>
        /// Holds the battle-set count line. Like CivilianSets, it is bound on its own rather than
        /// through EquipmentValues.
        /// </summary>
        [DataSourceProperty]
        public string BattleSets
        {
            get
            {
                return battleSets;
            }
            set
            {
                if (value != battleSets)
                {
                    battleSets = value;
                    OnPropertyChanged("BattleSets");
                }
            }
        }
        [DataSourceProperty]
        public string CivilianSets
        {
            get
            {
                return civilianSets;
            }
            set
            {
                if (value != civilianSets)
                {
                    civilianSets = value;
                    OnPropertyChanged("CivilianSets");
                }
            }
        }
    }
}
