/*
 * Builds the PI asset schema in one place. It registers each table under its short alias, which
 * searches pass to GetTable. It declares the join paths between the tables, then publishes the
 * asset search category.
 */
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.PIRelationalSearches
{
  public class PISearchFactory : SearchFactory
  {
    public PISearchFactory()
    {

      // Table objects are kept in local variables so the relationships below can read their
      // columns directly.
      Table c = new Category();
      tables.Add(c.Name, c);

      Table e = new Element();
      tables.Add(e.Name, e);

      Table ea = new ElementAttribute();
      tables.Add(ea.Name, ea);

      Table eac = new ElementAttributeCategory();
      tables.Add(eac.Name, eac);

      Table ec = new ElementCategory();
      tables.Add(ec.Name, ec);

      Table eh = new ElementHierarchy();
      tables.Add(eh.Name, eh);

      Table et = new ElementTemplate();
      tables.Add(et.Name, et);

      Table pi = new PlugIn();
      tables.Add(pi.Name, pi);

      Table uom = new UOM();
      tables.Add(uom.Name, uom);

      // Element fans out one-to-one to its hierarchy row, category links and attributes.
      // Categories reach elements through ec and attributes through eac. Template, plug-in and
      // unit of measure each map one-to-many onto the rows that reference them.
      this.AddTableRelationship(new TableRelationship(e.GetColumn("ID"), eh.GetColumn("ElementID"), TableRelationshipCardinality.OneToOne));
      this.AddTableRelationship(new TableRelationship(e.GetColumn("ID"), ec.GetColumn("ElementID"), TableRelationshipCardinality.OneToOne));
      // One template serves many elements; this ties et.ID to e.ElementTemplateID as used by the
      // "Template" filter.
      this.AddTableRelationship(new TableRelationship(et.GetColumn("ID"), e.GetColumn("ElementTemplateID"), TableRelationshipCardinality.OneToMany));
      this.AddTableRelationship(new TableRelationship(c.GetColumn("ID"), ec.GetColumn("CategoryID"), TableRelationshipCardinality.OneToOne));
      this.AddTableRelationship(new TableRelationship(e.GetColumn("ID"), ea.GetColumn("ElementID"), TableRelationshipCardinality.OneToOne));
      this.AddTableRelationship(new TableRelationship(ea.GetColumn("ID"), eac.GetColumn("ElementAttributeID"), TableRelationshipCardinality.OneToOne));
      this.AddTableRelationship(new TableRelationship(c.GetColumn("ID"), eac.GetColumn("CategoryID"), TableRelationshipCardinality.OneToOne));
      // Lets ElementAttributes show the plug-in name by joining pi.ID to ea.DataReferencePlugInID.
      this.AddTableRelationship(new TableRelationship(pi.GetColumn("ID"), ea.GetColumn("DataReferencePlugInID"), TableRelationshipCardinality.OneToMany));
      this.AddTableRelationship(new TableRelationship(uom.GetColumn("ID"), ea.GetColumn("DefaultUOMID"), TableRelationshipCardinality.OneToMany));

      // Created after the tables and relationships, since the search types it registers read both
      // when they are built.
      SearchCategory assetSearchCategory = new AssetSearchCategory(this);
      // Keyed by category name; assigning by index replaces any category already stored under that
      // name.
      this.searchCategories[assetSearchCategory.Name] = assetSearchCategory;
    }


  }
}
