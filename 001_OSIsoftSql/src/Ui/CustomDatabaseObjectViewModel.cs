/*
 * Exposes one list of tree view models as two bindable views: the list's default collection view,
 * and a separate view grouped by the ObjectType property.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;

namespace OSIsoft.Sql.Ui
{
    public class CustomDatabaseObjectViewModel
    {
        public ICollectionView CustomDatabaseObjects { get; private set; }
        public ICollectionView GroupedCustomDatabaseObjects { get; private set; }

        public CustomDatabaseObjectViewModel()
        {
        }

        internal void SetData(List<TreeViewModel> treeViewModelCollection)
        {
            // Both properties stay null until SetData is called. The grouped view below is a new
            // ListCollectionView, so its grouping does not affect the default view.
            CustomDatabaseObjects = CollectionViewSource.GetDefaultView(treeViewModelCollection);

            GroupedCustomDatabaseObjects = new ListCollectionView(treeViewModelCollection);
            GroupedCustomDatabaseObjects.GroupDescriptions.Add(new PropertyGroupDescription("ObjectType"));
        }
    }
}
