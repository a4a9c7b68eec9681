/*
 * Exports one PI AF object, or a collection or property reached from it, as indented XML to a file
 * or to standard output. Main parses the command line into the shared static AppArguments
 * instance, checks for conflicting options, connects to the PI system named by the path's leading
 * server segment or to the default one, strips a trailing collection or property suffix from the
 * path, finds the object and resolves the suffix by reflection. It then builds a PIExportMode flag
 * set from the options and calls ExportXml. ProgressEventHandler is passed in only for file output
 * with Silent off, and it reads the same static options to choose its display style.
 */
using System;
using System.Reflection;
using System.Net;
using System.IO;
using System.Xml;
using System.Globalization;

using OSIsoft.AF;
using OSIsoft.CommandLine;
using AFExport.Properties;

namespace AFExport
{
    class AFExporter
    {
        /// <summary>
        /// Shared by Main and ProgressEventHandler; Main fills it through CommandLineParser.Parse
        /// before anything else reads it, so the handler sees the parsed values.
        /// </summary>
        private static AppArguments appArgs = new AppArguments();

        [STAThread]
        static int Main(string[] args)
        {
            // Exit code: 0 on success, -1 when parsing fails or any exception reaches the catch
            // below.
            int retval = 0;

            // Declared outside the try so the finally block can close whichever writer was opened,
            // even when the export throws.
            XmlWriter outputWriter = null;
            try
            {
                if (!CommandLineParser.Parse(Resources.MSG_CAPTION, args, appArgs))
                    return -1;

                // The version request returns before any path handling or connection, so it needs
                // no PI system to be reachable.
                if (appArgs.Version.IsSet)
                {
                    CommandLineParser.PrintVersion(Resources.MSG_CAPTION);
                    return 0;
                }

                // The two reference modes are alternatives for the same flag slot below, so asking
                // for both is rejected rather than letting AllReferences silently win.
                if (appArgs.AllReferences.Value && appArgs.NoReferences.Value)
                    throw new InvalidOperationException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.ERR_INCOMPATIBLE_OPTIONS, appArgs.AllReferences.LongName, appArgs.NoReferences.LongName));

