/*
 * Holds one saved search's id, category, name, icon and description for display and dragging.
 */
using System.Windows.Media;

namespace OSIsoft.Sql.Ui
{
    public class RelationalSearchInfo
    {
        public int SearchId { get; set; }
        public string CategoryName { get; set; }
        public string Name { get; set; }
        public ImageSource SearchImage { get; set; }
        public string Description { get; set; }
    }
}
