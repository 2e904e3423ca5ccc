// Stands in for Visual Studio: its reading of a package's command table (the .vsct the package ships, here the
// source file ObmeRix.vsct copied beside the program instead of the compiled Menus.ctmenu).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DevEnv
{
    /// <summary>The menus, groups, buttons and key bindings of a command table, with the ids and names it gives them.</summary>
    public class CommandTable
    {
        private static readonly XNamespace ns = "http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable";
        private readonly Dictionary<string, Guid> guids = new Dictionary<string, Guid>();
        private readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private readonly XElement commands;
        private readonly XElement keyBindings;

        public CommandTable(string path)
        {
            XElement table = XDocument.Load(path).Root;
            foreach (XElement guid in table.Element(ns + "Symbols").Elements(ns + "GuidSymbol"))
            {
                guids[(string)guid.Attribute("name")] = new Guid((string)guid.Attribute("value"));
                foreach (XElement id in guid.Elements(ns + "IDSymbol"))
                    ids[(string)id.Attribute("name")] = Number((string)id.Attribute("value"));
            }
            commands = table.Element(ns + "Commands");
            keyBindings = table.Element(ns + "KeyBindings");
        }

        /// <summary>A button of the table; it also answers as the automation Command of that name.</summary>
        public class Button
        {
            public Guid Set;
            public int ID;
            public string Text;
            /// <summary>The name DTE.ExecuteCommand knows it by: the menu's name, a dot, the text without spaces.</summary>
            public string Name;
            public bool CommandWellOnly;
            public object[] Bindings;

            public string Guid
            {
                get { return Set.ToString("B"); }
            }
        }

        /// <summary>The top menus (text and DTE name), each with its groups of buttons in the table's order.</summary>
        public IEnumerable<Tuple<string, List<List<Button>>>> Menus()
        {
            foreach (XElement menu in commands.Element(ns + "Menus").Elements(ns + "Menu"))
            {
                string menuId = (string)menu.Attribute("id");
                XElement strings = menu.Element(ns + "Strings");
                string menuName = (string)strings.Element(ns + "CommandName") ?? Regex.Replace((string)strings.Element(ns + "ButtonText"), "[^A-Za-z0-9]", "");
                var groups = new List<List<Button>>();
                foreach (XElement group in Children(commands.Element(ns + "Groups").Elements(ns + "Group"), menuId))
                    groups.Add(Group((string)group.Attribute("id"), menuName));
                yield return Tuple.Create((string)strings.Element(ns + "ButtonText"), groups);
            }
        }

        /// <summary>The buttons whose parent is the group, in the table's order, named after the menu given (none: no name).</summary>
        public List<Button> Group(string groupId, string menuName)
        {
            return Children(commands.Element(ns + "Buttons").Elements(ns + "Button"), groupId).Select(b => MakeButton(b, menuName)).ToList();
        }

        /// <summary>Every button of the menus, for finding a command by its DTE name.</summary>
        public IEnumerable<Button> Buttons()
        {
            return Menus().SelectMany(menu => menu.Item2).SelectMany(group => group);
        }

        /// <summary>The key bindings of a command as DTE's Command.Bindings gives them ("Global::Ctrl+Alt+F12").</summary>
        private object[] Bindings(Guid set, int id)
        {
            var bindings = new List<object>();
            if (keyBindings == null)
                return bindings.ToArray();
            foreach (XElement binding in keyBindings.Elements(ns + "KeyBinding"))
                if (guids[(string)binding.Attribute("guid")] == set && ids[(string)binding.Attribute("id")] == id)
                {
                    string modifiers = ((string)binding.Attribute("mod1") ?? string.Empty).Replace("Control", "Ctrl");
                    string key = ((string)binding.Attribute("key1")).Replace("VK_", "");
                    bindings.Add("Global::" + string.Join("+", modifiers.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Concat(new[] { key })));
                }
            return bindings.ToArray();
        }

        private IEnumerable<XElement> Children(IEnumerable<XElement> items, string parentId)
        {
            return items.Where(item => (string)item.Element(ns + "Parent").Attribute("id") == parentId)
                .OrderBy(item => Number((string)item.Attribute("priority")));
        }

        private Button MakeButton(XElement button, string menuName)
        {
            string text = (string)button.Element(ns + "Strings").Element(ns + "ButtonText");
            return new Button
            {
                Set = guids[(string)button.Attribute("guid")],
                ID = ids[(string)button.Attribute("id")],
                Text = text,
                Name = menuName == null ? null : menuName + "." + Regex.Replace(text, "[^A-Za-z0-9]", ""),
                CommandWellOnly = button.Elements(ns + "CommandFlag").Any(flag => flag.Value == "CommandWellOnly"),
                Bindings = Bindings(guids[(string)button.Attribute("guid")], ids[(string)button.Attribute("id")])
            };
        }

        private static int Number(string value)
        {
            return value.StartsWith("0x") ? int.Parse(value.Substring(2), NumberStyles.HexNumber) : int.Parse(value);
        }
    }
}