                // Summary only changes how progress is shown, and Silent suppresses progress
                // entirely, so the pair has no meaning together.
                if (appArgs.Silent.Value && appArgs.Summary.Value)
                    throw new InvalidOperationException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.ERR_INCOMPATIBLE_OPTIONS, appArgs.Silent.LongName, appArgs.Summary.LongName));

                PISystems piSystems = new PISystems();
                piSystems.SetApplicationIdentity("00000000-0000-0000-0000-000000000000");

                // Check for object on a nondefault PISystem and get connected to it
                string path = appArgs.Path.Value.Trim();

                // Used unless the path names a server; for example, a relative path or one
                // starting with the PISystem-independent prefixes keeps the default.
                PISystem piSystem = piSystems.DefaultPISystem;

                // a leading UNC path, signifies our PISystem is specified by VirtualObject.Path
                // (we don't throw if no object found here, it will get thrown later when we look for one
                if (path.Length > 2 && path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase) &&
                    !path.StartsWith(@"\\.\", StringComparison.OrdinalIgnoreCase) && // PISystem-independent path type
                    !path.StartsWith(@"\\%SYSTEM%\", StringComparison.OrdinalIgnoreCase)) // PISystem-independent path type
                {
                    // For "\\srv\db\el" the text after the two backslashes is "srv\db\el"; the
                    // first backslash is at index 3, so the server name becomes "srv". With no
                    // further backslash, as in "\\srv", the whole remainder is the name.
                    string serverName = path.Substring(2);
                    int iServerNameEnd = serverName.IndexOf('\\');
                    if (iServerNameEnd > 0)
                        serverName = serverName.Substring(0, iServerNameEnd);

                    // The indexer result is checked for null just below, and an unknown server
                    // ends in the not-found error.
                    piSystem = piSystems[serverName];
                }
                if (piSystem != null)
                {
                    // Not specifying a user and password is OK if using Windows Integrated Authentication
                    if (appArgs.User.HasValue && !string.IsNullOrEmpty(appArgs.User.Value))
                    {
                        // handle optional domain name in the \\ format for one argument username/password
                        var userWithDomain = appArgs.User.Value.Split('\\');
                        if (userWithDomain.Length == 2)
                            piSystem.Connect(new NetworkCredential(userWithDomain[1], appArgs.Password.Value, userWithDomain[0]));
                        else
                        piSystem.Connect(new NetworkCredential(appArgs.User.Value, appArgs.Password.Value));
                    }
                    else
                        piSystem.Connect(true, null);
                }
                else
                    throw new InvalidOperationException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.ERR_NO_OBJECT_FOUND, appArgs.Path.Value));

                // Check for parts of the path that denote sub-collections or properties
                string origPath = null;
                // Three suffix forms are split off into origPath: "\Name\", "Name[]" and a
                // trailing "|". For "\\srv\db\Elements\" (length 18) the search from index 16
                // finds the backslash at 8, so origPath is "Elements" and path becomes "\\srv\db".
                if (path.EndsWith("\\", StringComparison.OrdinalIgnoreCase) && path.Length > 5) {

                    // Searching from Length - 2 skips the trailing backslash itself, so the match
                    // is the separator before the last segment.
                    int iPathEnd = path.LastIndexOf('\\', path.Length - 2);
                    origPath = path.Substring(iPathEnd + 1, path.Length - (2 + iPathEnd));
                    // A separator at index 0 or none found leaves no object part, so path becomes
                    // empty and the lookup below reports the object as not found.
                    if (iPathEnd > 0 )
                        path = path.Substring(0, iPathEnd);
                    else
                        path = string.Empty;
                }
                else if (path.EndsWith("[]", StringComparison.OrdinalIgnoreCase) && path.Length > 5) {
                    
                    // For "\\srv\db\Elements[]" (length 19) the search from index 16 finds the
                    // backslash at 8, origPath is Substring(9, 8) = "Elements" and path becomes
                    // "\\srv\db".
                    int iPathEnd = path.LastIndexOfAny(new char[]{'|', '\\'}, path.Length - 3);
                    origPath = path.Substring(iPathEnd + 1, path.Length - (3 + iPathEnd));
                    if (iPathEnd > 0 )
                        path = path.Substring(0, iPathEnd);
                    else
                        path = string.Empty;

                }
                else if (path.EndsWith("|", StringComparison.OrdinalIgnoreCase) && path.Length > 5) {
                    
                    // For "\\srv\db\el|" (length 12) the search from index 10 finds the backslash
                    // at 8, giving origPath "el". That is not an attribute collection name, so the
                    // next branch drops only the trailing "|" and sets origPath to "Attributes".
                    int iPathEnd = path.LastIndexOfAny(new char[]{'|', '\\'}, path.Length - 2);
                    origPath = path.Substring(iPathEnd + 1, path.Length - (2 + iPathEnd));
                    // When the segment is "Attributes" or "AttributeTemplates", as in
                    // "\\srv\db\el|Attributes|", the "|" at 11 is found, and path is cut to
                    // "\\srv\db\el" while origPath keeps the collection name.
                    if ((!string.Equals(origPath, "Attributes", StringComparison.OrdinalIgnoreCase))
                        && (!string.Equals(origPath, "AttributeTemplates", StringComparison.OrdinalIgnoreCase)))
                    { // apply back-compat rule for replacement of | with Attributes for path
                        path = path.Substring(0, path.Length - 1);
                        origPath = @"Attributes";
                    }
                    else
                        path = path.Substring(0, iPathEnd);
                }

                // Check object exists
                AFObject item = AFObject.FindObject(path);

                // An object without a PISystem cannot be exported, because the export below is
                // called on item.PISystem.
                if (item == null || item.PISystem == null)
                {
                    throw new InvalidOperationException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.ERR_NO_OBJECT_FOUND, appArgs.Path.Value));
                }

                // Attempt to get the object from a property or collection if specified in the path
                // string
                object origItem = null;
                // Only set by the suffix handling above; a plain object path skips reflection and
                // the object itself is exported.
                if (!string.IsNullOrEmpty(origPath))
                {
                    try {

                        // Use reflection to get at the property or collection
                        // - ideally no need to wrap here, but still we better be safe.
                        PropertyInfo pi = item.GetType().GetProperty(origPath, BindingFlags.GetProperty
                                                                            | BindingFlags.Instance
                                                                            | BindingFlags.Public
                                                                            | BindingFlags.IgnoreCase);
                        // The lookup is case-insensitive on the object's runtime type, so
                        // "elements" matches a public Elements property. A missing property leaves
                        // origItem null and hits the not-found error below.
                        if (pi != null)
                            origItem = pi.GetValue(item, null);

                    } catch (Exception e) {

                        // Any failure while reading the property is reported as the same not-found
                        // error, with the original exception kept as the inner exception.
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture,
                                                                          Resources.ERR_NO_OBJECT_FOUND, appArgs.Path.Value), e);
                    }
                    if (origItem == null)
                    {
                        throw new InvalidOperationException(string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ERR_NO_OBJECT_FOUND, appArgs.Path.Value));
                    }
                }

                // Disable events
                piSystem = item.PISystem; // item could be a sub-object of our input path
                // Set on the PI system that owns the found object, which may differ from the one
                // connected above.
                piSystem.EventsEnabled = false;

                // Starts with no flags; each option below ORs in one flag, and the reference
                // choice is assigned first because it replaces the value instead of adding to it.
                PIExportMode exportMode = 0;
                if (appArgs.AllReferences.Value)
                    exportMode = PIExportMode.AllReferences;
                else if (appArgs.NoReferences.Value)
                    exportMode = PIExportMode.NoReferences;

                if (appArgs.DefaultValues.Value)
                    exportMode |= PIExportMode.DefaultValues;
                if (appArgs.Library.Value)
                    exportMode |= PIExportMode.IncludeCategoriesAndTypes;
                // Inverted option: unique IDs are omitted unless the UniqueIDs switch is given.
                if (!appArgs.UniqueIDs.Value)
                    exportMode |= PIExportMode.NoUniqueID;
                if (appArgs.Security.Value)
                    exportMode |= PIExportMode.IncludeSecurity;
                if (appArgs.SimplifiedConfigStrings.Value)
                    exportMode |= PIExportMode.SimplifiedConfigStrings;

                if (appArgs.Flat.Value)
                    exportMode |= PIExportMode.Flat;

                if (appArgs.File.HasValue)
                {
                    // Indented, character-checked XML; invalid XML characters in the exported data
                    // make the writer throw, which lands in the catch and returns -1.
                    XmlWriterSettings writerSettings = new XmlWriterSettings();
                    writerSettings.Indent = true;
                    writerSettings.CheckCharacters = true;
                    outputWriter = XmlWriter.Create(appArgs.File.Value, writerSettings);
                }
                else
                {
                    XmlWriterSettings writerSettings = new XmlWriterSettings();
                    writerSettings.Indent = true;
                    writerSettings.CheckCharacters = true;
                    // Without a file name the XML goes to standard output, which is why progress
                    // text is never written in that case.
                    outputWriter = XmlWriter.Create(Console.OpenStandardOutput(), writerSettings);
                }

                // before export, attach event handler for file output and unattached progress display
                EventHandler<AFProgressEventArgs> evtHandler = null;

                // Progress lines are written to the console, so attaching the handler for
                // standard-output export would mix them into the XML stream; the handler stays
                // null there and when Silent is set.
                if (!appArgs.Silent.Value)
                {
                    if (appArgs.File.HasValue) // progress is only displayed when the output goes to a file
                        evtHandler = new EventHandler<AFProgressEventArgs>(ProgressEventHandler);
                }

                // A resolved property or collection is exported in place of the object it was read
                // from.
                if (origItem != null) {
                    piSystem.ExportXml(origItem, exportMode, outputWriter, appArgs.StartTime.Value, appArgs.EndTime.Value, evtHandler);
                } else {
                    piSystem.ExportXml(item, exportMode, outputWriter, appArgs.StartTime.Value, appArgs.EndTime.Value, evtHandler);
                }
            }
            catch (Exception ex)
            {
                // Every failure after parsing, including the not-found and incompatible-option
                // errors thrown above, is reported here, so Main never lets an exception escape.
                CommandLineParser.DisplayError(ex);
                retval = -1;
            }
            finally
            {
                // Closing flushes any XML still buffered, so a partial document may still be
                // written when the export failed midway.
                if (outputWriter != null)
                    outputWriter.Close();
            }
            return retval;
        }


        /// <summary>
        /// Called by ExportXml for each progress event, and only when Main attached it.
        /// </summary>
        private static void ProgressEventHandler(
         object sender,
         AFProgressEventArgs args)
        {
            if (appArgs.Summary.Value)
            {
                // The carriage return moves the cursor back to the start of the line, so each
                // summary count overwrites the previous one instead of scrolling.
                Console.Write("\r");
                Console.Write(Resources.MSG_SUMMARY, args.OperationsCompleted);
            }
            else
            {
                // Without Summary, each event prints its own line with the count and the event's
                // text.
                Console.WriteLine(Resources.MSG_PROGRESS, args.OperationsCompleted, args.ToString());
            }
        }

        /// <summary>
        /// Holds one argument object per option; CommandLineParser.Parse fills their values from
        /// the command line, and Main reads them afterwards.
        /// </summary>
        private class AppArguments
        {
            /// <summary>
            /// Taken from an unnamed argument because IsDefault is set, and parsing fails when it
            /// is absent.
            /// </summary>
            public StringArgument Path = new StringArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_PATH,
                HelpText = Resources.PARAM_HELPTEXT_PATH,
                IsDefault = true,
                IsRequired = true
            };

            /// <summary>
            /// HasValue here decides both whether output goes to a file or to standard output and
            /// whether progress can be shown.
            /// </summary>
            public StringArgument File = new StringArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_FILE,
                ShortName = NonTranslatable.PARAM_SHORTNAME_FILE,
                HelpText = Resources.PARAM_HELPTEXT_FILE
            };

            /// <summary>
            /// Passed to ExportXml unchanged with EndTime; either may be unset.
            /// </summary>
            public StringArgument StartTime = new StringArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_STARTTIME,
                ShortName = NonTranslatable.PARAM_SHORTNAME_STARTTIME,
                HelpText = Resources.PARAM_HELPTEXT_STARTTIME
            };

            public StringArgument EndTime = new StringArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_ENDTIME,
                ShortName = NonTranslatable.PARAM_SHORTNAME_ENDTIME,
                HelpText = Resources.PARAM_HELPTEXT_ENDTIME
            };

            /// <summary>
            /// Cannot be combined with NoReferences.
            /// </summary>
            public BooleanArgument AllReferences = new BooleanArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_ALLREFERENCES,
                ShortName = NonTranslatable.PARAM_SHORTNAME_ALLREFERENCES,
                HelpText = Resources.PARAM_HELPTEXT_ALLREFERENCES
            };


            public BooleanArgument NoReferences = new BooleanArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_NOREFERENCES,
                ShortName = NonTranslatable.PARAM_SHORTNAME_NOREFERENCES,
                HelpText = Resources.PARAM_HELPTEXT_NOREFERENCES
            };

            public BooleanArgument DefaultValues = new BooleanArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_DEFAULTVALUES,
                ShortName = NonTranslatable.PARAM_SHORTNAME_DEFAULTVALUES,
                HelpText = Resources.PARAM_HELPTEXT_DEFAULTVALUES
            };

            public BooleanArgument Library = new BooleanArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_LIBRARY,
                ShortName = NonTranslatable.PARAM_SHORTNAME_LIBRARY,
                HelpText = Resources.PARAM_HELPTEXT_LIBRARY
            };

            public BooleanArgument Security = new BooleanArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_SECURITY,
                ShortName = NonTranslatable.PARAM_SHORTNAME_SECURITY,
                HelpText = Resources.PARAM_HELPTEXT_SECURITY
            };

            public BooleanArgument SimplifiedConfigStrings = new BooleanArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_SIMPLIFIEDCONFIGSTRINGS,
                ShortName = NonTranslatable.PARAM_SHORTNAME_SIMPLIFIEDCONFIGSTRINGS,
                HelpText = Resources.PARAM_HELPTEXT_SIMPLIFIEDCONFIGSTRINGS
            };

            /// <summary>
            /// Unset by default, which makes the export add NoUniqueID.
            /// </summary>
            public BooleanArgument UniqueIDs = new BooleanArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_UNIQUEIDS,
                ShortName = NonTranslatable.PARAM_SHORTNAME_UNIQUEIDS,
                HelpText = Resources.PARAM_HELPTEXT_UNIQUEIDS
            };

            /// <summary>
            /// Cannot be combined with Summary; also has no effect when output goes to standard
            /// output, since progress is not shown there.
            /// </summary>
            public BooleanArgument Silent = new BooleanArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_SILENT,
                ShortName = NonTranslatable.PARAM_SHORTNAME_SILENT,
                HelpText = Resources.PARAM_HELPTEXT_SILENT
            };

            /// <summary>
            /// Only read by ProgressEventHandler.
            /// </summary>
            public BooleanArgument Summary = new BooleanArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_SUMMARY,
                ShortName = NonTranslatable.PARAM_SHORTNAME_SUMMARY,
                HelpText = Resources.PARAM_HELPTEXT_SUMMARY
            };

            public StringArgument User = new StringArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_USER,
                ShortName = NonTranslatable.PARAM_SHORTNAME_USER,
                HelpText = Resources.PARAM_HELPTEXT_USER
            };

            /// <summary>
            /// Read only when User has a value.
            /// </summary>
            public StringArgument Password = new StringArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_PASSWORD,
                ShortName = NonTranslatable.PARAM_SHORTNAME_PASSWORD,
                HelpText = Resources.PARAM_HELPTEXT_PASSWORD
            };

            /// <summary>
            /// Checked before any other option is used.
            /// </summary>
            public FlagArgument Version = new FlagArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_VERSION,
                ShortName = NonTranslatable.PARAM_SHORTNAME_VERSION,
                OverrideRequiredArgs = true,
                HelpText = Resources.PARAM_HELPTEXT_VERSION
            };

            /// <summary>
            /// Adds the Flat flag on top of whatever reference mode was chosen.
            /// </summary>
            public BooleanArgument Flat = new BooleanArgument()
            {
                LongName = NonTranslatable.PARAM_LONGNAME_FLAT,
                ShortName = NonTranslatable.PARAM_SHORTNAME_FLAT,
                HelpText = Resources.PARAM_HELPTEXT_FLAT
            };
        } // end class AppArguments

    } // end class AFExporter
}
