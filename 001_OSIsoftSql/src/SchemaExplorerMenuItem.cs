/*
 * Tool-strip menu item for the schema explorer that raises its own Click with a copy of the bound
 * tree node's NodeTag and a list of names gathered from that node's children. The caller sets
 * TreeNode before the click. OnClick copies the tag and its restrictions, so handlers cannot
 * change the tag held by the tree. It then collects names for custom TVF tables, custom functions
 * and views and clears TreeNode, so each binding serves one click.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

namespace OSIsoft.Sql
{
    public class SchemaExplorerMenuItem : ToolStripMenuItem
    {
        private int groupIndex;
        private TreeNode treeNode;

        public SchemaExplorerMenuItem()
        {
        }

        /// <summary>
        /// Hides the base Click, and OnClick never calls the base, so only handlers of this event
        /// run.
        /// </summary>
        public new event NodeClickEventHandler Click;

        [DefaultValue(null)]
        internal TreeNode TreeNode
        {
            get { return treeNode; }
            set { treeNode = value; }
        }

        [DefaultValue(0)]
        public int GroupIndex
        {
            get
            {
                return groupIndex;
            }
            set
            {
                groupIndex = value;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // With no handler attached, nothing happens and TreeNode stays bound.
            if (Click != null)
            {
                NodeTag tempNodeTag = null;
                if(treeNode != null)
                {
                    // The node's Tag must be a NodeTag with a non-null Restrictions array, since
                    // both are used unchecked.
                    NodeTag existingNodeTag = treeNode.Tag as NodeTag;

                    // An element-by-element copy gives the new tag its own array, separate from
                    // the tree's.
                    String[] tempRestrictions = new string[existingNodeTag.Restrictions.Length];

                    for (int i = 0; i < existingNodeTag.Restrictions.Length; i++)
                    {
                        tempRestrictions[i] = existingNodeTag.Restrictions[i];
                    }

                    // This constructor sets FieldValue from NodeText, so the copy's FieldValue is
                    // the display text even where the original's differed; OverloadNo and
                    // ExtendedText are not copied.
                    tempNodeTag = new NodeTag(existingNodeTag.Index, existingNodeTag.CatalogType,
                        existingNodeTag.NodeText, existingNodeTag.RelationalDataSource,
                        existingNodeTag.NodeType, tempRestrictions, existingNodeTag.Connection);                    
                }
                
                // Parameters are gathered from the live tree node, not from the copied tag.
                Click(this, new NodeClickEventArgs(tempNodeTag, treeNode != null ? GetParameters() : null));

                // Cleared after the handlers run, so a second click without rebinding passes a
                // null tag and null parameters.
                this.treeNode = null;
            }
        }

        //Returns parameters in case of a CustomTVF or a View
        private String[] GetParameters()
        {
            // Child nodes are matched by their tag's NodeType, so every child of the bound node
            // must carry a NodeTag.
            if ((treeNode.Tag as NodeTag).NodeType == NodeType.CustomTVFTable)
            {
                TreeNode columns = null;
                ArrayList parameters = new ArrayList();

                // Only the first Columns child is searched. Its children are kept when their
                // ImageIndex is 17 or 18, because NI_ARGUMENTS and NI_PARAMETERS are both 17:
                // children with indexes 12, 17 and 18 yield two names.
                for (int i = 0; i < treeNode.Nodes.Count; i++)
                {
                    if ((treeNode.Nodes[i].Tag as NodeTag).NodeType == NodeType.Columns)
                    {
                        columns = treeNode.Nodes[i];

                        for (int j = 0; j < columns.Nodes.Count; j++)
                        {
                            if(columns.Nodes[j].ImageIndex == Constants.NI_ARGUMENTS ||
                                columns.Nodes[j].ImageIndex == Constants.NI_PARAMETERS ||
                                columns.Nodes[j].ImageIndex == Constants.NI_KEYSARGUMENTS)
                            {
                                parameters.Add((columns.Nodes[j].Tag as NodeTag).FieldValue);
                            }
                        }
                        break;
                    }
                }

                // Without a Columns child, the result is an empty array rather than null.
                return (String[])parameters.ToArray(typeof(string));
            }
            else if ((treeNode.Tag as NodeTag).NodeType == NodeType.CustomFunction)
            {
                TreeNode parameters = null;

                String[] parms = null;

                // Every child of the first Parameters child is taken, in tree order; without such
                // a child, null is returned.
                for (int i = 0; i < treeNode.Nodes.Count; i++)
                {
                    if ((treeNode.Nodes[i].Tag as NodeTag).NodeType == NodeType.Parameters)
                    {
                        parameters = treeNode.Nodes[i];
                       
                        parms = new string[parameters.Nodes.Count];

                        for (int j = 0; j < (parameters.Nodes.Count); j++)
                        {
                            parms[j] = (parameters.Nodes[j].Tag as NodeTag).FieldValue;
                        }

                        break;
                    }
                }

                return parms;
            }
            else if ((treeNode.Tag as NodeTag).NodeType == NodeType.View)
            {
                TreeNode columns = null;
                String[] parms = null;               

                // For a view, every child of the first Columns child is taken regardless of image
                // index; without one, null is returned.
                for (int i = 0; i < treeNode.Nodes.Count; i++)
                {
                    if ((treeNode.Nodes[i].Tag as NodeTag).NodeType == NodeType.Columns)
                    {
                        columns = treeNode.Nodes[i];
                       
                        parms = new string[columns.Nodes.Count];

                        for (int j = 0; j < (columns.Nodes.Count); j++)
                        {
                            parms[j] = (columns.Nodes[j].Tag as NodeTag).FieldValue;
                        }

                        break;
                    }
                }

                return parms;
            }
            else
            {
                // Any other node type yields no names.
                return null;
            }
        }
    }
}
