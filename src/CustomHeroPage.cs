/*
 * Extends the hero encyclopedia page so that it also shows the selected hero's gear. The
 * constructor reads the hero's battle and civilian equipment once and fills two bound lists: text
 * lines for armor, weight and stack totals, and one CustomItemVM for each occupied slot. For
 * weapon slots, a priority rule picks which weapon usage of the item is displayed. Throwing usages
 * win first, then one-handed usages when a shield is present, then two-handed usages. Every other
 * slot uses usage 0. Each bound property raises OnPropertyChanged only when its value actually
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaleWorlds.Core.ViewModelCollection;
using TaleWorlds.Library;
using TaleWorlds.CampaignSystem.ViewModelCollection.Encyclopedia;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.ObjectSystem;
using TaleWorlds.Localization;

namespace EquipmentInEncyclopedia
{
    /// <summary>
    /// Marks this class as the page view model for Hero objects, so it is used in place of the base
    /// hero page.
    /// </summary>
    [EncyclopediaViewModel(typeof(Hero))]
    public class CustomHeroPage : EncyclopediaHeroPageVM
    {
        // viewmodel中的集合元素需要绑定属性
        private MBBindingList<CustomItemVM> _equipSets;
        private string headArmor;
        private string armArmor;
        private string bodyArmor;
        private string legArmor;
        /// <summary>
        /// Stays null unless the hero has a mount, because the constructor only sets it inside the
        /// HasMount branch.
        /// </summary>
        private string horseArmor;
        private string weight;
        /// <summary>
        /// Stays null when the battle stack total is zero.
        /// </summary>
        private string ammo;
        /// <summary>
        /// Lines are added in the order head, body, arm, leg, weight, then horse armor if there is
        /// a mount, then stack amount if it is nonzero.
        /// </summary>
        private MBBindingList<BindingListStringItem> equipmentValues;

        // 开 始
        public CustomHeroPage(EncyclopediaPageArgs args) : base(args)
        {
            // The list must exist before the first Add below.
            this.EquipmentValues = new MBBindingList<BindingListStringItem>();
            // The cast assumes the page object is a Hero. Every later line dereferences hero without
            // a check.
            var hero = base.Obj as Hero; // base.Obj = 当前WIKI界面选中的英雄
            this.EquipmentSets = new MBBindingList<CustomItemVM>();

            // 防御文本
            var t = GameTexts.FindText("str_head_armor");
            // The label text is followed directly by the integer sum; no separator is added here.
            this.HeadArmor = t.ToString() + hero.BattleEquipment.GetHeadArmorSum().ToString();
            this.EquipmentValues.Add(new BindingListStringItem(HeadArmor));
            t = GameTexts.FindText("str_body_armor");
            this.BodyArmor = t.ToString() + hero.BattleEquipment.GetHumanBodyArmorSum().ToString();
            this.EquipmentValues.Add(new BindingListStringItem(BodyArmor));
            // Built from a localization id with inline fallback text, which carries its own
            // trailing space.
            t = new TextObject("{=cf61cce254c7dca65be9bebac7fb9bf5}Arm Armor: ");
            this.ArmArmor = t.ToString() + hero.BattleEquipment.GetArmArmorSum().ToString();
            this.EquipmentValues.Add(new BindingListStringItem(ArmArmor));
            t = GameTexts.FindText("str_leg_armor");
            this.LegArmor = t.ToString() + hero.BattleEquipment.GetLegArmorSum().ToString();
            this.EquipmentValues.Add(new BindingListStringItem(LegArmor));
            t = GameTexts.FindText("str_weight_text");
            // The total is armor weight plus weapon weight, added as numbers before being turned
            // into text.
            this.Weight = t.ToString() + (hero.BattleEquipment.GetTotalWeightOfArmor(true) + hero.BattleEquipment.GetTotalWeightOfWeapons()).ToString();
            this.EquipmentValues.Add(new BindingListStringItem(Weight));
            // Because this check comes after the weight line, the horse armor line always follows
            // it when present.
            if (hero.CharacterObject.HasMount())
            {
                t = new TextObject("{=305cf7f98458b22e9af72b60a131714f}Horse Armor: ");
                this.HorseArmor = t.ToString() + hero.BattleEquipment.GetHorseArmorSum().ToString();
                this.EquipmentValues.Add(new BindingListStringItem(HorseArmor));
            }

            // 获取副武器信息
            bool hasShield = false;
            // Collects ammo counts from ammo usages here and throwing stacks in the next loop, for
            // the single Stack Amount line after the battle gear.
            int ammoSum = 0;
            // Covers Weapon0 through Weapon3 inclusive, which are the four weapon slots.
            for (int i = (int)EquipmentIndex.Weapon0; i <= (int)EquipmentIndex.Weapon3; ++i)
            {
                if (!hero.BattleEquipment[i].IsEmpty)                                      // 武器格不为空
                {
                    // An item can have several weapon usages. j indexes them, and that same index
                    // is what gets passed to SetItem later.
                    for (short j = 0; j < hero.BattleEquipment[i].Item.Weapons.Count(); ++j)  // 武器的部件
                    {
                        // hasShield is set if any usage in any of the four weapon slots is a
                        // shield. It applies to the whole set, not to a single item, and it steers
                        // the one-handed choice below.
                        if (hero.BattleEquipment[i].Item.Weapons[j].IsShield) hasShield = true; // 护盾
                        if (hero.BattleEquipment[i].Item.Weapons[j].IsAmmo) ammoSum += hero.BattleEquipment[i].Item.Weapons[j].MaxDataValue; // 弹药数量
                    }
                }
            }

            // 存在护盾时优先显示单手武器，否则显示双手武器，投掷武器始终优先

            // 设置默认值，存在护盾时显示带护盾的武器
            for (int i = (int)EquipmentIndex.Weapon0; i <= (int)EquipmentIndex.Weapon3; ++i)
            {
                if (!hero.BattleEquipment[i].IsEmpty) { // 武器格不为空
                    short mainWeaponRMB = -1; // 双手武器索引
                    short mainWeaponLMB = -1; // 单手武器索引
                    short otherWeapon = -1;           // 投掷武器索引
                    // Later matching usages overwrite earlier ones, so within each group the last
                    // matching index wins.
                    for (short j = 0; j < hero.BattleEquipment[i].Item.Weapons.Count(); ++j) {
                        // 双手武器
                        if (hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.TwoHandedAxe 
                                || hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.TwoHandedMace 
                                || hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.TwoHandedPolearm
                                || hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.TwoHandedSword)
                            mainWeaponRMB = j;                      // 记下索引
                        // 单手武器
                        if (hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.Dagger
                                || hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.Mace
                                || hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.OneHandedAxe
                                || hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.OneHandedPolearm
                                || hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.OneHandedSword
                                || hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.Pick)
                            mainWeaponLMB = j;                      // 记下索引
                        // 投掷武器堆叠数
                        if (hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.Javelin 
                                || hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.ThrowingAxe
                                || hero.BattleEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.ThrowingKnife)
                        {
                            // Throwing stacks count toward the same total as ammo.
                            ammoSum += hero.BattleEquipment[i].Item.Weapons[j].MaxDataValue; // 弹药数量
                            otherWeapon = j; // 使投掷武器优先显示
                        }
                    }

                    CustomItemVM item = new CustomItemVM();
                    // Worked example: usages [TwoHandedPolearm, OneHandedPolearm] give index 1
                    // when the set has a shield and index 0 without one. Adding a Javelin at j=2
                    // gives index 2 either way. A one-handed usage with no two-handed usage keeps
                    // the default of 0.
                    int index = 0; // 显示默认的，存在哪个就显示哪个
                    if (mainWeaponRMB != -1) {
                        index = mainWeaponRMB;
                        if (mainWeaponLMB != -1 && hasShield)
                            index = mainWeaponLMB;
                    }
                    if(otherWeapon != -1)      // 使投掷武器优先显示
                        index = otherWeapon;
                    // The chosen usage index decides which weapon variant the entry displays.
                    item.SetItem(hero.BattleEquipment[i], index);
                    EquipmentSets.Add(item);
                }
            }
            // 显示坐骑与马甲 - equipment slot 4-11
            for (int i = (int)EquipmentIndex.ExtraWeaponSlot; i < (int)EquipmentIndex.NumEquipmentSetSlots; ++i) // 注意从4开始，ExtraWeaponSlot=4
            {
                // Non-weapon slots have no usage choice, so they always display usage 0.
                if (!hero.BattleEquipment[i].IsEmpty)
                {
                    CustomItemVM item = new CustomItemVM();
                    item.SetItem(hero.BattleEquipment[i], 0);
                    EquipmentSets.Add(item);
                }
            }
            // The stack line is added last, and only when at least one ammo or throwing stack was
            // counted.
            if (ammoSum != 0)
            {
                t = new TextObject("{=05fdfc6e238429753ef282f2ce97c1f8}Stack Amount: ");
                this.Ammo = t.ToString() + ammoSum.ToString();
                this.EquipmentValues.Add(new BindingListStringItem(Ammo));
            }


            // 显示平民战备
            hasShield = false;
            // The shield flag is reset so that the civilian choice depends only on shields in the
            // civilian weapon slots.
            for (int i = (int)EquipmentIndex.Weapon0; i <= (int)EquipmentIndex.Weapon3; ++i)
            {
                if (!hero.CivilianEquipment[i].IsEmpty) // 武器格不为空
                {
                    for (short j = 0; j < hero.CivilianEquipment[i].Item.Weapons.Count(); ++j)  // 武器的部件
                    {
                        if (hero.CivilianEquipment[i].Item.Weapons[j].IsShield) hasShield = true;
                    }
                }
            }
            // 设置默认值
            for (int i = (int)EquipmentIndex.Weapon0; i <= (int)EquipmentIndex.Weapon3; ++i)
            {
                // Uses the same usage-selection rule as the battle weapon loop, and the same
                // worked example applies.
                if (!hero.CivilianEquipment[i].IsEmpty) { // 武器格不为空
                    short mainWeaponRMB = -1; // 双手武器索引
                    short mainWeaponLMB = -1; // 单手武器索引
                    short otherWeapon = -1;           // 投掷武器索引
                    for (short j = 0; j < hero.CivilianEquipment[i].Item.Weapons.Count(); ++j) {
                        // 双手武器
                        if (hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.TwoHandedAxe
                                || hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.TwoHandedMace
                                || hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.TwoHandedPolearm
                                || hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.TwoHandedSword)
                            mainWeaponRMB = j;
                        // 单手武器
                        if (hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.Dagger
                                || hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.Mace
                                || hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.OneHandedAxe
                                || hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.OneHandedPolearm
                                || hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.OneHandedSword
                                || hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.Pick)
                            mainWeaponLMB = j;
                        if (hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.Javelin
                                || hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.ThrowingAxe
                                || hero.CivilianEquipment[i].Item.Weapons[j].WeaponClass == WeaponClass.ThrowingKnife)
                        {
                            ammoSum += hero.CivilianEquipment[i].Item.Weapons[j].MaxDataValue;
                            otherWeapon = j; // 使投掷武器优先显示
                        }
                    }

                    CustomItemVM item = new CustomItemVM();
                    int index = 0; // 显示默认的，即存在哪个就显示哪个
                    if (mainWeaponRMB != -1) {
                        index = mainWeaponRMB;
                        if (mainWeaponLMB != -1 && hasShield)
                            index = mainWeaponLMB;
                    }
                    if (otherWeapon != -1)
                        index = otherWeapon; // 使投掷武器优先显示
                    // Civilian entries are appended after all battle entries in the same list.
                    item.SetItem(hero.CivilianEquipment[i], index);
                    EquipmentSets.Add(item);
                }
            }
            // 显示平民坐骑与马甲
            for (int i = (int)EquipmentIndex.ExtraWeaponSlot; i < (int)EquipmentIndex.NumEquipmentSetSlots; ++i)
            {
                if (!hero.CivilianEquipment[i].IsEmpty)
                {
                    CustomItemVM item = new CustomItemVM();
                    item.SetItem(hero.CivilianEquipment[i], 0);
                    EquipmentSets.Add(item);
                }
            }
        }
        /// <summary>
        /// Hands the link string to the campaign's encyclopedia manager, which navigates to the
        /// linked page.
        /// </summary>
        private void ExecuteLink(string link)
        {
            Campaign.Current.EncyclopediaManager.GoToLink(link);
        }


        #region 绑定信息
        [DataSourceProperty]
        public MBBindingList<CustomItemVM> EquipmentSets
        {
            get
            {
                return this._equipSets;
            }
            set
            {
                // Compares by list reference, so replacing the list with a different instance
                // always notifies the UI.
                if (value != this._equipSets)
                {
                    this._equipSets = value;
                    base.OnPropertyChanged("EquipmentSets");
                }
            }
        }
        [DataSourceProperty]
        public string ArmArmor
        {
            get
            {
                return this.armArmor;
            }
            set
            {
                // String comparison is by value, so assigning identical text raises no
                // notification.
                if (value != this.armArmor)
                {
                    this.armArmor = value;
                    base.OnPropertyChanged("ArmArmor");
                }
            }
        }
        [DataSourceProperty]
        public string BodyArmor
        {
            get
            {
                return this.bodyArmor;
            }
            set
            {
                if (value != this.bodyArmor)
                {
                    this.bodyArmor = value;
                    base.OnPropertyChanged("BodyArmor");
                }
            }
        }
        [DataSourceProperty]
        public string LegArmor
        {
            get
            {
                return this.legArmor;
            }
            set
            {
                if (value != this.legArmor)
                {
                    this.legArmor = value;
                    base.OnPropertyChanged("LegArmor");
                }
            }
        }
        [DataSourceProperty]
        public string HeadArmor
        {
            get
            {
                return this.headArmor;
            }
            set
            {
                if (value != this.headArmor)
                {
                    this.headArmor = value;
                    base.OnPropertyChanged("HeadArmor");
                }
            }
        }
        [DataSourceProperty]
        public string HorseArmor
        {
            get
            {
                return this.horseArmor;
            }
            set
            {
                if (value != this.horseArmor)
                {
                    this.horseArmor = value;
                    base.OnPropertyChanged("HorseArmor");
                }
            }
        }
        [DataSourceProperty]
        public string Weight
        {
            get
            {
                return this.weight;
            }
            set
            {
                if (value != this.weight)
                {
                    this.weight = value;
                    base.OnPropertyChanged("Weight");
                }
            }
        }
        [DataSourceProperty]
        public string Ammo
        {
            get
            {
                return this.ammo;
            }
            set
            {
                if (value != this.ammo)
                {
                    this.ammo = value;
                    base.OnPropertyChanged("Ammo");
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
                // Compares by reference. Adding items to the existing list does not pass through
                // this setter.
                if (value != equipmentValues)
                {
                    equipmentValues = value;
                    base.OnPropertyChanged("EquipmentValues");
                }
            }
        }
        #endregion
    }
}
