// Stand-in for the game: loads the module from its manifest and the game data, opens an encyclopedia
// page by link and prints it as the module's prefab shows it; a clicked link is followed the same way.
using System;
using System.Collections;
using System.IO;
using System.Xml.Linq;
using SandBox.GauntletUI;
using TaleWorlds.CampaignSystem;
using TaleWorlds.CampaignSystem.ViewModelCollection.Encyclopedia;
using TaleWorlds.MountAndBlade;
using TaleWorlds.ObjectSystem;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 3 || args.Length > 4)
        {
            Console.Error.WriteLine("usage: dotnet run --project stubs/Game -- <module folder> <game data xml> <link> [<clicked link>]");
            return 2;
        }
        Module.LoadSubModules(args[0]);
        MBObjectManager.Init().LoadXml(args[1]);
        new Campaign();
        EncyclopediaData screen = new EncyclopediaData();
        Campaign.Current.EncyclopediaManager.GoToLink(args[2]);
        if (!Show(screen, null, args[2], args[0]))
            return 1;
        if (args.Length == 4)
        {
            EncyclopediaPageVM page = screen.ActivePage;
            if (!page.ExecuteCommand("ExecuteLink", new object[] { args[3] }))
            {
                Console.Error.WriteLine("the page " + page.GetType().Name + " has no command ExecuteLink");
                return 1;
            }
            Console.WriteLine();
            if (!Show(screen, page, args[3], args[0]))
                return 1;
        }
        return 0;
    }

    // Prints the page the link opened, through the prefab named after the page.
    static bool Show(EncyclopediaData screen, EncyclopediaPageVM before, string link, string moduleFolder)
    {
        if (screen.ActivePage == before)
        {
            Console.Error.WriteLine("the link " + link + " names no page");
            return false;
        }
        string prefab = screen.ActivePage is EncyclopediaHeroPageVM ? "EncyclopediaHeroPage" : "EncyclopediaUnitPage";
        Console.WriteLine(link + ": " + screen.ActivePage.GetType().Name);
        Print(XDocument.Load(Path.Combine(moduleFolder, "GUI", "Prefabs", prefab + ".xml")).Root, screen.ActivePage, 1);
        return true;
    }

    // DataSource="{X}" moves to property X, an @X value prints property X, an ItemTemplate repeats for each entry of the list.
    static void Print(XElement element, object dataSource, int depth)
    {
        XAttribute source = element.Attribute("DataSource");
        if (source != null)
            dataSource = Property(dataSource, source.Value.Trim('{', '}'));
        foreach (XAttribute attribute in element.Attributes())
            if (attribute.Value.StartsWith("@"))
                Console.WriteLine(new string(' ', 2 * depth) + Property(dataSource, attribute.Value.Substring(1)));
        foreach (XElement child in element.Elements())
        {
            if (child.Name != "ItemTemplate")
                Print(child, dataSource, depth);
            else
                foreach (object entry in (IEnumerable)dataSource)
                    foreach (XElement template in child.Elements())
                        Print(template, entry, depth + 1);
        }
    }

    static object Property(object dataSource, string name)
    {
        return dataSource.GetType().GetProperty(name).GetValue(dataSource);
    }
}
