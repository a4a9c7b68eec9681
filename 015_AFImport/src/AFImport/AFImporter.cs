/*
 * Command-line tool that imports AF XML into an AF object named by a path, reading from a file or
 * from standard input. Main parses the arguments, connects to the PI System taken from the path,
 * and resolves the path to a target object. A trailing "\", "[]" or "|" on the path makes the
 * target a collection property of that object instead. Main then builds the import mode flags and
 * calls ImportXml with ProgressEventHandler as its callback. The static fields carry the parsed
 * arguments, the continue-on-error policy and the error text from Main to the handler and back to
 * the summary printed in Main's finally block.
 */
using System;
using System.Text;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;

using PISDK;
using PISDKCommon;

using OSIsoft.CommandLine;
using OSIsoft.AF;

namespace AFImport
{
    /// <summary>
    /// Runs as a single static program: Main sets up and drives the import, and the progress
    /// handler reacts to each reported operation through the static fields below.
    /// </summary>
    class AFImporter
    {
        /// <summary>
        /// Holds every error message to show after the import: errors the progress handler reports
        /// in non-silent mode, plus the message of an exception that stops Main. The finally block
        /// in Main prints it unless Silent is set.
        /// </summary>
        static private StringBuilder errors = new StringBuilder();
        /// <summary>
        /// Parsed once by Main and then read by ProgressEventHandler, so the handler's output and
        /// error policy always follow the same options as the import.
        /// </summary>
        static AppArguments appArgs = new AppArguments();
        /// <summary>
        /// Starts from the ContinueOnError argument and can change at run time when the user
        /// answers the error prompt. Because it is static, an answer given for one error applies to
        /// the errors after it.
        /// </summary>
        static ContinueOnErrorEnum mContinueOnError = ContinueOnErrorEnum.Prompt;

