// Stand-in for the game's TaleWorlds.Library and TaleWorlds.Localization assemblies: only what the module calls.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;

namespace TaleWorlds.Library
{
    public class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // The UI calls a bound command by its name; false when the view model has no such method.
        public bool ExecuteCommand(string commandName, object[] parameters)
        {
            MethodInfo method = GetType().GetMethod(commandName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                return false;
            method.Invoke(this, parameters);
            return true;
        }
    }

    public class MBBindingList<T> : Collection<T>
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DataSourcePropertyAttribute : Attribute
    {
    }
}

namespace TaleWorlds.Localization
{
    public class TextObject
    {
        private readonly string _value;

        public TextObject(string value)
        {
            _value = value;
        }

        // The text without its leading {=id}.
        public override string ToString()
        {
            return _value.StartsWith("{=") ? _value.Substring(_value.IndexOf('}') + 1) : _value;
        }
    }
}
