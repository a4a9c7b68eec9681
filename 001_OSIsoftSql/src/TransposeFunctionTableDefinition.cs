/*
 * Parses the definition text of an underlying transpose function into its catalog, schema and
 * name, using the same position-based key=value parsing as TransposeFunctionDefinition, and
 * formats them as a short summary.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.Sql
{
	/// <summary>
	/// Returns the name of an underlying Transpose Function.
	/// </summary>
	public class TransposeFunctionTableDefinition
	{
		public string TvfCatalogName { get; private set; }
		public string TvfSchemaName { get; private set; }
		public string TvfName { get; private set; }

		public TransposeFunctionTableDefinition()
		{
		}

		public static TransposeFunctionTableDefinition DecodeFromStringDefinition(string definition)
		{
			try
			{
				List<string> attributes = new List<string>();

				int index = 0;
				for (; definition.IndexOf('=', index) > -1 && definition.IndexOf(',', index) > definition.IndexOf('=', index); index = definition.IndexOf(',', index) + 1)
				{
					attributes.Add(definition.Substring(definition.IndexOf('=', index) + 1, definition.IndexOf(',', index) - definition.IndexOf('=', index) - 1));
				}
				// Only the first three values are used. Text that yields fewer than three values,
				// or that has no ')' after the last '=', makes the method return null.
				attributes.Add(definition.Substring(definition.IndexOf('=', index) + 1, definition.IndexOf(')', index) - definition.IndexOf('=', index) - 1));

				return new TransposeFunctionTableDefinition()
				{
					TvfCatalogName = attributes[0],
					TvfSchemaName = attributes[1],
					TvfName = attributes[2]
				};
			}
			catch
			{
				return null;
			}
		}

		public override string ToString()
		{
			// Returns null unless all three names were set.
			if (TvfCatalogName == null || TvfSchemaName == null || TvfName == null)
				return null;
			return string.Format("Underlying Transpose Function:\r\n  Catalog Name: {0}\r\n  Schema Name: {1}\r\n  Name: {2}", TvfCatalogName, TvfSchemaName, TvfName);
		}
	}
}
