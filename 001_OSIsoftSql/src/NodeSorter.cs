/*
 * Comparer for WinForms tree nodes. It orders nodes tagged with NodeTag by Index within groups of
 * node types and otherwise compares their text, culture-sensitively. Columns are ordered against
 * columns, container nodes against containers, and table and function nodes among themselves.
 * Parameter-like nodes are ordered against any tagged node.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace OSIsoft.Sql
{
  //This class handles sorting of treenodes
  public class NodeSorter : IComparer
  {
    public int Compare(Object x, Object y)
    {
      // Both arguments must be TreeNode instances, since Tag is read below without a null check.
      TreeNode tx = x as TreeNode;
      TreeNode ty = y as TreeNode;

      // Index ordering needs a NodeTag on both nodes; otherwise the nodes are ordered by text.
      if (tx.Tag is NodeTag && ty.Tag is NodeTag)
      {
        //Sort Columns
        if ((tx.Tag as NodeTag).NodeType == NodeType.Column && (ty.Tag as NodeTag).NodeType == NodeType.Column)
        {
          // Equal indexes return 0, so their relative order is left to the sort.
          if ((tx.Tag as NodeTag).Index == (ty.Tag as NodeTag).Index) { return 0; }
          else if ((tx.Tag as NodeTag).Index < (ty.Tag as NodeTag).Index) { return -1; }
          else { return 1; }
        }
        //Sort tables, views, functions
        else if ((tx.Tag as NodeTag).NodeType == NodeType.Tables || (tx.Tag as NodeTag).NodeType == NodeType.Views ||
          (tx.Tag as NodeTag).NodeType == NodeType.Functions)
        {
          // When y is outside this group, no branch returns and control drops to the text
          // comparison at the end.
          if ((ty.Tag as NodeTag).NodeType == NodeType.Tables || (ty.Tag as NodeTag).NodeType == NodeType.Views ||
              (ty.Tag as NodeTag).NodeType == NodeType.Functions)
          {
            if ((tx.Tag as NodeTag).Index == (ty.Tag as NodeTag).Index) { return 0; }
            else if ((tx.Tag as NodeTag).Index < (ty.Tag as NodeTag).Index) { return -1; }
            else { return 1; }
          }
        }
        //Sort tables and functions
        else if ((tx.Tag as NodeTag).NodeType == NodeType.Table || (tx.Tag as NodeTag).NodeType == NodeType.BuiltInFunction ||
            (tx.Tag as NodeTag).NodeType == NodeType.CustomTVFTable || (tx.Tag as NodeTag).NodeType == NodeType.TVFTable ||
            (tx.Tag as NodeTag).NodeType == NodeType.InvalidTVFTable || (tx.Tag as NodeTag).NodeType == NodeType.FunctionTables)
        {
          // The same fallback applies: a table or function compared with a node of another type is
          // ordered by text.
          if ((ty.Tag as NodeTag).NodeType == NodeType.Table || (ty.Tag as NodeTag).NodeType == NodeType.TVFTable ||
              (ty.Tag as NodeTag).NodeType == NodeType.CustomTVFTable || (ty.Tag as NodeTag).NodeType == NodeType.InvalidTVFTable || 
              (ty.Tag as NodeTag).NodeType == NodeType.BuiltInFunction || (ty.Tag as NodeTag).NodeType == NodeType.FunctionTables)
          {
            if ((tx.Tag as NodeTag).Index == (ty.Tag as NodeTag).Index) { return 0; }
            else if ((tx.Tag as NodeTag).Index < (ty.Tag as NodeTag).Index) { return -1; }
            else { return 1; }
          }
        }
        //Sort Parameters
        else if ((tx.Tag as NodeTag).NodeType == NodeType.Parameter || (tx.Tag as NodeTag).NodeType == NodeType.Parameters ||
            (tx.Tag as NodeTag).NodeType == NodeType.ProcedureColumn || (tx.Tag as NodeTag).NodeType == NodeType.ProcedureColumns)
        {
          // Here y's type is not checked, so a parameter-like x is ordered by Index against any
          // tagged node.
          if ((tx.Tag as NodeTag).Index == (ty.Tag as NodeTag).Index) { return 0; }
          else if ((tx.Tag as NodeTag).Index < (ty.Tag as NodeTag).Index) { return -1; }
          else { return 1; }
        }
        //All other data
        else { return String.Compare(tx.Text, ty.Text); }
      }

      //All other data
      return String.Compare(tx.Text, ty.Text);
    }
  }
}
