/*
 * Builds the entry for one equipped item on an encyclopedia page. SetItem sets Name to the item's
 * text and replaces ItemValues with a new list of labelled figures taken from one weapon usage.
 * Both properties raise a change notice only when the value differs. ItemValues is a new list on
 * every SetItem call, so the bound view redraws the figures each time.
 */
using TaleWorlds.Core;
using TaleWorlds.Core.ViewModelCollection;
using TaleWorlds.Library;
using TaleWorlds.Localization;

namespace EquipmentInEncyclopedia
{
    /// <summary>
    /// One equipment entry of an encyclopedia page: the item's name and the figures of the weapon
    /// usage the page picked.
    /// </summary>
    public class CustomItemVM : ViewModel
    {
        private string name;
        private MBBindingList<BindingListStringItem> itemValues;

        // Items with no weapon usages (armor, horse, harness) list no figures.
        public void SetItem(EquipmentElement element, int weaponUsageIndex)
        {
            Name = element.Item.Name.ToString();
            // The list is replaced before the early return. An armor piece or a horse therefore
            // shows an empty list, not the figures of whatever item this entry showed before.
            ItemValues = new MBBindingList<BindingListStringItem>();
            if (element.Item.Weapons.Count == 0)
                return;
            // weaponUsageIndex must be below Weapons.Count. It is used without a bounds check, so
            // a larger index throws ArgumentOutOfRangeException.
            WeaponComponentData weapon = element.Item.Weapons[weaponUsageIndex];
            // Each figure is a fixed label followed by the raw number or enum name. For example, a
            // TwoHandedSword usage with swing 40 and thrust 0 gives "Weapon Class:
            // TwoHandedSword", "Swing Damage: 40" and "Thrust Damage: 0".
            ItemValues.Add(new BindingListStringItem(new TextObject("Weapon Class: ").ToString() + weapon.WeaponClass.ToString()));
            ItemValues.Add(new BindingListStringItem(new TextObject("Swing Damage: ").ToString() + weapon.SwingDamage.ToString()));
            ItemValues.Add(new BindingListStringItem(new TextObject("Thrust Damage: ").ToString() + weapon.ThrustDamage.ToString()));
            ItemValues.Add(new BindingListStringItem(new TextObject("Missile Speed: ").ToString() + weapon.MissileSpeed.ToString()));
        }

        [DataSourceProperty]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // Strings compare by content, so setting the same name again raises no notice.
                if (value != name)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        [DataSourceProperty]
        public MBBindingList<BindingListStringItem> ItemValues
        {
            get
            {
                return itemValues;
            }
            set
            {
                // Lists compare by reference, so a new list holding equal entries still counts as
                // a change and raises a notice.
                if (value != itemValues)
                {
                    itemValues = value;
                    OnPropertyChanged("ItemValues");
                }
            }
        }
    }
}
