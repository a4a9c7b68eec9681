/*
 * Turns an arguments object into a command-line parser and applies a string array to it. The
 * private constructor registers, by reflection, every CommandLineArgument held in the object's
 * public instance fields, indexed case-insensitively by long and short name. Parse then reads each
 * token: "-" or "/" switches set a named argument, "@file" feeds the file's lines through the same
 * parser, and any other token goes to the single default argument. After that, an override check
 * decides whether required arguments may be missing, and each argument is validated. Errors and
 * help requests print in red and show help, wrapped to the console and paged on an interactive
 * console.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Enumeration walks longNameDict.Values, so each registered argument is visited once,
    /// including default and group arguments that the indexer hides; Parse relies on this for the
    /// override check and for validation.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    internal sealed class CommandLineParser : IEnumerable<CommandLineArgument>
    {
        /// <summary>
        /// One help row, holding the left-column syntax and the right-column description;
        /// DisplayHelp collects every row first so the syntax column can be sized to the widest
        /// entry before any layout.
        /// </summary>
        struct ArgumentHelpString
        {
            public string Syntax { get; set; }
            public string HelpText { get; set; }
        }

        /// <summary>
        /// Indent for WriteLine continuation lines and for the description block under the version
        /// banner.
        /// </summary>
        public const int DefaultBlockIndent = 4;
        /// <summary>
        /// Fallback width used when the console width cannot be read, when a caller passes a screen
        /// width of 0, and when the console is too narrow for the block indent.
        /// </summary>
        const int DefaultScreenWidth = 80;
        /// <summary>
        /// Syntax column width used when the widest syntax plus MinCharsForHelpText does not fit;
        /// syntax entries of 5 or more characters then sit on their own row, and help text starts 5
        /// columns in.
        /// </summary>
        const int MinCharsForSyntax = 5;
        const int SpacesBeforeHelpText = 2;
        const int MinCharsForHelpText = 35;
        /// <summary>
        /// Help layout never uses a width below this, whatever the console or caller reports.
        /// </summary>
        const int MinScreenWidth = 40;

        /// <summary>
        /// Cache filled by GetDefault on its first read; it stays null when no argument is a
        /// default.
        /// </summary>
        CommandLineArgument defaultCmdLineArg;
        /// <summary>
        /// Keys ignore case, so /F and /f reach the same argument; only arguments that end Add with
        /// a short name are stored here.
        /// </summary>
        Dictionary<string, CommandLineArgument> shortNameDict = new Dictionary<string, CommandLineArgument>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Every registered argument, once, under its long name; this feeds enumeration, default
        /// lookup and help output, and Add rejects a second argument whose name differs only in
        /// letter case.
        /// </summary>
        Dictionary<string, CommandLineArgument> longNameDict = new Dictionary<string, CommandLineArgument>(StringComparer.OrdinalIgnoreCase);

        /************************************************/

        string DefaultTitle { get; set; }

        /// <summary>
        /// Printed under the version banner in help; null or empty prints nothing there.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Starts as the console width read in the constructor, and the Parse overloads that take a
        /// width replace it; only DisplayHelp reads it, because WriteLine measures the console
        /// itself.
        /// </summary>
        int ScreenWidth { get; set; }

        /// <summary>
        /// GetFields returns public fields only; of those, only instance fields that are neither
        /// readonly nor const and currently hold a non-null CommandLineArgument are registered, and
        /// the rest are skipped without error. Registration follows GetFields order, which decides
        /// which argument wins an automatic short name.
        /// </summary>
        CommandLineParser(object appArgs)
        {
            if (appArgs == null) { throw new ArgumentNullException("appArgs"); }

            foreach (FieldInfo fi in appArgs.GetType().GetFields())
            {
                if (!fi.IsStatic && !fi.IsInitOnly &&
                    !fi.IsLiteral)
                {
                    CommandLineArgument arg = fi.GetValue(appArgs)
                        as CommandLineArgument;

                    if (arg != null)
                    {
                        Add(arg);
                    }
                }
            }

            ScreenWidth = GetConsoleWindowWidth();
        }

        /// <summary>
        /// Throws for a null item, an empty long name, or a long name already present in any letter
        /// case; an explicit short name that is already taken throws after the long name has been
        /// stored.
        /// </summary>
        void Add(CommandLineArgument item)
        {
            if (item == null) { throw new ArgumentNullException("item"); }
            if (string.IsNullOrEmpty(item.LongName)) { throw new ArgumentNullException("LongName"); }

            if (longNameDict.ContainsKey(item.LongName))
            {
                throw new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture,
                    "Argument '{0}' has already been defined.",
                    item.LongName));
            }

            longNameDict.Add(item.LongName, item);

            // The automatic short name is the first letter of the long name. It goes only to a
            // non-default argument that neither opts out nor already has one, and only if that
            // letter is free. Example: registering Force and then File gives Force "F", and File
            // gets none because the lookup ignores case.
            if (!item.NoShortName && !item.HasShortName && !item.IsDefault)
            {
                string shortKey = item.LongName.Substring(0, 1);
                if (!shortNameDict.ContainsKey(shortKey))
                {
                    item.ShortName = shortKey;
                }
            }

            if (item.HasShortName)
            {
                // A short name already used by another argument, in any letter case, throws.
                if (shortNameDict.ContainsKey(item.ShortName))
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        "Argument short name '{0}' has already been defined.",
                        item.ShortName));
                }

                shortNameDict.Add(item.ShortName, item);
            }
        }

        /// <summary>
        /// Scans all arguments on first use; two defaults throw, which Parse reports as an error
        /// followed by help. When there is no default, the scan runs again on each read and returns
        /// null.
        /// </summary>
        public CommandLineArgument GetDefault
        {
            get
            {
                if (defaultCmdLineArg == null)
                {
                    foreach (CommandLineArgument cmdLineArg in longNameDict.Values)
                    {
                        if (cmdLineArg.IsDefault)
                        {
                            if (defaultCmdLineArg != null)
                            {
                                throw new ArgumentException(string.Format(
                                    CultureInfo.CurrentCulture,
                                    "Argument '{0}' and '{1}' are both defined as default arguments.",
                                    defaultCmdLineArg.LongName, cmdLineArg.LongName));
                            }

                            defaultCmdLineArg = cmdLineArg;
                        }
                    }
                }

                return defaultCmdLineArg;
            }
        }

        /// <summary>
        /// Short names are tried before long names, both ignoring case, so a token that matches one
        /// argument's short name and another's long name resolves to the short one. A GroupArgument
        /// comes back as null, so Parse treats its name as unrecognized.
        /// </summary>
        public CommandLineArgument this[string argName]
        {
            get
            {
                CommandLineArgument argument;

                if (!shortNameDict.TryGetValue(argName, out argument))
                {
                    longNameDict.TryGetValue(argName, out argument);
                }

                if (argument is GroupArgument) { argument = null; }

                return argument;
            }
        }

        /// <summary>
        /// Joins the message of the exception with the message of each inner exception, each inner
        /// one on its own line after "&gt;&gt; ", then prints the result in red through the
        /// wrapping WriteLine and returns it. Example: outer "Load failed" with inner "Not found"
        /// gives "Load failed\n&gt;&gt; Not found".
        /// </summary>
        public static string DisplayError(Exception ex)
        {
            string fullMsg = ex.Message;

            while (ex.InnerException != null)
            {
                fullMsg += ("\n>> " + ex.InnerException.Message);
                ex = ex.InnerException;
            }

            WriteLine(ConsoleColor.Red, fullMsg);

            return fullMsg;
        }

        /// <summary>
        /// Same banner, with no description block.
        /// </summary>
        public static void PrintVersion(string defaultTitle)
        {
            PrintVersion(defaultTitle, string.Empty);
        }

        public static void PrintVersion(string defaultTitle, string description)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            AssemblyName asmName = asm.GetName();

            string title = string.Empty;
            AssemblyTitleAttribute titleAttr = Attribute.GetCustomAttribute(asm, typeof(AssemblyTitleAttribute)) as AssemblyTitleAttribute;
            if (titleAttr != null)
            {
                title = titleAttr.Title;
            }
            else
            {
                // defaultTitle is used only when the title attribute is absent; a title attribute
                // that is present but empty prints no title.
                title = defaultTitle;
            }

            string prodVersion = string.Empty;
            AssemblyProductVersionAttribute prodAttr = Attribute.GetCustomAttribute(asm, typeof(AssemblyProductVersionAttribute)) as AssemblyProductVersionAttribute;
            if (prodAttr != null)
            {
                prodVersion = prodAttr.ProductVersion;
            }

            // The assembly version is the fallback when there is no file version attribute.
            string fileVersion = asmName.Version.ToString();
            AssemblyFileVersionAttribute verAttr = Attribute.GetCustomAttribute(asm, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
            if (verAttr != null)
            {
                fileVersion = verAttr.Version;
            }

            string configuration = string.Empty;
            AssemblyConfigurationAttribute cfgAttr = Attribute.GetCustomAttribute(asm, typeof(AssemblyConfigurationAttribute)) as AssemblyConfigurationAttribute;
            if (cfgAttr != null)
            {
                configuration = cfgAttr.Configuration;
            }

            string copyright = string.Empty;
            AssemblyCopyrightAttribute copyrightAttr = Attribute.GetCustomAttribute(asm, typeof(AssemblyCopyrightAttribute)) as AssemblyCopyrightAttribute;
            if (copyrightAttr != null)
            {
                copyright = copyrightAttr.Copyright;
            }

            bool needsClosingParen = false;
            StringBuilder bldr = new StringBuilder();

            if (!string.IsNullOrEmpty(title))
            {
                bldr.Append(title);
                bldr.Append(' ');
            }

            if (!string.IsNullOrEmpty(prodVersion))
            {
                bldr.Append(prodVersion);
                bldr.Append(' ');
            }

            if (bldr.Length > 0)
            {
                needsClosingParen = true;
                bldr.Append('(');
            }

            bldr.Append(fileVersion);

            if (!string.IsNullOrEmpty(configuration))
            {
                bldr.Append(' ');
                bldr.Append(configuration);
            }

            if (needsClosingParen)
            {
                bldr.Append(')');
            }

            if (!string.IsNullOrEmpty(copyright))
            {
                bldr.AppendLine();
                bldr.Append(copyright);
            }

            Console.WriteLine(bldr.ToString());

            Console.WriteLine();

            if (!string.IsNullOrEmpty(description))
            {
                CommandLineParser.WriteLine(description, DefaultBlockIndent, DefaultBlockIndent);
                Console.WriteLine();
            }
        }

        public static void WriteLine(string line)
        {
            // The first line has no indent, and continuation lines get the default block indent.
            WriteLine(line, 0, DefaultBlockIndent);
        }

        public static void WriteLine(ConsoleColor color, string line)
        {
            WriteLine(color, line, 0, DefaultBlockIndent);
        }

        public static void WriteLine(string line, int firstIndent, int blockIndent)
        {
            // Uses the current foreground color, so the color swap in the last overload changes
            // nothing visible.
            WriteLine(Console.ForegroundColor, line, firstIndent, blockIndent);
        }

        /// <summary>
        /// Builds the whole wrapped text in one buffer, one output line per loop pass, then writes
        /// it in a single call. The first line is indented by firstIndent and later lines by
        /// blockIndent. Breaks fall at embedded line breaks or at the last space that fits, and the
        /// color applies only to that write. Null or empty text prints an empty line.
        /// </summary>
        public static void WriteLine(ConsoleColor color, string line, int firstIndent, int blockIndent)
        {
            if (String.IsNullOrEmpty(line))
            {
                Console.WriteLine();
                return;
            }

            StringBuilder msg = new StringBuilder();
            // One column is held back so text stops short of the console's last column; when the
            // width cannot be read, 80 gives 79.
            int printingWidth = (CommandLineParser.GetConsoleWindowWidth() - 1);
            // Example: a 4-column window gives 3, which is not wider than an indent of 4, so
            // wrapping uses 80 columns.
            if (printingWidth <= blockIndent)
            {
                //don't indent unless the console is wide enough to honor the indent
                printingWidth = DefaultScreenWidth;
            }

            //loop through all characters
            for (int startOfLine = 0; startOfLine < line.Length;)
            {
                int printWrapWidth = printingWidth;
                if (startOfLine != 0)
                {
                    //newline wrapping text
                    msg.AppendLine();
                    msg.Append(' ', blockIndent);
                    printWrapWidth -= blockIndent;
                }
                else if (firstIndent != 0)
                {
                    //the first line in the block
                    msg.Append(' ', firstIndent);
                    printWrapWidth -= firstIndent;
                }

                //default to print wrapping length
                int printLength = line.Length - startOfLine;

                // Only the remaining text is searched. A carriage return serves as the break only
                // when it comes before the line feed, and with no line feed at all nextLineIndex
                // is -1, so all remaining text is a candidate for this line. Example: in
                // "ab\r\ncd" at position 0, the return at 2 beats the feed at 3, so "ab" is
                // printed.
                int indexOfCarriageReturn = line.IndexOf('\r', startOfLine, printLength);
                int indexOfNewLine = line.IndexOf('\n', startOfLine, printLength);
                //reset printLength if there's a newline, otherwise use the default
                int nextLineIndex =
                    (indexOfCarriageReturn > 0 &&
                    indexOfCarriageReturn < indexOfNewLine ?
                        indexOfCarriageReturn :
                        indexOfNewLine);
                if (nextLineIndex >= startOfLine)
                {
                    printLength = nextLineIndex - startOfLine;
                }

                if (printLength > printWrapWidth)
                {
                    // LastIndexOf searches backward over positions start+width down to start+1.
                    // Example: width 10 on "hello world again" finds the space at 5 and prints
                    // "hello". With no space in range, the rest of the text up to the next break
                    // is printed on one line.
                    int beforeNewLineIndex = line.LastIndexOf(' ', startOfLine + printWrapWidth, printWrapWidth);
                    if (beforeNewLineIndex > startOfLine)
                    {
                        //reset printLength so that we don't print partial words
                        printLength = (beforeNewLineIndex - startOfLine);
                    }
                }

                msg.Append(line, startOfLine, printLength);

                // Zero occurs when the remaining text starts with a line break; counting that one
                // character as printed moves past it, so the loop always advances.
                if (printLength == 0)
                {
                    printLength = 1;//don't loop endlessly on long words
                }

                startOfLine += printLength;

                //eat any whitespace at the beginning of the next line if there's a linebreak
                while (startOfLine < line.Length &&
                    char.IsWhiteSpace(line, startOfLine))
                {
                    // Leading whitespace of the next line is skipped only through the first line
                    // feed, so "a\n\nb" still yields an empty row between a and b.
                    char ch = line[startOfLine];
                    if (ch == '\n')
                    {
                        startOfLine++;
                        break;
                    }

                    startOfLine++;
                }
            }

            //set and revet the color
            ConsoleColor currentFgColor = Console.ForegroundColor;
            // The previous color is restored right after the single write.
            Console.ForegroundColor = color;
            Console.WriteLine(msg.ToString());
            Console.ForegroundColor = currentFgColor;
        }

        /// <summary>
        /// Parse the command line arguments using reflection
        /// </summary>
        /// <returns>True if arguments are valid and help was not requested</returns>
        public static bool Parse(string defaultTitle, string[] args, object appArgs)
        {
            // Construction runs outside Parse's error handling, so duplicate names or a null
            // arguments object throw to the caller instead of printing help.
            CommandLineParser parser = new CommandLineParser(appArgs);
            parser.DefaultTitle = defaultTitle;

            return parser.Parse(args);
        }

        /// <summary>
        /// Parse the command line arguments using reflection
        /// </summary>
        /// <returns>True if arguments are valid and help was not requested</returns>
        public static bool Parse(string defaultTitle, string description, string[] args, object appArgs)
        {
            CommandLineParser parser = new CommandLineParser(appArgs);
            parser.DefaultTitle = defaultTitle;
            parser.Description = description;

            return parser.Parse(args);
        }

        /// <summary>
        /// Parse the command line arguments using reflection
        /// </summary>
        /// <returns>True if arguments are valid and help was not requested</returns>
        public static bool Parse(string defaultTitle, string[] args, object appArgs, int screenWidth)
        {
            CommandLineParser parser = new CommandLineParser(appArgs);
            parser.DefaultTitle = defaultTitle;
            // The width affects only the help layout.
            parser.ScreenWidth = screenWidth;

            return parser.Parse(args);
        }

        /// <summary>
        /// Parse the command line arguments using reflection
        /// </summary>
        /// <returns>True if arguments are valid and help was not requested</returns>
        public static bool Parse(string defaultTitle, string description, string[] args, object appArgs, int screenWidth)
        {
            CommandLineParser parser = new CommandLineParser(appArgs);
            parser.DefaultTitle = defaultTitle;
            parser.Description = description;
            parser.ScreenWidth = screenWidth;

            return parser.Parse(args);
        }

        /// <summary>
        /// Parse the command line arguments
        /// </summary>
        /// <returns>True if arguments are valid and help was not requested</returns>
        bool Parse(string[] args)
        {
            // Every failure inside lands in the catch below, whether it comes from value
            // conversion, a duplicate default, an unreadable response file or validation; the
            // catch prints the message and help and returns false.
            try
            {
                foreach (string arg in args)
                {
                    //first check for a switch
                    if (arg.StartsWith("-", StringComparison.OrdinalIgnoreCase) ||
                        arg.StartsWith("/", StringComparison.OrdinalIgnoreCase))
                    {
                        // Splits at the first colon only: "/out:C:\x" gives name "out" and value
                        // "C:\x", while "/force" gives value null.
                        string[] nameVal = arg.Substring(1).Split(new char[] { ':' }, 2);
                        string argName = nameVal[0];
                        string argVal = (nameVal.Length > 1 ? nameVal[1] : null);

                        // Example: "/force-" becomes name "force" with value "False", replacing
                        // any value written after a colon.
                        if (argName.EndsWith("-", StringComparison.OrdinalIgnoreCase))
                        {
                            //handle -NoArg form
                            argName = argName.Remove((argName.Length - 1));
                            argVal = false.ToString();
                        }

                        // Help is checked before lookup and ends processing, so later tokens are
                        // ignored and nothing is validated.
                        if (string.Equals(argName, "?", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(argName, "HELP", StringComparison.OrdinalIgnoreCase))
                        {
                            //write out help
                            this.DisplayHelp();
                            return false;
                        }

                        CommandLineArgument cmdLineArg = this[argName];

                        if (cmdLineArg == null)
                        {
                            //invalid format
                            WriteLine(ConsoleColor.Red, string.Format(
                                CultureInfo.CurrentCulture,
                                "Unrecognized command line argument '{0}'.",
                                argName));
                            this.DisplayHelp();
                            return false;
                        }

                        // Converting the text is left to the argument, and any exception it raises
                        // reaches the catch.
                        cmdLineArg.SetValue(argVal);
                    }
                    //then for a response file
                    else if (arg.StartsWith("@", StringComparison.OrdinalIgnoreCase))
                    {
                        // The file's lines are parsed by this same parser and set the same
                        // arguments. The nested call runs the override check and validation over
                        // every argument when its lines end, before the tokens after the @ token
                        // here are read. On failure it has already shown help.
                        if (!this.Parse(ReadResponseFile(arg.Substring(1))))
                        {
                            return false;
                        }
                    }
                    //then try to set the default
                    else
                    {
                        // Each bare token goes to the single default argument, and several bare
                        // tokens each call SetValue on it.
                        CommandLineArgument cmdLineArg = this.GetDefault;

                        if (cmdLineArg == null)
                        {
                            WriteLine(ConsoleColor.Red, string.Format(
                                CultureInfo.CurrentCulture,
                                "Unrecognized command line argument '{0}'.",
                                arg));
                            this.DisplayHelp();
                            return false;
                        }

                        cmdLineArg.SetValue(arg);
                    }
                }

                //if any of the args wants to override mandatory args
                //then set the override flag on the rest
                bool overrideRequiredArgs = false;

                foreach (CommandLineArgument argument in this)
                {
                    // An argument with OverrideRequiredArgs that received a value turns the
                    // override on, unless it is a BooleanArgument whose value is false. Example: a
                    // Boolean switch given as "/name-" is false, so required arguments are still
                    // enforced.
                    if (argument.OverrideRequiredArgs &&
                        argument.HasValue)
                    {
                        BooleanArgument boolArg = argument as BooleanArgument;

                        //only boolean args support values
                        if ((boolArg == null) || boolArg.Value)
                        {
                            overrideRequiredArgs = true;
                            break;
                        }
                    }
                }

                //validate that the required args have been provided
                foreach (CommandLineArgument argument in this)
                {
                    // Every argument is validated with the override flag, after all tokens have
                    // been applied.
                    argument.Validate(overrideRequiredArgs);
                }
            }
            catch (Exception ex)
            {
                // Only the top-level message is shown, without the inner-exception chain that
                // DisplayError adds.
                WriteLine(ConsoleColor.Red, ex.Message);
                Console.WriteLine();
                this.DisplayHelp();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each trimmed line that is not empty and does not start with '#' becomes one whole token,
        /// spaces included: "  /out:a b.txt " yields "/out:a b.txt". A missing file throws from the
        /// StreamReader.
        /// </summary>
        static string[] ReadResponseFile(string fileName)
        {
            List<string> args = new List<string>();

            using (StreamReader reader = new StreamReader(fileName))
            {
                while (!reader.EndOfStream)
                {
                    string line = reader.ReadLine().Trim();

                    //ignore empty lines and comment lines
                    if (!string.IsNullOrEmpty(line) &&
                        (line[0] != '#'))
                    {
                        args.Add(line);
                    }
                }
            }

            return args.ToArray();
        }

        /// <summary>
        /// Prints the banner, then one row per visible argument plus fixed rows for help and
        /// response files. Rows use a syntax column sized to the widest entry and a wrapped
        /// description column. Each row end passes through DisplayHelpAppendLine, which pages the
        /// output on an interactive console.
        /// </summary>
        void DisplayHelp()
        {
            try
            {
                int currentCursorRow = Console.CursorTop;
                PrintVersion(this.DefaultTitle, this.Description);
                // currentCursorRow now holds the number of rows the banner used, so paging counts
                // them against the first screen.
                currentCursorRow = (Console.CursorTop - currentCursorRow);

                int maxSyntaxLength = 0;

                List<ArgumentHelpString> helpStrings = new List<ArgumentHelpString>();

                foreach (CommandLineArgument argument in this.longNameDict.Values)
                {
                    if (!argument.IsHidden)
                    {
                        ArgumentHelpString helpString = new ArgumentHelpString();

                        if (argument.IsDefault)
                        {
                            // The default argument is shown as "<LongName>" instead of its own
                            // syntax.
                            helpString.Syntax = string.Format(
                                CultureInfo.CurrentCulture,
                                "<{0}>",
                                argument.LongName);
                        }
                        else
                        {
                            helpString.Syntax = argument.GetHelpSyntax();
                        }

                        if (helpString.Syntax.Length > maxSyntaxLength)
                        {
                            maxSyntaxLength = helpString.Syntax.Length;
                        }

                        StringBuilder helpMessage = new StringBuilder(argument.GetHelpText());
                        if (!string.IsNullOrEmpty(argument.GetHelpDefaultValue()))
                        {
                            helpMessage.AppendFormat(" Default value:'{0}'",
                                argument.GetHelpDefaultValue());
                        }

                        if (argument.HasShortName)
                        {
                            helpMessage.AppendFormat(" (short form /{0})",
                                argument.ShortName);
                        }
                        helpString.HelpText = helpMessage.ToString();
                        helpStrings.Add(helpString);
                    }
                }

                ArgumentHelpString help;

                //process help
                help = new ArgumentHelpString();
                help.Syntax = "/?, /help";
                if (help.Syntax.Length > maxSyntaxLength)
                {
                    maxSyntaxLength = help.Syntax.Length;
                }
                help.HelpText = "Print this help message.";
                helpStrings.Add(help);

                //process response file
                help = new ArgumentHelpString();
                help.Syntax = "@<file>";
                if (help.Syntax.Length > maxSyntaxLength)
                {
                    maxSyntaxLength = help.Syntax.Length;
                }
                help.HelpText = "Use the specified file to provide additional input arguments. " +
                    "The file should contain one argument per line. Comment lines start with the '#' character.";
                helpStrings.Add(help);

                // Example: width 80 with a widest syntax of 18 gives a column of 20. Because 80 is
                // at least 20 + 35, the column stays, and help text gets 80 - 21 = 59 characters.
                // At width 40 the same rows fall back to a column of 5 and 34 characters of text.
                int usableScreenWidth =
                    ((this.ScreenWidth == 0) ?
                        DefaultScreenWidth :
                        this.ScreenWidth);

                if (usableScreenWidth < MinScreenWidth)
                {
                    usableScreenWidth = MinScreenWidth;
                }

                int syntaxWidth = (maxSyntaxLength + SpacesBeforeHelpText);

                if (usableScreenWidth < (syntaxWidth + MinCharsForHelpText))
                {
                    syntaxWidth = MinCharsForSyntax;
                }

                int helpMsgWidth = (usableScreenWidth - (syntaxWidth + 1)); //leave space at the end of a full line

                StringBuilder msg = new StringBuilder();
                int syntaxLength;

                foreach (ArgumentHelpString helpString in helpStrings)
                {
                    syntaxLength = helpString.Syntax.Length;

                    msg.Append(helpString.Syntax);

                    // A syntax string containing a line break takes an extra screen row, which is
                    // counted here for paging.
                    if (helpString.Syntax.Contains(Environment.NewLine))
                    {
                        ++currentCursorRow;
                    }

                    // A syntax as wide as the column leaves no gap, so its help text starts on the
                    // next row, padded from column 0.
                    if (syntaxLength >= syntaxWidth)
                    {
                        if (!DisplayHelpAppendLine(msg, ref currentCursorRow))
                        {
                            return;//esc was pressed
                        }

                        syntaxLength = 0;
                    }

                    // Help text may contain line breaks; each piece is wrapped separately, and an
                    // empty piece becomes a blank row.
                    string[] lines = helpString.HelpText.Split('\n');

                    foreach (string line in lines)
                    {
                        if (string.IsNullOrEmpty(line))
                        {
                            if (!DisplayHelpAppendLine(msg, ref currentCursorRow))
                            {
                                return;//esc was pressed
                            }
                            continue;
                        }

                        for (int startOfHelpLine = 0; startOfHelpLine < line.Length; )
                        {
                            // The first wrapped row pads from the end of the syntax. Later rows
                            // have syntaxLength reset to 0, so they pad across the full column.
                            msg.Append(' ', (syntaxWidth - syntaxLength));
                            syntaxLength = syntaxWidth;

                            //default to print wrapping length
                            int helpLength = (line.Length - startOfHelpLine);

                            if (helpLength > helpMsgWidth)
                            {
                                // Uses the same backward space search as WriteLine; with no space
                                // in range, the whole remaining piece goes on one row.
                                int beforeNewLineIndex = line.LastIndexOf(' ',
                                    (startOfHelpLine + helpMsgWidth),
                                    helpMsgWidth);

                                if (beforeNewLineIndex > startOfHelpLine)
                                {
                                    //reset helpLength so that we don't print partial words
                                    helpLength = (beforeNewLineIndex - startOfHelpLine);
                                }
                            }

                            msg.Append(line, startOfHelpLine, helpLength);

                            if (!DisplayHelpAppendLine(msg, ref currentCursorRow))
                            {
                                return;//esc was pressed
                            }
                            syntaxLength = 0;

                            startOfHelpLine += helpLength;

                            //eat any spaces at the beginning of the next line
                            for (; (startOfHelpLine < line.Length); ++startOfHelpLine)
                            {
                                // Only spaces are skipped here, not other whitespace.
                                if (line[startOfHelpLine] != ' ')
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                // Whatever is still buffered after the last page break is written here in one
                // call.
                Console.WriteLine(msg.ToString());
            }
            catch //eat output errors
            {
            }
        }

        /// <summary>
        /// Counts each row. On an interactive console, when the count reaches the window height
        /// minus 3, it flushes the buffer, prompts, waits for a key, blanks the prompt and starts a
        /// new page with an empty buffer and a count of 0. Example: a 25-row window pauses after 22
        /// rows. Returns false only for Escape; redirected output never pauses and stays buffered
        /// until DisplayHelp ends.
        /// </summary>
        static bool DisplayHelpAppendLine(StringBuilder msg, ref int lineCount)
        {
            ++lineCount;

            msg.AppendLine();

            if (!IsConsoleRedirected() &&
                (lineCount >= (Console.WindowHeight - 3)))
            {
                Console.WriteLine(msg.ToString());

                const string promptString = "(press any key to continue, ESC to exit)";
                Console.Write(promptString);
                // ReadKey(false) displays the pressed key, and the blanking below covers it along
                // with the prompt.
                ConsoleKeyInfo keyInfo = Console.ReadKey(false);

                //erase prompt line
                Console.CursorLeft = 0;
                Console.Write(new string(' ', (promptString.Length + 1)));//extra space for cursor
                Console.CursorLeft = 0;

                msg.Length = 0;
                lineCount = 0;

                return (keyInfo.Key != ConsoleKey.Escape);
            }
            return true;
        }

        static bool? isRedirected;
        static bool IsConsoleRedirected()
        {
            // Worked out once and kept for the process; both branches below set a value, so the
            // fallback in GetValueOrDefault is not reached.
            if (!isRedirected.HasValue)
            {
                try
                {
                    bool b = Console.CursorVisible;
                    isRedirected = false;
                }
                catch //exception indicates we're redirected
                {
                    isRedirected = true;
                }
            }

            return isRedirected.GetValueOrDefault(true);
        }

        /// <summary>
        /// Read again on each call; any failure gives 80.
        /// </summary>
        static int GetConsoleWindowWidth()
        {
            try
            {
                return Console.WindowWidth;
            }
            catch //exception indicates we're redirected
            {
            }
            return DefaultScreenWidth;
        }

        #region IEnumerable<CommandLineArgument> Members

        /// <summary>
        /// Yields in the dictionary's value order, which help rows and validation follow.
        /// </summary>
        public IEnumerator<CommandLineArgument> GetEnumerator()
        {
            foreach (CommandLineArgument arg in this.longNameDict.Values)
            {
                yield return arg;
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// The non-generic form returns the same sequence.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)(this.longNameDict.Values)).GetEnumerator();
        }

        #endregion
    }
}
