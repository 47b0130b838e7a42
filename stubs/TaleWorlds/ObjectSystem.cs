// Stand-in for the game's TaleWorlds.ObjectSystem assembly: loads the game data XML and finds objects by id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Localization;

namespace TaleWorlds.ObjectSystem
{
    public class MBObjectManager
    {
        private readonly Dictionary<string, object> _objects = new Dictionary<string, object>();

        public static MBObjectManager Instance { get; private set; }

        public static MBObjectManager Init()
        {
            Instance = new MBObjectManager();
            return Instance;
        }

        public T GetObject<T>(string id) where T : class
        {
            object found;
            return _objects.TryGetValue(typeof(T).Name + "." + id, out found) ? (T)found : null;
        }

        // Reads <strings>, <Items> and <NPCCharacters>; an NPCCharacter with is_hero="true" also makes a Hero.
        public void LoadXml(string path)
        {
            XElement root = XDocument.Load(path).Root;
            foreach (XElement text in root.Descendants("string"))
                GameTexts.Texts[(string)text.Attribute("id")] = (string)text.Attribute("text");
            foreach (XElement node in root.Descendants("Item"))
            {
                ItemObject item = new ItemObject
                {
                    Name = new TextObject((string)node.Attribute("name")),
                    Weight = Number(node, "weight"),
                    HeadArmor = (int)Number(node, "head_armor"),
                    BodyArmor = (int)Number(node, "body_armor"),
                    ArmArmor = (int)Number(node, "arm_armor"),
                    LegArmor = (int)Number(node, "leg_armor")
                };
                foreach (XElement weapon in node.Elements("Weapon"))
                    item.Weapons.Add(new WeaponComponentData
                    {
                        WeaponClass = (WeaponClass)Enum.Parse(typeof(WeaponClass), (string)weapon.Attribute("weapon_class")),
                        SwingDamage = (int)Number(weapon, "swing_damage"),
                        ThrustDamage = (int)Number(weapon, "thrust_damage"),
                        MissileSpeed = (int)Number(weapon, "missile_speed"),
                        MaxDataValue = (int)Number(weapon, "stack_amount")
                    });
                _objects["ItemObject." + (string)node.Attribute("id")] = item;
            }
            foreach (XElement node in root.Descendants("NPCCharacter"))
            {
                CharacterObject character = new CharacterObject();
                foreach (XElement skill in node.Descendants("skill"))
                    character.Skills[(string)skill.Attribute("id")] = (int)Number(skill, "value");
                foreach (XElement roster in node.Descendants("EquipmentRoster"))
                {
                    Equipment equipment = new Equipment((string)roster.Attribute("civilian") == "true");
                    foreach (XElement slot in roster.Elements("equipment"))
                        equipment[Slot((string)slot.Attribute("slot"))] = new EquipmentElement(GetObject<ItemObject>(((string)slot.Attribute("id")).Substring("Item.".Length)));
                    character.AllEquipments.Add(equipment);
                }
                string id = (string)node.Attribute("id");
                _objects["CharacterObject." + id] = character;
                if ((string)node.Attribute("is_hero") == "true")
                    _objects["Hero." + id] = new Hero(character);
            }
        }

        private static float Number(XElement node, string attribute)
        {
            XAttribute value = node.Attribute(attribute);
            return value == null ? 0 : float.Parse(value.Value, CultureInfo.InvariantCulture);
        }

        // "Item0" to "Item3" are the weapon slots; the others are named as in EquipmentIndex.
        private static int Slot(string name)
        {
            return name.StartsWith("Item") ? int.Parse(name.Substring(4)) : (int)Enum.Parse(typeof(EquipmentIndex), name);
        }
    }
}
