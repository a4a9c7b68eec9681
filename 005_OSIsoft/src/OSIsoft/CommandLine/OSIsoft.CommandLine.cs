namespace OSIsoft.CommandLine
{
   using System;
   using System.Reflection;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Globalization;
   using System.Resources;
   using System.Security.Permissions;
   using System.Text;

   #region CommandLineArgument

   /// <summary>
   /// This class represents a named command line argument where the arguments
   /// are expected to be in the form of:
   /// /name
   /// /name:value
   /// or
   /// -name
   /// -name:value
   /// </summary>
   [global::System.Serializable]
    internal abstract class CommandLineArgument
   {
      /// <summary>
      /// Indicates if the argument has a value.
      /// /name is an example of an argument that has no value.
      /// </summary>
      public abstract bool HasValue { get; }

      /// <summary>
      /// Sets the value of the argument.
      /// </summary>
      internal abstract void SetValue( string newValue );

      /// <summary>
      /// returns the syntax for /help
      /// </summary>
      internal abstract string GetHelpSyntax();

      /// <summary>
      /// Indicates if this parameter is required.
      /// If the parameter is required and is missing an exception will be thrown.
      /// </summary>
      public bool IsRequired { get; set; }

      /// <summary>
      /// False if required arguments should be enforced.
      /// </summary>
      public bool OverrideRequiredArgs
      {
         get;
         set;
      }

      public bool IsDefault { get; set; }

      /// <summary>
      /// True if this parameter should be hidden from default help and usage.
      /// </summary>
      public bool IsHidden { get; set; }

      /// <summary>
      /// Indicates that the parameter does not have a default value and should not display
      /// "[default=value]" in help.
      /// </summary>
      public bool NoDefaultValue { get; set; }

      /// <summary>
      /// Indicates that the parameter does not have a short name.
      /// </summary>
      public bool NoShortName { get; set; }

      /// <summary>
      /// Represents the help text of the parameter.
      /// </summary>
      public string HelpText { get; set; }

      /// <summary>
      /// Represents either the short name or long name of the parameter.
      /// </summary>
      public string ShortName { get; set; }

      /// <summary>
      /// Represents the long name of the parameter.
      /// </summary>
      public string LongName { get; set; }

      /// <summary>
      /// Indicates if the ShortName has been set.
      /// </summary>
      public bool HasShortName { get { return !String.IsNullOrEmpty( ShortName ); } }

      /// <summary>
      /// This method is called after the parser is complete and each argument is validated.
      /// </summary>
      internal virtual void Validate( bool overrideRequiredArgs )
      {
         if ( !overrideRequiredArgs && IsRequired && !HasValue )
         {
            throw new ArgumentException( String.Format( CultureInfo.CurrentCulture, "Required argument '{0}' was not specified.", LongName ) );
         }
      }

      /// <summary>
      /// Returns the help text for this argument.  An inherited class may override
      /// this method to add text and should call the base class first.
      /// </summary>
      internal virtual string GetHelpText()
      {
         return HelpText;
      }

      internal virtual string GetHelpDefaultValue()
      {
         return null;
      }
   }

   #endregion

   #region TypedCommandLineArgument

   #region GroupArgument
   /// <summary>
   /// A group is a special argument that is just there to print out help
   /// text to group arguments together.  It has no value associated with it
   /// and will not be parsed.
   /// </summary>
   [global::System.Serializable]
    internal sealed class GroupArgument : CommandLineArgument
   {
      /// <summary>
      /// Constructor
      /// </summary>
      public GroupArgument( string longName )
      {
         LongName = longName;
         NoShortName = true;
      }

      /// <summary>
      /// Does not have a value since it is just a grouping.
      /// </summary>
      public override bool HasValue
      {
         get  { return false; }
      }

      /// <summary>
      /// This method is never called.
      /// </summary>
      internal override void SetValue(string newValue)
      {
         throw new InvalidOperationException( "Group values cannot be set." );
      }

      /// <summary>
      /// returns the syntax for /help
      /// </summary>
      internal override string GetHelpSyntax()
      {
         return String.Format( CultureInfo.CurrentCulture, "{0}{1}-- {2} --",  Environment.NewLine, new string( ' ', 10 ), LongName );
      }
   }
   #endregion

   #region FlagArgument
   /// <summary>
   /// A flag argument is a command line parameter like '/v' that has no value
   /// where the position is not used.  Also known as a toggle or a switch.
   /// </summary>
   [global::System.Serializable]
    internal sealed class FlagArgument : CommandLineArgument
   {
      /// <summary>
      /// True if this argument was set on the command line.
      /// </summary>
      public bool IsSet
      {
         get;
         private set;
      }

      /// <summary>
      /// True if /name was specified on the command line.
      /// </summary>
      public override bool HasValue
      {
         get  { return IsSet; }
      }

      /// <summary>
      /// This method is called when an argument like this is parsed from the command line.
      /// </summary>
      /// <param name="newValue">This value is ignored.</param>
      internal override void SetValue(string newValue)
      {
         IsSet = true;
      }

      /// <summary>
      /// returns the syntax for /help
      /// </summary>
      internal override string GetHelpSyntax()
      {
         return String.Format( CultureInfo.CurrentCulture, "/{0}", LongName );
      }

      /// <summary>
      /// Returns a stirng representation of this object for debugging purposes.
      /// </summary>
      public override string ToString()
      {
         return String.Format(CultureInfo.CurrentCulture,  "Flag '{0}' IsSet={1}", LongName, IsSet );
      }
   }
   #endregion

   #region BooleanArgument
   /// <summary>
   /// A boolean argument can be specified using /name+ or /name- for true and false
   /// or a value can be specifed explicity as /name+:true or /name-:false.
   /// </summary>
   [global::System.Serializable]
    internal sealed class BooleanArgument : CommandLineArgument
   {
      private bool defaultValue;
      private bool wasSet;

      public bool DefaultValue
      {
         get { return defaultValue; }
         set { defaultValue = value; Value = value; }
      }

      public bool Value
      {
         get;
         private set;
      }

      public override bool HasValue
      {
         get  { return wasSet; }
      }

      internal override void SetValue(string newValue)
      {
         // A boolean arg can be specified as /switch, /switch+ or /switch- in addition to
         // /switch:true or /switch:-false so we need to check for empty values because
         // the argument was specified as /switch.

         if ( string.IsNullOrEmpty( newValue ) )
         {
            Value = true;
         }
         else
         {
            Value = Convert.ToBoolean( newValue, CultureInfo.CurrentCulture );
         }

         wasSet = true;
      }

      /// <summary>
      /// returns the syntax for /help
      /// </summary>
      internal override string GetHelpSyntax()
      {
         return String.Format( CultureInfo.CurrentCulture, "/{0}[-]", LongName );
      }

      internal override string GetHelpDefaultValue()
      {
         // don't show if boolean isting to false
         if (NoDefaultValue || !DefaultValue)
         {
            return null;
         }

         return DefaultValue.ToString();
      }

      /// <summary>
      /// Returns a stirng representation of this object for debugging purposes.
      /// </summary>
      public override string ToString()
      {
         return String.Format( CultureInfo.CurrentCulture, "Boolean '{0}'={1}", LongName, Value );
      }
   }
   #endregion

   #region IntegerArgument
   /// <summary>
   /// Represents a command line argument like '/val:42' that has an integer value.
   /// </summary>
   [global::System.Serializable]
    internal sealed class IntegerArgument : CommandLineArgument
   {
      private int defaultValue;
      private bool wasSet;

      public int DefaultValue
      {
         get { return defaultValue; }
         set { defaultValue = value; Value = value; }
      }

      public int Value
      {
         get;
         private set;
      }

      public override bool HasValue
      {
         get  { return wasSet; }
      }

      internal override void SetValue(string newValue)
      {
         if ( newValue == null )
         {
            throw new ArgumentNullException( LongName );
         }

         Value = Convert.ToInt32( newValue, CultureInfo.CurrentCulture );
         wasSet = true;
      }

      /// <summary>
      /// returns the syntax for /help
      /// </summary>
      internal override string GetHelpSyntax()
      {
         return String.Format( CultureInfo.CurrentCulture, "/{0}:<integer>", LongName );
      }

      internal override string GetHelpDefaultValue()
      {
         // don't show if string is empty or cannot be defaulted
         if (NoDefaultValue)
         {
            return null;
         }

         return DefaultValue.ToString( CultureInfo.CurrentCulture );
      }

      /// <summary>
      /// Returns a stirng representation of this object for debugging purposes.
      /// </summary>
      public override string ToString()
      {
         return String.Format(CultureInfo.CurrentCulture, "Integer '{0}'={1}", LongName, Value );
      }
   }
   #endregion

   #region DoubleArgument
   /// <summary>
   /// Represents a command line argument like '/val:3.1415926' that has a double value.
   /// </summary>
   [global::System.Serializable]
    internal sealed class DoubleArgument : CommandLineArgument
   {
      private double defaultValue;
      private bool wasSet;

      public double DefaultValue
      {
         get { return defaultValue; }
         set { defaultValue = value; Value = value; }
      }

      public double Value
      {
         get;
         private set;
      }

      public override bool HasValue
      {
         get  { return wasSet; }
      }

      internal override void SetValue(string newValue)
      {
         if ( newValue == null )
         {
            throw new ArgumentNullException( LongName );
         }

         Value = Convert.ToDouble( newValue, CultureInfo.CurrentCulture );
         wasSet = true;
      }

      /// <summary>
      /// returns the syntax for /help
      /// </summary>
      internal override string GetHelpSyntax()
      {
         return String.Format( CultureInfo.CurrentCulture, "/{0}:<double>", LongName );
      }

      internal override string GetHelpDefaultValue()
      {
         // don't show if string is empty or cannot be defaulted
         if (NoDefaultValue)
         {
            return null;
         }

         return DefaultValue.ToString( CultureInfo.CurrentCulture );
      }

      /// <summary>
      /// Returns a stirng representation of this object for debugging purposes.
      /// </summary>
      public override string ToString()
      {
         return String.Format(CultureInfo.CurrentCulture, "Double '{0}'={1}", LongName, Value );
      }
   }
   #endregion

   #region CharArgument
   /// <summary>
   /// Represents a command line argument like '/val:a' that has char value where the char
   /// is a single character as opposed to a string of characters.
   /// </summary>
   [global::System.Serializable]
    internal sealed class CharArgument : CommandLineArgument
   {
      private char defaultValue;
      private bool wasSet;

      public char DefaultValue
      {
         get { return defaultValue; }
         set { defaultValue = value; Value = value; }
      }

      public char Value
      {
         get;
         private set;
      }

      public override bool HasValue
      {
         get  { return wasSet; }
      }

      internal override void SetValue(string newValue)
      {
         Value = Convert.ToChar( newValue, CultureInfo.CurrentCulture );
         wasSet = true;
      }

      /// <summary>
      /// returns the syntax for /help
      /// </summary>
      internal override string GetHelpSyntax()
      {
         return String.Format( CultureInfo.CurrentCulture, "/{0}:<char>", LongName );
      }

      internal override string GetHelpDefaultValue()
      {
         // don't show if string is empty or cannot be defaulted
         if (NoDefaultValue)
         {
            return null;
         }

         // show default value for default 'char'
         if (DefaultValue != default(char))
         {
            return DefaultValue.ToString();
         }

         return base.GetHelpDefaultValue();
      }

      /// <summary>
      /// Returns a stirng representation of this object for debugging purposes.
      /// </summary>
      public override string ToString()
      {
         return String.Format(CultureInfo.CurrentCulture, "Char '{0}'='{1}'", LongName, Value );
      }
   }
   #endregion

   #region StringArgument
   /// <summary>
   /// A command line argument like '/o:file.txt" that has a simple string value.
   /// </summary>
   [global::System.Serializable]
    internal sealed class StringArgument : CommandLineArgument
   {
      private string defaultValue;

      /// <summary>
      /// Indicates whether the parser should raise an exception who this parameter
      /// is specified but does not have a value
      /// Default: False - raise an exception when /O: is specified but missing a value.
      /// </summary>
      public bool AllowNullValue
      {
         get;
         set;
      }

      public string DefaultValue
      {
         get { return defaultValue; }
         set { defaultValue = value; Value = value; }
      }

      public string Value
      {
         get;
         private set;
      }

      public override bool HasValue
      {
         get  { return ( Value != null ); }
      }

      internal override void SetValue(string newValue)
      {
         if ( AllowNullValue && newValue == null )
         {
            newValue = String.Empty;
         }

         if ( newValue == null )
         {
            throw new ArgumentNullException( LongName );
         }

         Value = newValue;
      }

      /// <summary>
      /// returns the syntax for /help
      /// </summary>
      internal override string GetHelpSyntax()
      {
         return String.Format( CultureInfo.CurrentCulture, "/{0}:<string>", LongName );
      }

      internal override string GetHelpDefaultValue()
      {
         // don't show if string is empty or cannot be defaulted
         if (NoDefaultValue)
         {
            return null;
         }

         // show default value for default 'string'
         if (!string.IsNullOrEmpty(DefaultValue))
         {
            return DefaultValue.ToString();
         }
         return base.GetHelpDefaultValue();
      }

      /// <summary>
      /// Returns a string representation of this object for debugging purposes.
      /// </summary>
      public override string ToString()
      {
         return String.Format( CultureInfo.CurrentCulture, "String '{0}'='{1}'", LongName, Value );
      }
   }
   #endregion

   #region MultilpeStringArgument
   /// <summary>
   /// A command line argument that can be specified more than once and each
   /// time it is specified the value is added to a list.
   /// </summary>
   [global::System.Serializable]
    internal sealed class StringsArgument : CommandLineArgument
   {
      public bool Unique
      {
         get;
         set;
      }

      public List<string> Value
      {
         get;
         private set;
      }

      public StringsArgument()
      {
         Value = new List<string>();
      }

      public override bool HasValue
      {
         get  { return Value != null && Value.Count > 0; }
      }

      internal override void SetValue(string newValue)
      {
         if ( newValue == null )
         {
            throw new ArgumentNullException( LongName );
         }

         if ( Unique && Value.Contains( newValue ) )
         {
            throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, "'{0}' was defined more than once.", LongName ) );
         }

         Value.Add( newValue );
      }

      /// <summary>
      /// returns the syntax for /help
      /// </summary>
      internal override string GetHelpSyntax()
      {
         return String.Format( CultureInfo.CurrentCulture, "/{0}:<string>", LongName );
      }

      internal override string GetHelpText()
      {
         string result = base.GetHelpText();

            // strings are repeatable specify Unique
         if (!IsDefault && Unique)
         {
            result += " This parameter may be specified more than once, but values must be unique.";
         }

         return result;
      }

      /// <summary>
      /// Returns a string representation of this object for debugging purposes.
      /// </summary>
      public override string ToString()
      {
         StringBuilder   text = new StringBuilder();

         text.AppendFormat( "Strings[{0}] '{1}':", Value.Count, LongName );
         foreach ( string item in Value )
         {
            text.AppendLine();
            text.AppendFormat( "  {0}", item );
         }

         return text.ToString();
      }
   }
   #endregion

   #region DateTimeArgument
   /// <summary>
   /// Represents a command line argument that has a DateTime value.
   /// </summary>
   [global::System.Serializable]
    internal sealed class DateTimeArgument : CommandLineArgument
   {
      private DateTime defaultValue;

      public DateTime DefaultValue
      {
         get { return defaultValue; }
         set { defaultValue = value; Value = value; }
      }

      /// <summary>
      /// This value is not nullable, so 'null' will not exist.  Check for HasValue instead.
      /// </summary>
      public DateTime Value
      {
         get;
         private set;
      }

      /// <summary>
      /// This value cannot be nullable; therefore we need to check for a sentinel value of DateTime.MinValue.
      /// </summary>
      public override bool HasValue
      {
         get  { return ( Value != DateTime.MinValue ); }
      }

      /// <summary>
      /// Sets the value of the paramter.
      /// </summary>
      internal override void SetValue(string newValue)
      {
         // Convert the specified value to a DateTime.
         Value = DateTime.Parse( newValue, CultureInfo.CurrentCulture );
      }

      /// <summary>
      /// Returns a string explaining how to recognize this parameter in arguments.
      /// </summary>
      internal override string GetHelpSyntax()
      {
         return String.Format( CultureInfo.CurrentCulture, "/{0}:<DateTime string>", LongName );
      }

      /// <summary>
      /// Returns the default value as a string for help.
      /// </summary>
      internal override string GetHelpDefaultValue()
      {
         // don't show if string is empty or cannot be defaulted
         if (NoDefaultValue)
         {
            return null;
         }

         // show default DateTime value
         if (DefaultValue != DateTime.MinValue)
         {
            return DefaultValue.ToString();
         }

         return base.GetHelpDefaultValue();
      }

      /// <summary>
      /// Returns a stirng representation of this object for debugging purposes.
      /// </summary>
      public override string ToString()
      {
         return String.Format( CultureInfo.CurrentCulture, "DateTime '{0}'='{1}'", LongName, Value );
      }
   }
   #endregion
   #endregion



   #region AdvancedCommandLineArgument

   #region EnumArgument
   /// <summary>
   /// Represents a command line argument that has an enumeration type.
   /// The value of the command line argument must be one of the values present
   /// int he enumeration.
   /// </summary>
   [global::System.Serializable]
    internal sealed class EnumArgument<T> : CommandLineArgument where T : struct
   {
      private T      defaultValue;
      private bool   wasSet;

      public T DefaultValue
      {
         get { return defaultValue; }
         set { defaultValue = value; Value = value; }
      }

      public T Value
      {
         get;
         private set;
      }

      public bool IsFlagSet( T other )
      {
         return ( Convert.ToInt32( other, CultureInfo.CurrentCulture ) & Convert.ToInt32( Value, CultureInfo.CurrentCulture ) ) != 0;
      }

      public override bool HasValue
      {
         get  { return wasSet; }
      }

      internal override void SetValue(string newValue)
      {
         if ( newValue == null )
         {
            throw new ArgumentNullException( LongName );
         }

         try
         {
            Value = ( T ) Enum.Parse( typeof( T ), newValue, true );
            wasSet = true;
         }
         catch ( ArgumentException )
         {
            if ( newValue.Length > 0 )
            {
               // Partial matching of the name is allowed; the first value
               // name that starts with the given text is used.
               string[] values = Enum.GetNames( typeof( T ) );
               foreach ( string value in values )
               {
                  if ( value.StartsWith( newValue, StringComparison.OrdinalIgnoreCase ) )
                  {
                     Value = ( T )Enum.Parse( typeof( T ), value, true );
                     wasSet = true;
                     return;
                  }
               }
            }

            throw;
         }
      }

      /// <summary>
      /// Returns a string explaining how to recognize this parameter in arguments.
      /// </summary>
      internal override string GetHelpSyntax()
      {
         StringBuilder   builder = new StringBuilder();
         builder.AppendFormat( "/{0}:", LongName );
         bool firstArg = true;
         builder.Append( '{' );
         foreach ( FieldInfo field in typeof( T ).GetFields() )
         {
            if ( field.IsStatic )
            {
               // don't list the default or required
               if (IsRequired || NoDefaultValue || field.Name != DefaultValue.ToString())
               {
                  if ( firstArg )
                  {
                     firstArg = false;
                  }
                  else
                  {
                     builder.Append( "|" );
                  }

                  builder.Append( field.Name );
               }
            }
         }
         builder.Append( '}' );

         return builder.ToString();
      }

      internal override string GetHelpDefaultValue()
      {
         // don't show if string is empty or cannot be defaulted
         if (NoDefaultValue)
         {
            return null;
         }

         // don't show default if it is a required argumane
         if (!IsRequired)
         {
            return DefaultValue.ToString();
         }

         return base.GetHelpDefaultValue();
      }

      /// <summary>
      /// Returns a stirng representation of this object for debugging purposes.
      /// </summary>
      public override string ToString()
      {
         return String.Format( CultureInfo.CurrentCulture, "Enum '{0}'='{1}'", LongName, Value );
      }
   }
   #endregion
   #endregion
}
