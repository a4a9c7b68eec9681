/*
 * Models typed command-line arguments. An abstract base holds the shared metadata: names, help
 * text, and the required, hidden and default flags. Each sealed subclass turns a raw string into
 * its own value type through SetValue, reports through HasValue whether a value counts as
 * supplied, and builds its own help syntax and default-value text. Validate depends on HasValue.
 * Setting DefaultValue also writes Value, so assigning it after SetValue replaces the parsed
 * value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Globalization;

namespace OSIsoft.CommandLine
{
	[Serializable]
	internal abstract class CommandLineArgument
	{
		public bool IsRequired
		{
			get;
			set;
		}
		public bool OverrideRequiredArgs { get; set; }
		public bool IsDefault
		{
			get;
			set;
		}
		public bool IsHidden
		{
			get;
			set;
		}
		public bool NoDefaultValue
		{
			get;
			set;
		}
		public bool NoShortName
		{
			get;
			set;
		}
		public string HelpText
		{
			get;
			set;
		}
		public string ShortName
		{
			get;
			set;
		}
		public string LongName
		{
			get;
			set;
		}
		/// <summary>
		/// True only when ShortName is neither null nor empty.
		/// </summary>
		public bool HasShortName
		{
			get
			{
				return !string.IsNullOrEmpty(ShortName);
			}
		}
		/// <summary>
		/// Each subclass decides what counts as supplied: a set flag, a non-null value, a non-empty
		/// list or a non-MinValue date.
		/// </summary>
		public abstract bool HasValue
		{
			get;
		}

		/// <summary>
		/// Parses the raw argument text into the subclass's value and throws when the text cannot
		/// be converted.
		/// </summary>
		internal abstract void SetValue(string newValue);
		internal abstract string GetHelpSyntax();

		/// <summary>
		/// Throws only for a required argument without a value, and passing true skips the check
		/// entirely.
		/// </summary>
		internal virtual void Validate(bool overrideRequiredArgs)
		{
			if (!overrideRequiredArgs && this.IsRequired && !this.HasValue)
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Required argument '{0}' was not specified.", LongName));
		}
		internal virtual string GetHelpText()
		{
			return HelpText;
		}
		/// <summary>
		/// Null means no default is shown in help, and subclasses override this to show theirs.
		/// </summary>
		internal virtual string GetHelpDefaultValue()
		{
			return null;
		}
	}

	[Serializable]
	internal sealed class GroupArgument : CommandLineArgument
	{
		/// <summary>
		/// Acts only as a heading in help output: it has no short name, never holds a value, and
		/// rejects SetValue.
		/// </summary>
		public GroupArgument(string longName)
		{
			this.LongName = longName;
			this.NoShortName = true;
		}

		public override bool HasValue
		{
			get
			{
				return false;
			}
		}

		internal override void SetValue(string newValue)
		{
			throw new InvalidOperationException("Group values cannot be set.");
		}

		/// <summary>
		/// Starts a new line, indents ten spaces and frames the name, so "Output" renders as "
		/// -- Output --" on its own line.
		/// </summary>
		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture,
				"{0}{1}-- {2} --", Environment.NewLine, new String(' ', 10), LongName);
		}
	}

	[Serializable]
	internal sealed class FlagArgument : CommandLineArgument
	{
		public bool IsSet { get; private set; }
		public override bool HasValue
		{
			get
			{
				return this.IsSet;
			}
		}

		/// <summary>
		/// The text is ignored, and any call marks the flag as present with no way to clear it
		/// again.
		/// </summary>
		internal override void SetValue(string newValue)
		{
			this.IsSet = true;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Flag '{0}' IsSet={1}", LongName, IsSet);
		}
		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}", LongName);
		}
	}

	[Serializable]
	internal sealed class BooleanArgument : CommandLineArgument
	{
		private bool defaultValue;
		public bool DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				this.defaultValue = value;
				this.Value = value;
			}
		}
		public bool Value { get; private set; }
		public override bool HasValue
		{
			// Tracked apart from Value, because a default of true would otherwise look like a
			// supplied value.
			get { return this.wasSet; }
		}

		private bool wasSet;
		internal override void SetValue(string newValue)
		{
			// A bare switch with no text means true, while other text goes through
			// Convert.ToBoolean, which accepts "true" or "false" in any case and throws
			// FormatException for anything else.
			if (string.IsNullOrEmpty(newValue))
				this.Value = true;
			else
				this.Value = Convert.ToBoolean(newValue, CultureInfo.CurrentCulture);
			this.wasSet = true;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Boolean '{0}'={1}", LongName, Value);
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}[-]", LongName);
		}

		internal override string GetHelpDefaultValue()
		{
			// A false default is hidden, because a missing switch already reads as false.
			if (this.NoDefaultValue || this.DefaultValue == false)
				return null;
			else
				return this.DefaultValue.ToString();
		}
	}

	[Serializable]
	internal sealed class IntegerArgument : CommandLineArgument
	{
		/// <summary>
		/// Gets or sets the default value for this argument.
		/// </summary>
		public int DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				this.defaultValue = value;
				this.Value = value;
			}
		}
		private int defaultValue;
		public int Value { get; private set; }
		public override bool HasValue
		{
			get { return this.wasSet; }
		}

		private bool wasSet;
		internal override void SetValue(string newValue)
		{
			if (newValue == null)
				throw new ArgumentNullException(LongName);

			// Culture-aware conversion: "12" gives 12, "abc" throws FormatException and
			// out-of-range text throws OverflowException, and wasSet stays false in every failing
			// case.
			this.Value = Convert.ToInt32(newValue, CultureInfo.CurrentCulture);
			this.wasSet = true;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Integer '{0}'={1}", LongName, Value);
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<integer>", LongName);
		}

		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
				return null;
			else
				return this.DefaultValue.ToString(CultureInfo.CurrentCulture);
		}
	}

	[Serializable]
	internal sealed class DoubleArgument : CommandLineArgument
	{
		/// <summary>
		/// Gets or sets the default value for this argument.
		/// </summary>
		public double DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				this.defaultValue = value;
				this.Value = value;
			}
		}
		private double defaultValue;
		public double Value { get; private set; }
		public override bool HasValue
		{
			get { return this.wasSet; }
		}

		private bool wasSet;
		internal override void SetValue(string newValue)
		{
			if (newValue == null)
				throw new ArgumentNullException(LongName);

			// The current culture decides the decimal separator, so under a comma culture "1,5"
			// parses as 1.5.
			this.Value = Convert.ToDouble(newValue, CultureInfo.CurrentCulture);
			this.wasSet = true;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Double '{0}'={1}", LongName, Value);
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<double>", LongName);
		}

		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
				return null;
			else
				return this.DefaultValue.ToString(CultureInfo.CurrentCulture);
		}
	}

	[Serializable]
	internal sealed class CharArgument : CommandLineArgument
	{
		/// <summary>
		/// Gets or sets the default value for this argument.
		/// </summary>
		public char DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				this.defaultValue = value;
				this.Value = value;
			}
		}
		private char defaultValue;
		public char Value { get; private set; }
		public override bool HasValue
		{
			get { return this.wasSet; }
		}

		private bool wasSet;
		internal override void SetValue(string newValue)
		{
			// The text must be exactly one character: null throws ArgumentNullException and "ab"
			// throws FormatException, both before wasSet is set.
			this.Value = Convert.ToChar(newValue, CultureInfo.CurrentCulture);
			this.wasSet = true;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Char '{0}'='{1}'", LongName, Value);
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<char>", LongName);
		}

		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
				return null;

			// The '\0' default is treated as having no default to show.
			if (this.DefaultValue != default(char))
				return this.DefaultValue.ToString();

			return base.GetHelpDefaultValue();
		}
	}

	[Serializable]
	internal sealed class StringArgument : CommandLineArgument
	{
		/// <summary>
		/// Gets or sets the default value for this argument.
		/// </summary>
		public string DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				this.defaultValue = value;
				this.Value = value;
			}
		}
		private string defaultValue;
		public string Value { get; private set; }
		public override bool HasValue
		{
			// Any non-null Value counts, so a non-null DefaultValue satisfies Validate even when
			// the argument never appears.
			get { return this.Value != null; }
		}
		public bool AllowNullValue { get; set; }

		internal override void SetValue(string newValue)
		{
			// With AllowNullValue, a name given without text becomes an empty string, so it still
			// counts as supplied.
			if (this.AllowNullValue && newValue == null)
				newValue = string.Empty;

			if (newValue == null)
				throw new ArgumentNullException(LongName);

			// Repeated calls overwrite the value, so the last occurrence wins.
			this.Value = newValue;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "String '{0}'='{1}'", LongName, Value);
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<string>", LongName);
		}

		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
				return null;

			if (!string.IsNullOrEmpty(this.DefaultValue))
				return this.DefaultValue.ToString();

			return base.GetHelpDefaultValue();
		}
	}

	[Serializable]
	internal sealed class StringsArgument : CommandLineArgument
	{
		/// <summary>
		/// Created empty in the constructor, and each SetValue call appends one more occurrence.
		/// </summary>
		public List<string> Value { get; private set; }
		public override bool HasValue
		{
			get { return this.Value != null && Value.Count > 0; }
		}
		public bool Unique { get; set; }

		public StringsArgument()
		{
			this.Value = new List<string>();
		}

		internal override void SetValue(string newValue)
		{
			if (newValue == null)
				throw new ArgumentNullException(LongName);

			// List.Contains compares case-sensitively, so with Unique both "a" and "A" are
			// accepted.
			if (this.Unique && this.Value.Contains(newValue))
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
					"'{0}' was defined more than once.", LongName));

			this.Value.Add(newValue);
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat("Strings[{0}] '{1}':", Value.Count, LongName);
			foreach (string val in Value)
			{
				builder.AppendLine();
				builder.AppendFormat("  {0}", val);
			}
			return builder.ToString();
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<string>", LongName);
		}

		internal override string GetHelpText()
		{
			string baseText = base.GetHelpText();
			// Adds the repetition note only for a unique list that is not the default argument.
			if (!this.IsDefault && this.Unique)
				baseText += " This parameter may be specified more than once, but values must be unique.";
			return baseText;
		}
	}

	[Serializable]
	internal sealed class DateTimeArgument : CommandLineArgument
	{
		/// <summary>
		/// Gets or sets the default value for this argument.
		/// </summary>
		public DateTime DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				this.defaultValue = value;
				this.Value = value;
			}
		}
		private DateTime defaultValue;
		public DateTime Value { get; private set; }

		public override bool HasValue
		{
			// A supplied value equal to MinValue is indistinguishable from no value.
			get { return Value != DateTime.MinValue; }
		}

		internal override void SetValue(string newValue)
		{
			// Parsing uses the current culture and throws on null or text it cannot read as a
			// date.
			this.Value = DateTime.Parse(newValue, CultureInfo.CurrentCulture);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "DateTime '{0}'='{1}'", LongName, Value);
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<DateTime string>", LongName);
		}

		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
				return null;

			if (!object.Equals(this.DefaultValue, DateTime.MinValue))
				return this.DefaultValue.ToString();

			return base.GetHelpDefaultValue();
		}
	}

	[Serializable]
	internal sealed class EnumArgument<T> : CommandLineArgument where T : struct
	{
		/// <summary>
		/// Gets or sets the default value for this argument.
		/// </summary>
		public T DefaultValue
		{
			get
			{
				return defaultValue;
			}
			set
			{
				this.defaultValue = value;
				this.Value = value;
			}
		}
		private T defaultValue;

		public T Value { get; private set; }

		/// <summary>
		/// Compares the integer values with a bitwise AND; with Value 5 (flags 1 and 4), checking 4
		/// gives 4 &amp; 5 = 4, so the result is true.
		/// </summary>
		public bool IsFlagSet(T other)
		{
			return ((System.Convert.ToInt32(other, CultureInfo.CurrentCulture) &
				System.Convert.ToInt32(this.Value, CultureInfo.CurrentCulture)) != 0);
		}
		public override bool HasValue
		{
			get { return this.wasSet; }
		}

		private bool wasSet;
		internal override void SetValue(string newValue)
		{
			if (newValue == null)
				throw new ArgumentNullException(LongName);

			try
			{
				// Exact, case-insensitive parse, which also accepts numeric text and
				// comma-separated names.
				this.Value = (T)Enum.Parse(typeof(T), newValue, true);
				this.wasSet = true;
			}
			catch (ArgumentException)
			{
				// Falls back to a prefix match over GetNames, which is ordered by underlying
				// value; with names Append and Overwrite, input "ov" selects Overwrite, and an
				// ambiguous prefix takes the first name in that order.
				if (newValue.Length > 0)
				{
					string[] names = Enum.GetNames(typeof(T));
					foreach (string name in names)
					{
						if (name.StartsWith(newValue, StringComparison.OrdinalIgnoreCase))
						{
							this.Value = (T)Enum.Parse(typeof(T), name, true);
							this.wasSet = true;
							return;
						}
					}
				}
				// An empty string or a string matching no prefix rethrows the original parse
				// error.
				throw;
			}
		}

		internal override string GetHelpSyntax()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendFormat("/{0}:", LongName);
			bool isFirst = true;
			builder.Append('{');
			// Public fields also include the instance field that holds an enum's value, so the
			// IsStatic test keeps only the named members.
			FieldInfo[] fields = typeof(T).GetFields();
			foreach (FieldInfo field in fields)
				if (field.IsStatic &&
					(this.IsRequired || this.NoDefaultValue || field.Name!=this.DefaultValue.ToString()))
				{
					if (isFirst)
						isFirst = false;
					else
						builder.Append("|");
					builder.Append(field.Name);
				}
			builder.Append('}');
			return builder.ToString();
		}

		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
				return null;
			// An optional argument always shows its default name, while a required one falls back
			// to the base null.
			if (!this.IsRequired)
				return this.DefaultValue.ToString();
			return base.GetHelpDefaultValue();
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Enum '{0}'='{1}'", LongName, Value);
		}
	}
}
