/*
 * Parses a transpose function's definition text into seven named values and formats them back as a
 * readable summary. DecodeFromStringDefinition takes the values by position from key=value pairs
 * and returns null when the text cannot be parsed. The last two values are turned into "True" or
 * "False" text. ToString chooses element or event-frame labels based on the template name.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.Sql
{
	/// <summary>
	/// Returns the definition of an underlying Transpose Function.
	/// </summary>
	public class TransposeFunctionDefinition
    {
		public string TvfCatalogName { get; private set; }
		public string TvfSchemaName { get; private set; }
		public string TvfTemplateName { get; private set; }
		public string ElementTemplateName { get; private set; }
		public string ElementAttributePath {get; private set;}
		public string IncludeElementAttributeSubtree { get; private set; }
		public string AllColumnsAsVariant { get; private set; }

		public TransposeFunctionDefinition()
		{
		}

		public static TransposeFunctionDefinition DecodeFromStringDefinition(string definition)
        {
            try
            {
                List<string> attributes = new List<string>();

                int index = 0;
                // Each pass takes the text between the next '=' and the next ',' and then moves
                // past that comma; the loop stops once no comma follows an '='. For
                // "(a=X,b=Y,c=Z)" the loop collects X and Y, and the last value Z is read up to
                // ')' after the loop.
                for (; definition.IndexOf('=', index) > -1 && definition.IndexOf(',', index) > definition.IndexOf('=', index); index = definition.IndexOf(',', index) + 1)
                {
                    attributes.Add(definition.Substring(definition.IndexOf('=', index) + 1, definition.IndexOf(',', index) - definition.IndexOf('=', index) - 1));
                }
                attributes.Add(definition.Substring(definition.IndexOf('=', index) + 1, definition.IndexOf(')', index) - definition.IndexOf('=', index) - 1));

                // Values are mapped by position and keys are not checked. With fewer than seven
                // values, an exception is thrown inside the try and the method returns null.
                return new TransposeFunctionDefinition() {
                    TvfCatalogName = attributes[0],
                    TvfSchemaName = attributes[1],
                    TvfTemplateName = attributes[2],
                    ElementTemplateName = attributes[3],
                    ElementAttributePath = attributes[4],
                    IncludeElementAttributeSubtree = StringToBoolString(attributes[5]),
                    AllColumnsAsVariant = StringToBoolString(attributes[6])
                };                
            }
            catch 
            { 
                return null; 
            }
        }

        private static string StringToBoolString(string value)
        {
            string result;

            try
            {
                // "0" gives "False", and "1" or any other nonzero 16-bit number gives "True". Text
                // that does not convert yields the exception's message instead.
                result = (Convert.ToBoolean(Convert.ToInt16(value))).ToString();
            }
            catch (Exception exception)
            {
                result = exception.Message;
            }

            return result;
        }
        

		public override string ToString()
		{
			// Catalog and schema names are not checked, but if any of the other five values is
			// missing the result is null.
			if (TvfTemplateName == null || ElementTemplateName == null || ElementAttributePath == null || IncludeElementAttributeSubtree == null || AllColumnsAsVariant == null)
				return null;
			else if(TvfTemplateName.StartsWith("TransposeEventFrame"))
				return string.Format("Transpose Function Definition:\r\n  Template Name: {0}\r\n  Event Frame Template Name: {1}\r\n  Event Frame Attribute Path: {2}\r\n  Include Event Frame Attribute Subtree: {3}\r\n  All Columns as Variant: {4}", 
				TvfTemplateName, ElementTemplateName, ElementAttributePath, IncludeElementAttributeSubtree, AllColumnsAsVariant);
			return string.Format("Transpose Function Definition:\r\n  Template Name: {0}\r\n  Element Template Name: {1}\r\n  Element Attribute Path: {2}\r\n  Include Element Attribute Subtree: {3}\r\n  All Columns as Variant: {4}", 
				TvfTemplateName, ElementTemplateName, ElementAttributePath, IncludeElementAttributeSubtree, AllColumnsAsVariant);
		}
	}
}
