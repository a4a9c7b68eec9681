/*
 * Wraps a search column's name and selection flag for display. It copies both values from a
 * SearchColumn when built from one, and raises PropertyChanged each time IsSelected is set.
 */
using OSIsoft.Sql.RelationalSearches;
using System.ComponentModel;

namespace OSIsoft.Sql.Ui
{
    public class SearchColumnAdapter : INotifyPropertyChanged
    {
        private string name;
        private bool isSelected;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // Raises the event on every assignment, even when the new value equals the old
                // one.
                OnPropertyChanged("IsSelected");
            }
        }

        public SearchColumnAdapter()
        {

        }

        public SearchColumnAdapter(SearchColumn searchColumn)
        {
            this.name = searchColumn.Name;
            // Assigns through the setter, so the event is raised here too, though no handler can
            // be attached yet during construction.
            this.IsSelected = searchColumn.IsSelected;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
