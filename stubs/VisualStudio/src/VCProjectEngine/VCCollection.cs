// Stands in for Visual Studio: the VC project engine's collections (IVCCollection, declared by the project
// itself in TXVcCore.Git.cs): configurations, file configurations, tools and rules, found by their
// 1-based index or by name ("Debug|Win32", "VCCLCompilerTool", "ConfigurationDirectories").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DevEnv
{
    [PresentedAs("IVCCollection")]
    public class VCCollection
    {
        private readonly List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();

        public void Add(string name, object item)
        {
            items.Add(new KeyValuePair<string, object>(name, item));
        }

        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>An index outside 1..Count or an unknown name: ArgumentException, as the engine answers.</summary>
        public object Item(object Index)
        {
            string name = Index as string;
            if (name != null)
            {
                foreach (KeyValuePair<string, object> item in items)
                {
                    if (string.Equals(item.Key, name, StringComparison.OrdinalIgnoreCase))
                        return item.Value;
                }
                throw new ArgumentException("No item named " + name);
            }
            int index = Convert.ToInt32(Index);
            if (index < 1 || index > items.Count)
                throw new ArgumentException("No item at " + index);
            return items[index - 1].Value;
        }

        public IEnumerator GetEnumerator()
        {
            return items.Select(i => i.Value).GetEnumerator();
        }
    }
}
