// Stand-in part of the OSIsoft.AF library's store that the spreadsheet add-in (013) needs: an object
// whose type derives from its collection's item type (a model among elements, a transfer among
// event frames) is stored under its own type's name and read back as that type.
using System;
using System.Linq;

namespace OSIsoft.AF
{
    internal partial interface IAFCollection
    {
        /// <summary>True when the collection holds objects of the named type: its item type or one derived from it.</summary>
        bool Holds(string typeName);

        AFObject CreateAndAdd(string name, string typeName);
    }

    public abstract partial class AFNamedCollection<T>
    {
        private static Type StoredType(string typeName)
        {
            return typeof(T).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName && typeof(T).IsAssignableFrom(t) && !t.IsAbstract);
        }

        bool IAFCollection.Holds(string typeName)
        {
            return StoredType(typeName) != null;
        }

        AFObject IAFCollection.CreateAndAdd(string name, string typeName)
        {
            Type type = StoredType(typeName);
            if (type == null || type == typeof(T))
                return Add(name);
            var item = (T)Activator.CreateInstance(type, name);
            Add(item);
            return item;
        }
    }
}
