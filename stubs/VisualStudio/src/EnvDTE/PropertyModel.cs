// Stands in for Visual Studio: one property of a project item (EnvDTE.Property), its name and value.
using System;
using EnvDTE;

namespace DevEnv
{
    public class PropertyModel : Property
    {
        private readonly Properties collection;
        private readonly string name;
        private readonly object value;

        public PropertyModel(Properties collection, string name, object value)
        {
            this.collection = collection;
            this.name = name;
            this.value = value;
        }

        public string Name
        {
            get { return name; }
        }

        public object Value
        {
            get { return value; }
            set { throw new NotImplementedException(); }
        }

        public Properties Collection
        {
            get { return collection; }
        }

        public Properties Parent
        {
            get { return collection; }
        }

        object Property.get_IndexedValue(object Index1, object Index2, object Index3, object Index4) { throw new NotImplementedException(); }
        void Property.set_IndexedValue(object Index1, object Index2, object Index3, object Index4, object value) { throw new NotImplementedException(); }
        void Property.let_Value(object lppvReturn) { throw new NotImplementedException(); }
        public short NumIndices { get { throw new NotImplementedException(); } }
        public object Application { get { throw new NotImplementedException(); } }
        public object Object { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public DTE DTE { get { throw new NotImplementedException(); } }
    }
}
