// Stands in for Visual Studio: the properties of a project item (EnvDTE.Properties), 1-based or by name.
using System;
using System.Collections;
using EnvDTE;

namespace DevEnv
{
    public class PropertiesModel : Properties
    {
        private readonly object parent;
        private readonly PropertyModel[] properties;

        /// <param name="namesAndValues">name, value, name, value, ... in the collection's order.</param>
        public PropertiesModel(object parent, params object[] namesAndValues)
        {
            this.parent = parent;
            properties = new PropertyModel[namesAndValues.Length / 2];
            for (int i = 0; i < properties.Length; i++)
                properties[i] = new PropertyModel(this, (string)namesAndValues[2 * i], namesAndValues[2 * i + 1]);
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
