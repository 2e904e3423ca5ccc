// Stands in for Visual Studio: the properties of a project item (EnvDTE.Properties), here the one the package
// reads (a C# file's BuildAction), 1-based.
using System;
using System.Collections;
using EnvDTE;

namespace VisualStudioHost
{
    public class PropertiesModel : Properties
    {
        private readonly object parent;
        private readonly PropertyModel[] properties;

        public PropertiesModel(object parent, string name, object value)
        {
            this.parent = parent;
            properties = new[] { new PropertyModel(this, name, value) };
        }

        public int Count
        {
            get { return properties.Length; }
        }

        public object Parent
        {
            get { return parent; }
        }

        /// <summary>An index outside 1..Count or an unknown name: ArgumentException.</summary>
        public Property Item(object index)
        {
            string name = index as string;
            if (name != null)
            {
                PropertyModel found = Array.Find(properties, p => p.Name == name);
                if (found == null)
                    throw new ArgumentException("No property " + name);
                return found;
            }
            int i = Convert.ToInt32(index);
            if (i < 1 || i > properties.Length)
                throw new ArgumentException("No property at " + i);
            return properties[i - 1];
        }

        public IEnumerator GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        public object Application { get { throw new NotImplementedException(); } }
        public DTE DTE { get { throw new NotImplementedException(); } }
    }
}
