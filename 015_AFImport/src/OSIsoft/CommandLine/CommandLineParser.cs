namespace OSIsoft.CommandLine {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Text;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Not expected to be used by other projects.")]
    sealed internal class CommandLineParser : IEnumerable<CommandLineArgument> {
        public const int DefaultBlockIndent = 4;
        private const int DefaultScreenWidth = 80;
        private const int MinCharsForSyntax = 5;
        private const int SpacesBeforeHelpText = 2;
        private const int MinCharsForHelpText = 35;
        private const int MinScreenWidth = 40;

        #region Member Variables
        private string DefaultTitle { get; set; }
        private string Description { get; set; }
        private int ScreenWidth { get; set; }
        private Dictionary<string, CommandLineArgument> shortNameDict = new Dictionary<string, CommandLineArgument>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, CommandLineArgument> longNameDict = new Dictionary<string, CommandLineArgument>(StringComparer.OrdinalIgnoreCase);
        private CommandLineArgument defaultCmdLineArg;
        private static bool? isRedirected;
        #endregion

		/// <summary>
		/// Initializes a new object of type CommandLineParser.
		/// </summary>
		/// <param name="appArgs">The object that contains the application specific command line arguments.</param>
        private CommandLineParser (object appArgs) {
            if (appArgs == null) {
                throw new ArgumentNullException("appArgs");
            }

            foreach (FieldInfo prop in appArgs.GetType().GetFields()) {
                if (prop.IsStatic || prop.IsInitOnly || prop.IsLiteral)
                    continue;

                CommandLineArgument arg = prop.GetValue(appArgs) as CommandLineArgument;
                if (arg != null) {
                    Add(arg);
                }
            }

            ScreenWidth = GetConsoleWindowWidth();
        }


        private void Add(CommandLineArgument item) {
            if (item == null) {
                throw new ArgumentNullException("item");
            }
            if (string.IsNullOrEmpty(item.LongName)) {
                throw new ArgumentNullException("LongName");
            }

            // You cannot change the argument long-name once added to the list
            if (longNameDict.ContainsKey(item.LongName)) {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                          "Argument '{0}' has already been defined.",
                                                          item.LongName));
            } else {
                longNameDict.Add(item.LongName, item);
            }

            // As a convenience, automatically pull the short name from the 
            // first character of the LongName, if necessary.
            if (!item.NoShortName && !item.HasShortName && !item.IsDefault) {
                string initial = item.LongName.Substring(0, 1);
                if (!shortNameDict.ContainsKey(initial)) {
                    item.ShortName = initial;
                }
            }

            // You cannot change the short-name (which is optional) once added to the list
            if (item.HasShortName) {
                if (shortNameDict.ContainsKey(item.ShortName)) {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                              "Argument short name '{0}' has already been defined.",
                                                              item.ShortName));
                } else {
                    shortNameDict.Add(item.ShortName, item);
                }
            }
        }

        /// <summary>
        /// Returns the CommandLineArgument object that represents the command line argument marked as the default. This is the command line argument out of all the command line arguments defined in the application that has the IsDefault property marked to true. This may return null if there is no default command line argument.
        /// </summary>
        /// <value>
        /// The CommandLineArgument object that represents the command line argument marked as the default. This may return null if there is no default command line argument.
        /// </value>
        public CommandLineArgument GetDefault {
            get {
                if (defaultCmdLineArg == null) {
                    foreach (CommandLineArgument arg in longNameDict.Values) {
                        if (arg.IsDefault) {
                            if (defaultCmdLineArg != null) {
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                                                    "Argument '{0}' and '{1}' are both defined as default arguments.",
                                                                    defaultCmdLineArg.LongName,
                                                                    arg.LongName));
                            }
                            defaultCmdLineArg = arg;
                        }
                    }
                }
                return defaultCmdLineArg;
            }
        }

        /// <summary>
        /// Returns the CommandLineArgument object with the specified name.
        /// </summary>
        /// <param name="argName">The name of the command line argument. The name can be the short name or the long name.</param>
        /// <value>
        /// The CommandLineArgument object with the specified name. This may return null if there is no argument with the specified name.
        /// </value>
        public CommandLineArgument this[string argName] {
            get {
                CommandLineArgument arg;
                if (!shortNameDict.TryGetValue(argName, out arg)) {
                    longNameDict.TryGetValue(argName, out arg);
                }
                if (arg is GroupArgument)
                    arg = null;

                return arg;
            }
        }

        /// <summary>
        /// Prints the specified exception to the console in red.
        /// </summary>
        /// <param name="ex">The exception that is to be printed to the console.</param>
        /// <returns>null if the exception is null; the string that was printed to the console.</returns>
        public static string DisplayError (Exception ex) {
            string error = ex.Message;
            while (ex.InnerException != null) {
                error += "\n>> "+ex.InnerException.Message;
                ex = ex.InnerException;
            }
            WriteLine(ConsoleColor.Red,error);
            return error;
        }

        /// <summary>
        /// Prints the application version information to the console.
        /// </summary>
        /// <param name="defaultTitle">The title to print if one is not defined in the application.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The argument is not meant to be null. Sanity checks allow you to debug more efficiently.")]
        public static void PrintVersion(string defaultTitle) {
            PrintVersion(defaultTitle, string.Empty);
        }

        /// <summary>
        /// Prints the application version information to the console.
        /// </summary>
        /// <param name="defaultTitle">The title to print if one is not defined in the application.</param>
        /// <param name="description">The description content to print.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The argument is not meant to be null. Sanity checks allow you to debug more efficiently.")]
        public static void PrintVersion(string defaultTitle, string description) {
            Assembly assembly = Assembly.GetExecutingAssembly();

            // Starting with the title,
            string title = string.Empty;
            AssemblyTitleAttribute attribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute)) as AssemblyTitleAttribute;
            if (attribute != null) {
                title = attribute.Title;
            } else {
                title = defaultTitle;
            }

            // then the product version,
            string productVersion = string.Empty;
            AssemblyProductVersionAttribute pvAttribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductVersionAttribute)) as AssemblyProductVersionAttribute;
            if (pvAttribute != null) {
                productVersion = pvAttribute.ProductVersion;
            }

            // the file version in parentheses,
            string version = assembly.GetName().Version.ToString();
            AssemblyFileVersionAttribute fileAttribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
            if (fileAttribute != null) {
                version = fileAttribute.Version;
            }

            // build type (e.g. debug),
            string configuration = string.Empty;
            AssemblyConfigurationAttribute configurationAttribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyConfigurationAttribute)) as AssemblyConfigurationAttribute;
            if (configurationAttribute != null) {
                configuration = configurationAttribute.Configuration;
            }

            // and the copyright info below.
            string copyright = string.Empty;
            AssemblyCopyrightAttribute copyrightAttribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute)) as AssemblyCopyrightAttribute;
            if (copyrightAttribute != null) {
                copyright = copyrightAttribute.Copyright;
            }

            bool isParenthesesNeeded = false;
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(title)) {
                sb.Append(title);
                sb.Append(' ');
            }
            if (!string.IsNullOrEmpty(productVersion)) {
                sb.Append(productVersion);
                sb.Append(' ');
            }
            if (sb.Length > 0) {
                isParenthesesNeeded = true;
                sb.Append('(');
            }
            sb.Append(version);
            if (!string.IsNullOrEmpty(configuration)) {
                sb.Append(' ');
                sb.Append(configuration);
            }
            if (isParenthesesNeeded) {
                sb.Append(')');
            }
            if (!string.IsNullOrEmpty(copyright)) {
                sb.AppendLine();
                sb.Append(copyright);
            }
            Console.WriteLine(sb.ToString());
            Console.WriteLine();
            if (!string.IsNullOrEmpty(description)) {
                WriteLine(description, DefaultBlockIndent, DefaultBlockIndent);
                Console.WriteLine();
            }
        }

        //
        // Word wrap and set indentation
        //

        /// <summary>
        /// Writes the specified string value, followed by the current line terminator, to the standard output stream.
        /// </summary>
        /// <param name="line">The value to write. This method uses a default indentation as the 
        /// firstIndent and blockIndent values if either string availability in the language or 
        /// non-CLS compliance is a concern.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "No need to flag null exception, fail silently.")]
        public static void WriteLine (string line) {
            WriteLine(line, 0, DefaultBlockIndent);
        }

        /// <summary>
        /// Writes the specified string value, followed by the current line terminator, to the standard output stream using the specified color unless stdout has been redirected.
        /// </summary>
        /// <param name="color">The color to print the line in.</param>
        /// <param name="line">The value to write.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "No need to flag null exception, fail silently.")]
        public static void WriteLine(ConsoleColor color, string line) {
            WriteLine(color, line, 0, DefaultBlockIndent);
        }

        /// <summary>
        /// Writes the specified string value, followed by the current line terminator, to the standard output stream. 
        /// If the current cursor position plus the length of the line would exceed the screen width, the output will 
        /// be wrapped with new block of text maintaining the specified block indentation.
        /// </summary>
        /// <param name="line">The value to write.</param>
        /// <param name="firstIndent">The indentation of the first line.</param>
        /// <param name="blockIndent">The indentation of the block of lines.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "No need to flag null exception, fail silently.")]
        public static void WriteLine (string line, int firstIndent, int blockIndent) {
            WriteLine(Console.ForegroundColor, line, firstIndent, blockIndent);
        }

        /// <summary>
        /// Writes the specified string value, followed by the current line terminator, to the standard output stream using the specified color unless stdout has been redirected. 
        /// If the current cursor position plus the length of the line would exceed the screen width, the output will 
        /// be wrapped with new block of text maintaining the specified block indentation.
        /// </summary>
        /// <param name="color">The color to print the line in.</param>
        /// <param name="line">The value to write.</param>
        /// <param name="firstIndent">The indentation of the first line.</param>
        /// <param name="blockIndent">The indentation of the block of lines.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "No need to flag null exception, fail silently.")]
        public static void WriteLine(ConsoleColor color, string line, int firstIndent, int blockIndent) {
            // Output "null" as nothing at all.
            if (string.IsNullOrEmpty(line)) {
                Console.WriteLine();
                return;
            }
            StringBuilder sb = new StringBuilder();

            // Account for console window size but subtract 1 for cursor
            int length = GetConsoleWindowWidth() - 1;
            if (length <= blockIndent) {
                length = DefaultScreenWidth;
            }

            // Wrap the text
            for (int srcIdx = 0; srcIdx < line.Length; ) {
                int lineLength = length;
                if (srcIdx != 0) {
                    sb.AppendLine();
                    sb.Append(' ', blockIndent);
                    lineLength -= blockIndent;
                } else if (firstIndent != 0) {
                    sb.Append(' ', firstIndent);
                    lineLength -= firstIndent;
                }

                // Find first occurrence
                int appendLength = line.Length - srcIdx;
                int r = line.IndexOf('\r', srcIdx, appendLength);
                int n = line.IndexOf('\n', srcIdx, appendLength);

                // Take the first occurrence
                int firstLine = r > 0 && r < n ? r : n;
                if(firstLine>=srcIdx) {
                    appendLength = firstLine - srcIdx;
                }

                // If it's too big, find the last space
                if (appendLength > lineLength) {
                    firstLine = line.LastIndexOf(' ', srcIdx + lineLength, lineLength);
                    if(firstLine>srcIdx) {
                        appendLength = firstLine - srcIdx;
                    }
                }

                sb.Append(line, srcIdx, appendLength);
                if (appendLength == 0) {
                    // In case we're stuck in a loop
                    appendLength = 1;
                }
                srcIdx += appendLength;

                while (srcIdx < line.Length && char.IsWhiteSpace(line, srcIdx)) {
                    // Break on newlines only since we want to reuse spaces
                    if (line[srcIdx] == '\n') {
                        srcIdx++;
                        break;
                    }
                    srcIdx++;
                }
            }

            ConsoleColor oldColor = Console.ForegroundColor;
            Console.ForegroundColor = color;
            Console.WriteLine(sb.ToString());
            Console.ForegroundColor = oldColor;
        }

        //
        // Parsing
        //

        /// <summary>
        /// Parses the specified argument values for known command line arguments and sets the application specific property values contained in the specified object.
        /// </summary>
        /// <param name="defaultTitle">The title to print if one is not defined in the application.</param>
        /// <param name="args">The array of arguments that was passed into the Main method of the application.</param>
        /// <param name="appArgs">The object that contains the application specific command line arguments.</param>
        /// <returns>true if the arguments are valid; false if there was an error.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "The argument is not meant to be null. Sanity checks allow you to debug more efficiently.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The argument is not meant to be null. Sanity checks allow you to debug more efficiently.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose parser.")]
        public static bool Parse (string defaultTitle, string[] args, object appArgs) {
            CommandLineParser parser = new CommandLineParser(appArgs);
            parser.DefaultTitle = defaultTitle;
            return parser.Parse(args);
        }

        /// <summary>
        /// Parses the specified argument values for known command line arguments and sets the application specific property values contained in the specified object.
        /// </summary>
        /// <param name="defaultTitle">The title to print if one is not defined in the application. This
        /// is used for display only.</param>
        /// <param name="description">The description to print with description only.</param>
        /// <param name="args">The array of arguments that was passed into the Main method of the application.</param>
        /// <param name="appArgs">The object that contains the application specific command line arguments.</param>
        /// <returns>true if the arguments are valid; false if there was an error.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3", Justification = "The argument is not meant to be null. Sanity checks allow you to debug more efficiently.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "The argument is not meant to be null. Sanity checks allow you to debug more efficiently.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose parser.")]
        public static bool Parse (string defaultTitle, string description, string[] args, object appArgs) {
            CommandLineParser parser = new CommandLineParser(appArgs);
            parser.DefaultTitle = defaultTitle;
            parser.Description = description;
            return parser.Parse(args);
        }

        /// <summary>
        /// Parses the specified argument values for known command line arguments and sets the application specific property values contained in the specified object.
        /// </summary>
        /// <param name="defaultTitle">The title to print if one is not defined in the application. This
        /// is used for non-error display only.</param>
        /// <param name="args">The array of arguments that was passed into the Main method of the application.</param>
        /// <param name="appArgs">The object that contains the application specific command line arguments.</param>
        /// <param name="screenWidth">The width of the console window text area.</param>
        /// <returns>true if the arguments are valid; false if there was an error.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "The argument is not meant to be null. Sanity checks allow you to debug more efficiently.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The argument is not meant to be null. Sanity checks allow you to debug more efficiently.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose parser.")]
        public static bool Parse (string defaultTitle, string[] args, object appArgs, int screenWidth) {
            CommandLineParser parser = new CommandLineParser(appArgs);
            parser.DefaultTitle = defaultTitle;
            parser.ScreenWidth = screenWidth;
            return parser.Parse(args);
        }

        /// <summary>
        /// Parses the specified argument values for known command line arguments and sets the application specific property values contained in the specified object.
        /// </summary>
        /// <param name="defaultTitle">The title to print if one is not defined in the application. This
        /// is used for non-error display only. By default, the title uses the AssemblyTitle attribute
        /// from the application's AssemblyInfo.cs</param>
        /// <param name="description">The description to print with description only.</param>
        /// <param name="args">The array of arguments that was passed into the Main method of the application.</param>
        /// <param name="appArgs">The object that contains the application specific command line arguments.</param>
        /// <param name="screenWidth">The width of the console window text area.</param>
        /// <returns>true if the arguments are valid; false if there was an error.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3", Justification = "The argument is not meant to be null. Sanity checks allow you to debug more efficiently.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2", Justification = "The argument is not meant to be null. Sanity checks allow you to debug more efficiently.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No need to dispose parser.")]
        public static bool Parse (string defaultTitle, string description, string[] args, object appArgs, int screenWidth) {
            CommandLineParser parser = new CommandLineParser(appArgs);
            parser.DefaultTitle = defaultTitle;
            parser.Description = description;
            parser.ScreenWidth = screenWidth;
            return parser.Parse(args);
        }

        /// <summary>
        /// Parses the specified argument values for known command line arguments and sets the application specific property values contained in the specified object.
        /// </summary>
        /// <param name="args">The array of arguments that was passed into the Main method of the application.</param>
        /// <returns>true if the arguments are valid; false if there was an error.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Want to print error stack then show usage and return back empty handed.")]
        private bool Parse(string[] args) {
            string[] splitArgs;
            string argName;
            string argValue;
            try {
                foreach (string arg in args) {
                    if (arg.StartsWith("-", StringComparison.OrdinalIgnoreCase) || arg.StartsWith("/", StringComparison.OrdinalIgnoreCase)) {
                        splitArgs = arg.Substring(1).Split(new char[] { ':' }, 2);
                        argName = splitArgs[0];

                        // replicate foo:- as a minus sign for "off" since /foo:- looks funny
                        if (argName.EndsWith("-", StringComparison.OrdinalIgnoreCase)) {
                            argName = argName.Remove(argName.Length - 1);
                            argValue = "False";
                        }
                        // Any expression in the form /argName:value will split into two strings { '/argName', 'value' }, so 
                        // two things are expected.  If there is no Value, just replicate true/false switches where 
                        // we just provide the argName. 
                        else {
                            argValue = splitArgs.Length > 1 ? splitArgs[1] : null;
                        }

                        if (String.Equals(argName, "?", StringComparison.OrdinalIgnoreCase) ||
                            String.Equals(argName, "HELP", StringComparison.OrdinalIgnoreCase)) {
                            DisplayHelp();
                            return false;
                        }

                        CommandLineArgument cmdLineArg = this[argName];

                        // We could not match the argument name to a property in the specified type, so
                        // just display help and fail
                        if (cmdLineArg == null) {
                            WriteLine(ConsoleColor.Red, string.Format(CultureInfo.CurrentCulture, "Unrecognized command line argument '{0}'.", argName));
                            DisplayHelp();
                            return false;
                        }
                        cmdLineArg.SetValue(argValue);
                    } else if (arg.StartsWith("@", StringComparison.OrdinalIgnoreCase)) {
                        // See if the argument is a response file. Response file expansion is recursive.
                        if (!Parse(ReadResponseFile(arg.Substring(1)))) {
                            return false;
                        }
                    } else {
                        // If there's no '-' or '/', then it's assumed we are dealing with the default argument value.
                        // However if we have not identified a default argument, then just display help and fail
                        CommandLineArgument cmdLineArg = GetDefault;
                        if (cmdLineArg == null) {
                            WriteLine(ConsoleColor.Red, string.Format(CultureInfo.CurrentCulture, "Unrecognized command line argument '{0}'.", arg));
                            DisplayHelp();
                            return false;
                        }
                        cmdLineArg.SetValue(arg);
                    }
                }

                bool isOverrideRequired = false;
                foreach (CommandLineArgument cmdLineArg in this) {
                    if (cmdLineArg.OverrideRequiredArgs && cmdLineArg.HasValue) {
                        BooleanArgument bo = cmdLineArg as BooleanArgument;
                        if (bo == null || bo.Value) {
                            isOverrideRequired = true;
                            break;
                        }
                    }
                }
                foreach (CommandLineArgument cmdLineArg in this) {
                    cmdLineArg.Validate(isOverrideRequired);
                }
            } catch (Exception ex) {
                WriteLine(ConsoleColor.Red, ex.Message);
                Console.WriteLine();
                DisplayHelp();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Expands the arguments from a single file for easy reference.
        /// </summary>
        /// <param name="fileName">The file's name</param>
        /// <returns>list of lines in the file excluding empty lines and lines beginning with '#'</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "false positive")]
        private static string[] ReadResponseFile (string fileName) {
            List<string> lines = new List<string>();
            using (StreamReader sr = new StreamReader(fileName)) {
                while (!sr.EndOfStream) {
                    string line = sr.ReadLine().Trim();
                    if (!string.IsNullOrEmpty(line) && line[0] != '#') {
                        lines.Add(line);
                    }
                }
            }
            return lines.ToArray();
        }

        /// <summary>
        /// Collection of help string and syntax.
        /// </summary>
        private struct ArgumentHelpString {
            public string Syntax { get; set; }
            public string HelpText { get; set; }
        }

        /// <summary>
        /// Prints the help information for all defined command line arguments, marked with HiddenAttribute = false
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Least surprise semantics")]
        private void DisplayHelp () {
            try {
                int    prevCursorTop = Console.CursorTop;

                PrintVersion(DefaultTitle, Description);
                int lineCount = Console.CursorTop - prevCursorTop;

                // Compute the longest argument syntax
                int longestSyntax = 0;
                List<ArgumentHelpString> items = new List<ArgumentHelpString>();
                foreach (CommandLineArgument cmdLineArg in longNameDict.Values) {
                    if (cmdLineArg.IsHidden) { continue; }
                    
                    ArgumentHelpString helpArg = new ArgumentHelpString();
                    if (cmdLineArg.IsDefault) {
                        helpArg.Syntax = string.Format(CultureInfo.CurrentCulture, "<{0}>", cmdLineArg.LongName);
                    } else {
                        helpArg.Syntax = cmdLineArg.GetHelpSyntax();
                    }
                    if (helpArg.Syntax.Length > longestSyntax) {
                        longestSyntax = helpArg.Syntax.Length;
                    }

                    StringBuilder argHelp = new StringBuilder(cmdLineArg.GetHelpText());
                    if (!string.IsNullOrEmpty(cmdLineArg.GetHelpDefaultValue())) {
                        argHelp.AppendFormat(" Default value:'{0}'", cmdLineArg.GetHelpDefaultValue());
                    }
                    if (cmdLineArg.HasShortName) {
                        argHelp.AppendFormat(" (short form /{0})", cmdLineArg.ShortName);
                    }

                    helpArg.HelpText = argHelp.ToString();
                    items.Add(helpArg);
                }

                ArgumentHelpString helpSwitch = new ArgumentHelpString();
                helpSwitch.Syntax = "/?, /help";
                if (helpSwitch.Syntax.Length > longestSyntax) {
                    longestSyntax = helpSwitch.Syntax.Length;
                }
                helpSwitch.HelpText = "Print this help message.";
                items.Add(helpSwitch);

                ArgumentHelpString responseFile = new ArgumentHelpString();
                responseFile.Syntax = "@<file>";
                if (responseFile.Syntax.Length > longestSyntax) {
                    longestSyntax = responseFile.Syntax.Length;
                }
                responseFile.HelpText = "Use the specified file to provide additional input arguments. The file should contain one argument per line. Comment lines start with the '#' character.";
                items.Add(responseFile);

                // Figure out what the width should be
                int fullWidth = ScreenWidth == 0 ? DefaultScreenWidth : ScreenWidth;
                if (fullWidth < MinScreenWidth) {
                    fullWidth = MinScreenWidth;
                }

                // Does the terminal size provide enough space for a 2-column display?
                int charsForSyntax = longestSyntax  + SpacesBeforeHelpText;
                if(fullWidth < charsForSyntax + MinCharsForHelpText) {
                    charsForSyntax = MinCharsForSyntax;
                }

                // Account for console window size
                int width = fullWidth - charsForSyntax - 1;

                StringBuilder msg = new StringBuilder();
                foreach (ArgumentHelpString item in items) {
                    int  lineLength = item.Syntax.Length;
                    msg.Append(item.Syntax);
                    if (item.Syntax.Contains(Environment.NewLine)) {
                        lineCount++;
                    }
                    if (lineLength >= charsForSyntax) {
                        if (!DisplayHelpAppendLine(msg, ref lineCount)) return;
                        lineLength = 0;
                    }

                    foreach (string desc in item.HelpText.Split('\n')) {
                        if (string.IsNullOrEmpty(desc)) {
                            if (!DisplayHelpAppendLine(msg, ref lineCount)) return;
                            continue;
                        }
                        for (int i = 0; i < desc.Length; ) {
                            msg.Append(' ', charsForSyntax - lineLength);
                            lineLength = charsForSyntax;

                            // If what's left is too long...
                            int appendLength = desc.Length - i;
                            if (appendLength > width) {
                                int blankSpaceLoc = desc.LastIndexOf(' ', i + width, width);
                                if (blankSpaceLoc > i) {
                                    appendLength = blankSpaceLoc - i;
                                }
                            }
                            msg.Append(desc, i, appendLength);
                            if (!DisplayHelpAppendLine(msg, ref lineCount)) return;
                            lineLength = 0;
                            i += appendLength;
                            while (i < desc.Length && desc[i] == ' ') i++;
                        }
                    }
                }
                Console.WriteLine(msg.ToString());
            } catch {
            }
        }

        /// <summary>
        /// Appends a newline character to the current string builder content, followed by a prompt if the 
        /// line count limit is reached. If the prompt is displayed (the thrown away by the caller), the 
        /// incoming string builder content is also flushed(written to console) and the cumulative line count 
        /// reset.
        /// </summary>
        /// <param name="msg">The string builder containing the content to be output.. By reference.</param>
        /// <param name="lineCount">The cumulative output line count reached so far. By reference.</param>
        /// <returns>Depending on whether the user pressed ESC key if the line cunt limit is reached - if
        /// the limit has not been reached, always returns true; otherwise return true unless the user 
        /// has pressed the ESC key to terminate the output (which should be thrown away by the caller).
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "OSIsoft.CommandLine.CommandLineParser.IsConsoleRedirected", Justification = "Correctly handled")]
        private static bool DisplayHelpAppendLine(StringBuilder msg, ref int lineCount) {
            lineCount++;
            msg.AppendLine();
            if(!IsConsoleRedirected() && lineCount >= Console.WindowHeight - 3) {
                const  string MoreHelpPrompt = "(press any key to continue, ESC to exit)";
                Console.WriteLine(msg.ToString());
                Console.Write(MoreHelpPrompt);
                var  cki = Console.ReadKey(false);
                Console.CursorLeft = 0;
                Console.Write(new String(' ', MoreHelpPrompt.Length+1));
                Console.CursorLeft = 0;
                msg.Length = 0;
                lineCount = 0;
                return cki.Key != ConsoleKey.Escape;
            }
            return true;
        }

        /// <summary>
        /// Determines if Console stdout has been redirected.
        /// </summary>
        /// <returns>true if stdout has been redirected; false, otherwise.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Null is valid output for this method, no other indication of failure available.")]
        private static bool IsConsoleRedirected() {
            if (!isRedirected.HasValue) {
                try {
                    bool b = Console.CursorVisible;
                    isRedirected = false;
                } catch {
                    isRedirected = true;
                }
            }
            return isRedirected.Value;
        }

        /// <summary>
        /// Determines the visible width of the console window.
        /// </summary>
        /// <returns>The number of columns visible in the console window, or the default screen width if it is not available.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Null is valid output for this method, no other indication of failure available.")]
        private static int GetConsoleWindowWidth() {
            try {
                return Console.WindowWidth;
            } catch {
                // In case Console.WindowWidth is not available such as when the output is redirected
                return DefaultScreenWidth;
            }
        }

        #region IEnumerable<CommandLineArg> Members

        /// <summary>
        /// IEnumerable provider.
        /// </summary>
        /// <returns>CommandLineArgument enumerator.</returns>
        public IEnumerator<CommandLineArgument> GetEnumerator () {
            foreach (CommandLineArgument arg in longNameDict.Values) {
                yield return arg;
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// IEnumerable provider, obsolete.
        /// </summary>
        /// <returns>Object enumerator.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Explicitly undocumented and deprecated. No point in limiting access in derived classes.")]
        IEnumerator IEnumerable.GetEnumerator() {
            return longNameDict.Values.GetEnumerator();
        }

        #endregion
    }
}
