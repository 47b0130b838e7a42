// Stand-in for the game's TaleWorlds.MountAndBlade assembly: the sub-module base and the game's module loading.
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace TaleWorlds.MountAndBlade
{
    public abstract class MBSubModuleBase
    {
        protected internal virtual void OnSubModuleLoad()
        {
        }
    }

    public static class Module
    {
        // Reads <moduleFolder>/SubModule.xml, loads each DLLName from the folder the game runs from,
        // creates its SubModuleClassType and calls OnSubModuleLoad.
        public static void LoadSubModules(string moduleFolder)
        {
            foreach (XElement node in XDocument.Load(Path.Combine(moduleFolder, "SubModule.xml")).Descendants("SubModule"))
            {
                Assembly assembly = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, (string)node.Element("DLLName").Attribute("value")));
                Type type = assembly.GetType((string)node.Element("SubModuleClassType").Attribute("value"), true);
                ((MBSubModuleBase)Activator.CreateInstance(type)).OnSubModuleLoad();
            }
        }
    }
}
