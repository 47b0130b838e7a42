using System;
using System.IO;
using System.Linq;
using EquipmentInEncyclopedia;
using SandBox.GauntletUI;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.ViewModelCollection.Encyclopedia;
using TaleWorlds.Core.ViewModelCollection;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade;
using TaleWorlds.ObjectSystem;
using Xunit;

// Opens encyclopedia pages as the game does, with the module loaded from src/ and the sample data.
public class PageTests
{
    /// <summary>
    /// This is four levels up from the test output folder, where src and stubs are expected.
    /// </summary>
    static readonly string Root = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..");
    static readonly EncyclopediaData Screen;

    // The module's manifest and OnSubModuleLoad apply the patch, once for all tests.
    static PageTests()
    {
        Module.LoadSubModules(Path.Combine(Root, "src"));
        MBObjectManager.Init().LoadXml(Path.Combine(Root, "stubs", "Game", "data.xml"));
        // The EncyclopediaData constructor registers itself on Campaign.Current's encyclopedia
        // manager, so the campaign must exist first.
        new Campaign();
        Screen = new EncyclopediaData();
    }

    static EncyclopediaPageVM Open(string link)
    {
        // The screen is shared by all tests, so the page read next is whatever this link left on
        // it.
        Campaign.Current.EncyclopediaManager.GoToLink(link);
        return Screen.ActivePage;
    }

    /// <summary>
    /// This flattens a binding list to its strings so that Assert.Equal can compare it with an
    /// array literal.
    /// </summary>
    static string[] Texts(MBBindingList<BindingListStringItem> list)
    {
        return list.Select(value => value.Item).ToArray();
    }

    [Fact]
    public void HeroPageListsBattleFiguresThenBattleAndCivilianItems()
    {
        // IsType passes only when the patched page factory returns the module's hero page instead
        // of the stock one.
        CustomHeroPage page = Assert.IsType<CustomHeroPage>(Open("Hero-lord_aldric"));
        // The expected order is the five armour figures and weight, then the horse armour and
        // stack amount lines.
        Assert.Equal(new[] { "Head Armor: 28", "Body Armor: 41", "Arm Armor: 10", "Leg Armor: 15", "Weight: 27.5", "Horse Armor: 24", "Stack Amount: 27" }, Texts(page.EquipmentValues));
        // The civilian throwing knives change no figure.
        Assert.Equal("Stack Amount: 27", page.Ammo);
        Assert.Equal(new[] { "Round Shield", "Long Spear", "Javelins", "Arrows", "Nasal Helmet", "Mail Hauberk", "Leather Boots", "Leather Gloves", "Wool Cape", "Courser", "Mail Barding",
            "Arming Sword", "Throwing Knives", "Long Spear", "Linen Tunic", "Leather Boots" }, page.EquipmentSets.Select(item => item.Name));
    }

    [Fact]
    public void HeroPageShowsTheUsageItsRulesPick()
    {
        MBBindingList<CustomItemVM> items = ((CustomHeroPage)Open("Hero-lord_aldric")).EquipmentSets;
        // The shield in the battle set picks the polearm's one-handed usage, and the civilian set without one its two-handed usage;
        // the javelins open on their thrown usage.
        Assert.Equal(new[] { "Weapon Class: OneHandedPolearm", "Weapon Class: TwoHandedPolearm" }, items.Where(item => item.Name == "Long Spear").Select(item => item.ItemValues[0].Item));
        Assert.Equal(new[] { "Weapon Class: Javelin", "Swing Damage: 0", "Thrust Damage: 45", "Missile Speed: 26" }, Texts(items.Single(item => item.Name == "Javelins").ItemValues));
        Assert.Empty(items.Single(item => item.Name == "Nasal Helmet").ItemValues);
    }

    [Fact]
    public void UnitPageListsFirstSetFiguresEverySetAndSkillEffects()
    {
        CustomUnitPage page = Assert.IsType<CustomUnitPage>(Open("Unit-horse_archer"));
        Assert.Equal(new[] { "Head Armor: 28", "Body Armor: 38", "Arm Armor: 6", "Leg Armor: 15", "Weight: 22", "Horse Armor: 0", "Stack Amount: 24" }, Texts(page.EquipmentValues));
        Assert.Equal("战斗装备（套）：2", page.BattleSets);
        Assert.Equal("民用装备（套）：1", page.CivilianSets);
        Assert.Equal(new[] { "Running speed: +6%", "Horse speed: +24%", "Horse maneuver: +6%", "Bow accuracy: +15%", "Bow damage: +30%" }, Texts(page.SkillValues));
        Assert.Equal(new[] { "Hunting Bow", "Arrows", "Round Shield", "Nasal Helmet", "Mail Hauberk", "Leather Boots", "Courser", "Long Spear", "Nasal Helmet", "Mail Hauberk", "Courser",
            "Linen Tunic", "Leather Boots" }, page.EquipmentSets.Select(item => item.Name));
        // The shield of the first set does not reach the second, so its polearm shows the two-handed usage.
        Assert.Equal("Weapon Class: TwoHandedPolearm", page.EquipmentSets.Single(item => item.Name == "Long Spear").ItemValues[0].Item);
    }

    [Fact]
    public void UnitPageWithoutMountOrAmmoLeavesThoseLinesOut()
    {
        CustomUnitPage page = Assert.IsType<CustomUnitPage>(Open("Unit-axeman"));
        // Only five lines are expected here, because the axeman has neither a mount nor
        // ammunition.
        Assert.Equal(new[] { "Head Armor: 0", "Body Armor: 5", "Arm Armor: 0", "Leg Armor: 0", "Weight: 9.5" }, Texts(page.EquipmentValues));
        // A crossbow with no bolts lists no crossbow effects.
        Assert.Equal(new[] { "Running speed: +7%", "Two handed damage: +15%", "Two handed speed: +7%", "One handed damage: +9%", "One handed speed: +4.2%" }, Texts(page.SkillValues));
    }

    [Fact]
    public void HeroLinkOpensThePatchedUnitPage()
    {
        EncyclopediaPageVM hero = Open("Hero-lord_aldric");
        // ExecuteCommand finds ExecuteLink by reflection, so true means the hero page has that
        // method and ran it with the link.
        Assert.True(hero.ExecuteCommand("ExecuteLink", new object[] { "Unit-horse_archer" }));
        CustomUnitPage unit = Assert.IsType<CustomUnitPage>(Screen.ActivePage);
        // Same checks that the opened unit page holds the very object the object manager has for
        // horse_archer.
        Assert.Same(MBObjectManager.Instance.GetObject<CharacterObject>("horse_archer"), unit.Obj);
    }
}