        /// <summary>
        /// Declares every option the command-line parser fills. AutoCheckIn, AllowCreate,
        /// AllowUpdate and CreateCategories are the only ones that declare a default of true.
        /// </summary>
        class AppArguments
        {
            /// <summary>
            /// The positional argument and the only one marked required; it names the target
            /// object, optionally with a trailing "\", "[]" or "|" to pick a collection.
            /// </summary>
            public StringArgument Path = new StringArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_PATH,
                HelpText = Properties.Resources.PARAM_HELPTEXT_PATH,
                IsDefault = true,
                IsRequired = true,
            };
            /// <summary>
            /// When set, the XML is read from this file; otherwise it is read from standard input.
            /// </summary>
            public StringArgument File = new StringArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_FILE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_FILE,
                HelpText = Properties.Resources.PARAM_HELPTEXT_FILE,
            };
            /// <summary>
            /// When true, Main adds AutoCheckIn to the import mode.
            /// </summary>
            public BooleanArgument AutoCheckIn = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_AUTOCHECKIN,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_AUTOCHECKIN,
                HelpText = Properties.Resources.PARAM_HELPTEXT_AUTOCHECKIN,
                DefaultValue = true,
            };
            /// <summary>
            /// Also allows Main to add a missing database when the path names an existing server
            /// but an unknown database.
            /// </summary>
            public BooleanArgument AllowCreate = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_CREATE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_CREATE,
                HelpText = Properties.Resources.PARAM_HELPTEXT_CREATE,
                DefaultValue = true,
            };
            /// <summary>
            /// Combined with AllowCreate to build the import mode; if both this and AllowCreate are
            /// false, Main throws before importing.
            /// </summary>
            public BooleanArgument AllowUpdate = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_UPDATE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_UPDATE,
                HelpText = Properties.Resources.PARAM_HELPTEXT_UPDATE,
                DefaultValue = true,
            };
            /// <summary>
            /// When true, Main adds CreateCategories to the import mode.
            /// </summary>
            public BooleanArgument CreateCategories = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_CREATECATEGORIES,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_CREATECATEGORIES,
                HelpText = Properties.Resources.PARAM_HELPTEXT_CREATECATEGORIES,
                DefaultValue = true,
            };
            /// <summary>
            /// Maps to the CreateUpdatePIPoint import flag.
            /// </summary>
            public BooleanArgument CreateUpdatePI = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_CREATEUPDATEPI,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_CREATEUPDATEPI,
                HelpText = Properties.Resources.PARAM_HELPTEXT_CREATEUPDATEPI,
            };
            /// <summary>
            /// When true, Main turns off config string validation on the system. It also stops the
            /// handler's periodic PISDK point-list trimming.
            /// </summary>
            public BooleanArgument DisableConfigStringValidation = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_DISABLE_CONFIGSTRING_VALIDATION,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_DISABLE_CONFIGSTRING_VALIDATION,
                HelpText = Properties.Resources.PARAM_HELPTEXT_DISABLE_CONFISTRING_VALIDATION,
            };
            /// <summary>
            /// When true, Main adds GenerateUniqueNames to the import mode.
            /// </summary>
            public BooleanArgument GenerateUniqueNames = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_GENERATEUNIQUENAMES,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_GENERATEUNIQUENAMES,
                HelpText = Properties.Resources.PARAM_HELPTEXT_GENERATEUNIQUENAMES,
            };
            /// <summary>
            /// When true, Main adds PasteOperation to the import mode.
            /// </summary>
            public BooleanArgument Paste = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_PASTE,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_PASTE,
                HelpText = Properties.Resources.PARAM_HELPTEXT_PASTE,
            };
            /// <summary>
            /// Sets the starting value of mContinueOnError.
            /// </summary>
            public EnumArgument<ContinueOnErrorEnum> ContinueOnError = new EnumArgument<ContinueOnErrorEnum>
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_CONTINUE_ON_ERROR,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_CONTINUE_ON_ERROR,
                HelpText = Properties.Resources.PARAM_HELPTEXT_CONTINUE_ON_ERROR,
                DefaultValue = ContinueOnErrorEnum.Prompt,
            };
            /// <summary>
            /// Cannot be combined with Summary. In silent mode the handler writes only errors that
            /// cancel, and the final error summary is not printed.
            /// </summary>
            public BooleanArgument Silent = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_SILENT,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_SILENT,
                HelpText = Properties.Resources.PARAM_HELPTEXT_SILENT,
            };
            /// <summary>
            /// Replaces per-operation lines with one progress counter that is rewritten in place.
            /// </summary>
            public BooleanArgument Summary = new BooleanArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_SUMMARY,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_SUMMARY,
                HelpText = Properties.Resources.PARAM_HELPTEXT_SUMMARY,
            };
            public StringArgument User = new StringArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_USER,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_USER,
                HelpText = Properties.Resources.PARAM_HELPTEXT_USER,
            };
            /// <summary>
            /// Only read when User is set; it is paired with that user name.
            /// </summary>
            public StringArgument Password = new StringArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_PASSWORD,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_PASSWORD,
                HelpText = Properties.Resources.PARAM_HELPTEXT_PASSWORD,
            };
            /// <summary>
            /// Lets the parser accept a command line that lacks the required Path, so that the
            /// version can be printed alone.
            /// </summary>
            public FlagArgument Version = new FlagArgument
            {
                LongName = Properties.NonTranslatable.PARAM_LONGNAME_VERSION,
                ShortName = Properties.NonTranslatable.PARAM_SHORTNAME_VERSION,
                OverrideRequiredArgs = true,
                HelpText = Properties.Resources.PARAM_HELPTEXT_VERSION,
            };
        }

        /// <summary>
        /// Prompt asks the user at each continuable error, Yes continues past all of them, and No
        /// cancels.
        /// </summary>
        public enum ContinueOnErrorEnum
        {
            /// <summary>
            /// Default. In silent mode there is nobody to ask, so the handler cancels as it does
            /// for No.
            /// </summary>
            Prompt,
            /// <summary>
            /// The only policy under which the silent handler lets the import continue after an
            /// error.
            /// </summary>
            Yes,
            /// <summary>
            /// Also forced when standard input ends while the prompt waits for an answer.
            /// </summary>
            No,
        };

        // Every Create/Update PI point operation grows the in-memory point table of PISDK,
        // so the point lists are slimfasted periodically after this many operations.
        const int kPISDKMemorySlimFastInterval = 5000;

        /// <summary>
        /// PISDK objects are COM objects, which the handler catches COMException for; Main
        /// therefore runs in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Stays 0 unless a cancel or an error sets it to -1. The version and parse-failure
            // exits return their own codes directly.
            int iReturn = 0;

            // Because the stream object is wrapped by StreamReader, and 
            // the underlying stream reader object is not guaranteed to have a Close method,
            // thus we cannot use C# 'using' statement. Instead we use a try/finally block.
            Stream fs = null;
            // Declared outside the try so the finally block can close whatever reader was opened,
            // even when the import throws partway through.
            XmlReader xreader = null;
            // The outer try exists only for its finally, so cleanup and the error summary run
            // after every return path in the inner block, including the early returns.
            try
            {
                // Catches every failure from argument checks, connection, path resolution and
                // import, and turns it into exit code -1.
                try
                {
                    // parse arguments from command-line and external file (response file defined with @)
                    if (!CommandLineParser.Parse(Properties.Resources.MSG_CAPTION, args, appArgs))
                    {
                        // The parser has already reported the problem; nothing has been opened
                        // yet, so the finally block has nothing to close.
                        return -1;
                    }

                    // Checked before anything else, so a version request works even without a
                    // Path.
                    if (appArgs.Version.IsSet)
                    {
                        // Prints the version and exits with code 0 before any connection is made.
                        CommandLineParser.PrintVersion(Properties.Resources.MSG_CAPTION);
                        return 0;
                    }

                    // validate arguments for conflicts
                    if (appArgs.Silent.Value && appArgs.Summary.Value)
                    {
                        // Silent and Summary give opposite output instructions, so this
                        // combination is refused before any connection.
                        throw new InvalidOperationException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Properties.Resources.ERR_INCOMPATIBLE_OPTIONS,
                                appArgs.Silent.LongName,
                                appArgs.Summary.LongName));
                    }

                    // SET THE CONTINUATION POLICY

                    // save the continue onerror state
                    mContinueOnError = appArgs.ContinueOnError.Value;

                    // GET THE COMPUTER NAME

                    PISystems systems = new PISystems();

                    // The application identity is set on the systems collection before any system
                    // from it is connected.
                    systems.SetApplicationIdentity("<application-id>");

                    // Defaults to "."; that value does not start with "\\", so the default PI
                    // System is used.
                    string path = ".";
                    if (appArgs.Path.HasValue)
                    {
                        path = appArgs.Path.Value;
                    }

                    // We can't just get the domain from the new URIParser, because it will
                    // validate ServerName convention instead of UNC convention. We have to parse it ourselves.
                    PISystem system = systems.DefaultPISystem;
                    // Only paths of the form "\\name..." choose a server. For "\\srv\db\elem" the
                    // server name is "srv".
                    if ((path.Length > 2) && path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase)
                        // A principal address (ie one starting in \\%SYSTEM%\) should be reserved for objects on the connected system
                        && !path.StartsWith(@"\\.\", StringComparison.OrdinalIgnoreCase) && !path.StartsWith(@"\\%SYSTEM%\", StringComparison.OrdinalIgnoreCase))
                    {
                        // For "\\srv\db\elem", removing the leading slashes gives "srv\db\elem".
                        string computerName = path.Substring(2); // Get rid of leading slashes.
                        // A path such as "\\srv" has no further backslash; spos is then -1 and the
                        // whole remainder is used as the server name.
                        int spos = computerName.IndexOf('\\');
                        if (spos > 0)
                        {
                            // Keeps only the part before the first backslash, so "srv\db\elem"
                            // becomes "srv".
                            computerName = computerName.Substring(0, spos);
                        }
                        // If the name is not in the collection, system is null and the next branch
                        // throws the not-found error.
                        system = systems[computerName];
                    }

                    // SET THE CREDENTIALS AND CONNECT TO THE COMPUTER

                    if (system != null)
                    {
                        // With no User, the connection below passes no explicit credential.
                        if (appArgs.User.HasValue)
                        {
                            // Only exactly two parts are treated as domain and user; "a\b\c" has
                            // three parts and is passed whole as the user name.
                            string[] arguments = appArgs.User.Value.Split(new [] { '\\' });
                            // For "CORP\jo", the domain is "CORP" and the user is "jo".
                            if (arguments.Length == 2)
                            {
                                var user = arguments[1];
                                var password = appArgs.Password.Value;
                                var domain = arguments[0];
                                // Connects with the user, password and domain taken from the
                                // split.
                                system.Connect(new NetworkCredential(user, password, domain));
                            }
                            else
                            {
                                // A name without a domain part, or with more than one backslash,
                                // is passed unchanged.
                                var oUser = appArgs.User.Value;
                                var oPassword = appArgs.Password.Value;
                                // Connects with a credential that carries no domain.
                                system.Connect(new NetworkCredential(oUser, oPassword));
                            }
                        }
                        else
                        {
                            // Connects with no explicit credential.
                            system.Connect(true, null);
                        }
                    }
                    else
                    {
                        // Thrown when the path names a server that the systems collection does not
                        // contain.
                        throw new InvalidOperationException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Properties.Resources.ERR_NO_OBJECT_FOUND,
                                path));
                    }

                    // Lookup to see if path element after backslash is a valid pseudo-object.
                    // Since this changes the object being referenced, we can't do it later.
                    string oFieldName = null;

                    // Plain backslash will change the target object.
                    if (path.EndsWith(@"\", StringComparison.OrdinalIgnoreCase) && (path.Length > 5))
                    {
                        // Searches from the character before the trailing slash. For
                        // "\\srv\db\Elem\" (length 14) the slash is at 8, the field name is "Elem"
                        // and the path becomes "\\srv\db".
                        int nSlashPos = path.LastIndexOf('\\', path.Length - 2);
                        // The length 14-(2+8)=4 leaves out both the slash found at 8 and the
                        // trailing slash.
                        oFieldName = path.Substring(nSlashPos + 1, path.Length - (2 + nSlashPos));
                        // Cuts the path at the slash found above; the object at that shorter path
                        // is the one searched below.
                        path = path.Substring(0, nSlashPos);
                    }

                    // Brackets will target the corresponding collection.
                    else if (path.EndsWith(@"[]", StringComparison.OrdinalIgnoreCase) && (path.Length > 5))
                    {
                        // The 3 covers the "[]" and the separator. For "\\srv\db\Elements[]"
                        // (length 19) the separator is at 8, giving "Elements" and the path
                        // "\\srv\db".
                        int nSlashPos = path.LastIndexOfAny("|\\".ToCharArray(), path.Length - 3);
                        // Length 19-(3+8)=8 takes the name between the separator and the "[]".
                        oFieldName = path.Substring(nSlashPos + 1, path.Length - (3 + nSlashPos));
                        // The shorter path names the object whose property is read below.
                        path = path.Substring(0, nSlashPos);
                    }

                    // Vertical bar will target either the Generic Collection (if it doesn't already have the name of a specialized collection)
                    // or the named collection (if it does match a specialized collection).
                    else if (path.EndsWith(@"|", StringComparison.OrdinalIgnoreCase) && (path.Length > 5))
                    {
                        // For "\\srv\db\E1|" (length 12) the separator is at 8 and the text before
                        // the bar is "E1".
                        int nSlashPos = path.LastIndexOfAny("|\\".ToCharArray(), path.Length - 2);
                        oFieldName = path.Substring(nSlashPos + 1, path.Length - (2 + nSlashPos));
                        // An object name in front of the bar means that object's Attributes.
                        // "Attributes" or "AttributeTemplates" in front of the bar means that
                        // collection of the preceding object.
                        if (!String.Equals(oFieldName, @"Attributes", StringComparison.OrdinalIgnoreCase) &&
                            !String.Equals(oFieldName, @"AttributeTemplates", StringComparison.OrdinalIgnoreCase))
                        {
                            // Only the bar is removed, so "\\srv\db\E1|" resolves E1 itself and
                            // reads its Attributes.
                            path = path.Substring(0, path.Length - 1);
                            oFieldName = @"Attributes";
                        }
                        else
                        {
                            // The named collection belongs to the object before the separator, so
                            // the path is cut there.
                            path = path.Substring(0, nSlashPos);
                        }
                    }

                    // Resolves the remaining path, which may already be shortened above, to an AF
                    // object; null means nothing matched.
                    AFObject afObject = AFObject.FindObject(path);

                    // Records that the target database was created by this run. The mode selection
                    // uses it to drop AllowUpdate.
                    bool bAddedNewDatabase = false;

                    // if invalid computer name
                    if (afObject == null && system != null && path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase) && appArgs.AllowCreate.Value)
                    {
                        // For "\\srv\NewDb", the first backslash after the server name is at 5,
                        // and it must not be the last character.
                        int nPos = path.IndexOf('\\', 2);
                        if (nPos > 0 && nPos < path.Length - 1)
                        {
                            // No further backslash means the path stops at a database name. Deeper
                            // missing paths such as "\\srv\db\elem" are not created and fail
                            // below.
                            int nPos2 = path.IndexOf('\\', nPos + 1);
                            if (nPos2 < 0)
                            {
                                // looks like we are pasting a Db for a valid server but an invalid Db
                                string dbName = path.Substring(nPos + 1);
                                // Adds the database through the connected system's Databases
                                // collection and uses it as the import target.
                                afObject = system.Databases.Add(dbName);
                                bAddedNewDatabase = true;
                            }
                        }
                    }

                    // Also rejects objects that have no PISystem, because the import is run
                    // through that system.
                    if (afObject == null || afObject.PISystem == null)
                    {
                        throw new InvalidOperationException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Properties.Resources.ERR_NO_OBJECT_FOUND,
                                path));
                    }

                    // Stays null unless a trailing "\", "[]" or "|" named a property; the import
                    // then goes to afObject itself.
                    object contextObject = null;
                    if (!string.IsNullOrEmpty(oFieldName))
                    {
                        // Exceptions from the property read are rethrown as not-found errors that
                        // name the path given on the command line.
                        try
                        {
                            // The lookup is case-insensitive, so "elements[]" still matches a
                            // property named Elements. An unknown name returns null and leaves
                            // contextObject null.
                            PropertyInfo oInfo = afObject.GetType().GetProperty(
                                oFieldName,
                                BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.IgnoreCase);
                            if (oInfo != null)
                            {
                                // The property value, typically a collection, becomes the object
                                // the XML is imported into.
                                contextObject = oInfo.GetValue(afObject, null);
                            }
                        }
                        catch (Exception e)
                        {
                            // log error, then reraise with contextual information
                            throw new InvalidOperationException(
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    Properties.Resources.ERR_NO_OBJECT_FOUND,
                                    appArgs.Path.Value),
                                e);
                        }

                        // Covers both an unknown property name and a property whose value is null.
                        if (contextObject == null)
                        {
                            // if we didn't get any pseudo object, log error and quit
                            throw new InvalidOperationException(
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    Properties.Resources.ERR_NO_OBJECT_FOUND,
                                    appArgs.Path.Value));
                        }
                    }

                    // Uses the system that owns the resolved object. That system can differ from
                    // the one connected above, for example when the path starts with "\\.\".
                    system = afObject.PISystem;

                    // disable notifications.
                    system.EventsEnabled = false;

                    // FIGURE OUT MODE

                    PIImportMode mode = 0;
                    // A database created in this run is empty, so when both are allowed the mode
                    // falls through to AllowCreate alone.
                    if (appArgs.AllowCreate.Value && appArgs.AllowUpdate.Value && !bAddedNewDatabase)
                    {
                        mode = PIImportMode.AllowCreate | PIImportMode.AllowUpdate;
                    }
                    else if (appArgs.AllowCreate.Value)
                    {
                        mode = PIImportMode.AllowCreate;
                    }
                    else if (appArgs.AllowUpdate.Value)
                    {
                        mode = PIImportMode.AllowUpdate;
                    }
                    else
                    {
                        throw new InvalidOperationException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Properties.Resources.ERR_MUST_ALLOW_CREATE_OR_UPDATE,
                                path));
                    }

                    // Each option below adds one more flag to the chosen create/update base.
                    if (appArgs.AutoCheckIn.Value)
                    {
                        mode |= PIImportMode.AutoCheckIn;
                    }

                    // Adds CreateCategories when that option is set.
                    if (appArgs.CreateCategories.Value)
                    {
                        mode |= PIImportMode.CreateCategories;
                    }

                    // Adds CreateUpdatePIPoint when that option is set.
                    if (appArgs.CreateUpdatePI.Value)
                    {
                        mode |= PIImportMode.CreateUpdatePIPoint;
                    }

                    // Adds GenerateUniqueNames when that option is set.
                    if (appArgs.GenerateUniqueNames.Value)
                    {
                        mode |= PIImportMode.GenerateUniqueNames;
                    }

                    // Adds PasteOperation when that option is set.
                    if (appArgs.Paste.Value)
                    {
                        mode |= PIImportMode.PasteOperation;
                    }

                    // PUT THE XmlReader ON THE INPUT STREAM (File or Standard Input)

                    if (appArgs.File.HasValue)
                    {
                        // The StreamReader owns the file stream; its BaseStream is kept in fs so
                        // the finally block closes the file as well.
                        StreamReader sr = new StreamReader(appArgs.File.Value);
                        xreader = new XmlTextReader(sr);
                        fs = sr.BaseStream;
                    }
                    else
                    {
                        // Standard input is used when no File is given, so the XML can be piped
                        // into the tool.
                        fs = Console.OpenStandardInput();
                        xreader = XmlReader.Create(fs);
                    }

                    // IMPORT THE DATA

                    EventHandler<AFProgressEventArgs> handler = null;
                    // The handler runs for each progress report and can cancel the import through
                    // its arguments.
                    handler = new EventHandler<AFProgressEventArgs>(ProgressEventHandler);
                    // Must be set before ImportXml for the setting to affect this import.
                    if (appArgs.DisableConfigStringValidation.Value)
                    {
                        system.ConfigStringValidationEnabled = false;
                    }

                    // Imports into the collection or property chosen by the path suffix when there
                    // is one; otherwise into the object itself.
                    if (contextObject != null)
                    {
                        system.ImportXml(contextObject, mode, xreader, handler);
                    }
                    else
                    {
                        system.ImportXml(afObject, mode, xreader, handler);
                    }

                    // Apply changes so we can rename the Db if necessary.

                    var database = afObject as AFDatabase;
                    // Only done when the target itself is a database; imports into other objects
                    // are not followed by ApplyChanges here.
                    if (database != null)
                        database.ApplyChanges();
                }
                catch (OperationCanceledException)
                {
                    // After cancellation, when there is nothing else to be done in finally block, return error code.
                    return iReturn = -1;
                }
                catch (Exception e)
                {
                    // if exception is caught here then there isn't an active try-catch block, 
                    // so we must be at the top-level, let's report the msg and encapsulate the inner exception.
                    CommandLineParser.DisplayError(e);
                    // Recorded so the error also appears in the summary printed by the finally
                    // block.
                    errors.AppendLine(e.Message);
                    // The exit code is set before the finally block runs, so a failure still
                    // returns -1 after cleanup.
                    return iReturn = -1;
                }
            }
            finally
            {
                // The reader is closed before the stream it reads from.
                if (xreader != null)
                {
                    xreader.Close();
                }

                // Closes the file's base stream or standard input, whichever was opened.
                if (fs != null)
                {
                    fs.Close();
                }

                // Errors are printed only once, here, after the import has ended or failed, and
                // never in silent mode.
                if (errors.Length > 0 && !appArgs.Silent.Value)
                {
                    // Ends the progress line, which was written with "\r" and no newline, so the
                    // summary starts on a new line.
                    if (appArgs.Summary.Value)
                    {
                        Console.WriteLine();
                    }

                    // The console colour is saved and restored so the red heading does not affect
                    // later output.
                    var currForegroundColor = Console.ForegroundColor;
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine(Properties.Resources.MSG_ERROR_SUMMARY);
                    Console.Error.Write(errors.ToString());

                    Console.ForegroundColor = currForegroundColor;
                }
            }
            // Reached only when the try block finished without returning, so this returns 0.
            return iReturn;
        }

        /// <summary>
        /// Called for each progress report during ImportXml. It prints according to Silent and
        /// Summary and decides whether an error cancels the import. Every 5000 completed operations
        /// it also trims PISDK memory.
        /// </summary>
        static void ProgressEventHandler(object sender,AFProgressEventArgs args)
        {
            // In silent mode nothing is printed for normal progress, and nobody is asked about
            // errors.
            if (appArgs.Silent.Value)
            {
                // we normally just display in the console on a new line but since silent this is all the user
                // will get if it scrolls by too quickly
                if (args.Status == AFProgressStatus.Error && args.CanContinue)
                {
                    // cancel unless it's yes to continue always
                    args.Cancel = (mContinueOnError != ContinueOnErrorEnum.Yes);
                    // Under Prompt or No, the current and later operations are canceled, because a
                    // silent run cannot ask.
                    args.CancelNext = (mContinueOnError != ContinueOnErrorEnum.Yes);
                }
                // Only a canceling report is written; it may be the last output the user sees.
                if (args.Cancel)
                {
                    CommandLineParser.WriteLine(ConsoleColor.Red, args.ToString());
                }
            }
            else
            {
                // Summary mode rewrites a single counter line in place and breaks onto new lines
                // only for errors.
                if (appArgs.Summary.Value)
                {
                    // Returns the cursor to the line start, so the next count overwrites the
                    // previous one.
                    Console.Write("\r");
                    // Shows the number of operations completed so far.
                    Console.Write(Properties.Resources.MSG_SUMMARY, args.OperationsCompleted);
                    // Moves off the counter line before printing the error in red.
                    if (args.Status == AFProgressStatus.Error)
                    {
                        Console.WriteLine();
                        CommandLineParser.WriteLine(ConsoleColor.Red, args.ToString());
                        errors.AppendLine(args.ToString());
                    }
                }
                else
                {
                    // Without Summary, each report gets its own line: errors in red and added to
                    // the summary, others with their operation count.
                    if (args.Status == AFProgressStatus.Error)
                    {
                        CommandLineParser.WriteLine(ConsoleColor.Red, args.ToString());
                        errors.AppendLine(args.ToString());
                    }
                    else
                    {
                        // Non-error reports are shown with their running operation count.
                        CommandLineParser.WriteLine(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Properties.Resources.MSG_PROGRESS,
                                args.OperationsCompleted,
                                args.ToString()));
                    }
                }

                // if we got an error and there is somebody there to continue, check with them what to do
                if (args.Status == AFProgressStatus.Error && args.CanContinue)
                {
                    // if they should prompt then go do it
                    if (mContinueOnError == ContinueOnErrorEnum.Prompt)
                    {
                        // The loop below repeats until the answer is recognised or input ends.
                        string Response = null;
                        // loop in case they don't answer correctly
                        while (Response == null)
                        {
                            // Shows the continue prompt with the yes and no key letters.
                            Console.Write(Properties.Resources.MSG_CONTINUE_ON_ERROR, Properties.Resources.LABEL_PROMPT_YES_SINGLE_CHARACTER, Properties.Resources.LABEL_PROMPT_NO_SINGLE_CHARACTER);

                            // ReadLine returns null at the end of standard input; if the XML was
                            // piped in through standard input, the stream has been used for the
                            // XML.
                            Response = Console.ReadLine();
                            // With no answer possible, the import is stopped rather than waiting
                            // forever.
                            if (Response == null)
                            {
                                mContinueOnError = ContinueOnErrorEnum.No;
                                break;
                            }
                            // Yes, or "1", continues this time only: the policy stays Prompt, so
                            // the next error asks again.
                            if (Response.StartsWith(Properties.Resources.LABEL_PROMPT_YES_SINGLE_CHARACTER, StringComparison.CurrentCultureIgnoreCase) || Response.StartsWith("1", StringComparison.CurrentCultureIgnoreCase))
                            {
                                mContinueOnError = ContinueOnErrorEnum.Prompt;
                            }
                            else if (Response.StartsWith(Properties.Resources.LABEL_PROMPT_NO_SINGLE_CHARACTER, StringComparison.CurrentCultureIgnoreCase) || Response.StartsWith("0", StringComparison.CurrentCultureIgnoreCase))
                            {
                                // No, or "0", cancels this error and every later one.
                                mContinueOnError = ContinueOnErrorEnum.No;
                            }
                            else if (Response.StartsWith(Properties.Resources.LABEL_PROMPT_ALWAYS_SINGLE_CHARACTER, StringComparison.CurrentCultureIgnoreCase) || Response.StartsWith("-", StringComparison.CurrentCultureIgnoreCase))
                            {
                                // Always, or "-", switches the policy to Yes, so later errors no
                                // longer prompt.
                                mContinueOnError = ContinueOnErrorEnum.Yes;
                            }
                            else
                            {
                                // An unrecognised answer clears Response, so the loop asks again.
                                Response = null;
                            }
                        }
                    }

                    // cancel them only if prompted no
                    if (mContinueOnError == ContinueOnErrorEnum.No)
                    {
                        // Cancels the current operation and the ones after it.
                        args.Cancel = true;
                        args.CancelNext = true;
                    }
                    else
                    {
                        // Clears both flags, so the import moves past this error.
                        args.Cancel = false;
                        args.CancelNext = false;
                    }
                }
            }

            // The point-list trimming runs only while config string validation is left enabled.
            if (!appArgs.DisableConfigStringValidation.Value)
            {
                // The check uses the completed count. With the interval of 5000, counts 5000 and
                // 10000 trigger it, and so does 0.
                if (args.OperationsCompleted % kPISDKMemorySlimFastInterval == 0)
                {
                    // COM failures from trimming are ignored, so they never interrupt the import.
                    try
                    {
                        // Trims the point lists of the connected servers.
                        SlimFastPISDK();
                    }
                    catch (COMException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Walks the PISDK server list and trims the in-memory point list of each server that is
        /// already connected. Servers that are not connected are skipped, so trimming never opens a
        /// connection.
        /// </summary>
        static void SlimFastPISDK()
        {
            // Gets the PISDK object whose server list is walked below.
            PISDK.PISDK mSdk = new PISDK.PISDKClass();

            // Then loop over all servers in the list.

            foreach (Server srv in mSdk.Servers)
            {
                // Only slimfast servers that are already connected.
                if (srv.Connected)
                {
                    // Point lists that do not expose ISlimFast are skipped.
                    ISlimFast iSlim = srv.PIPoints as ISlimFast;
                    if (iSlim != null)
                    {
                        // Trims the point list through ISlimFast with the argument 2.
                        iSlim.SlimFast(2);
                    }
                }
            }
            // Keeps the SDK object reachable until the loop over its servers has ended.
            GC.KeepAlive(mSdk);
        }
    }
}
