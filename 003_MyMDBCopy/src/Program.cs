/*
 * Copies a hierarchy of modules, with their versions, aliases and properties, from a source OLE DB
 * database to a destination database, to an XML file, or from such a file into a destination. Main
 * reads switch/value pairs into scalar settings and a pathinfo table keyed by path index, checks
 * how they combine, opens the connections and confirms that the named module paths exist. The data
 * then travels as one DataSet. ReadModuleData or the XML import fills it, AnalyzeModuleReferences
 * moves repeated modules into pimodulehref, CheckAliases reports tagless aliases, and
 * WriteModuleData remaps paths and UIDs before inserting. Usage errors are raised as error number
 * 1, which the catch block turns into a message box plus the usage text; progress goes to a shared
 * status form.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Xml;

namespace MyMDBCopy
{
    /// <summary>
    /// Entry point and helpers. The status form and the timeout live in static fields shared by
    /// every method. Main calls InitStatus before any ShowStatus, and it parses -t before
    /// ReadModuleData or WriteModuleData read the timeout.
    /// </summary>
    [StandardModule()]
    sealed class MyMDBCopy
    {
        /// <summary>
        /// Error number raised for every usage problem. The catch block in Main compares
        /// Err().Number with the literal 1 to decide whether to print the usage text, so that check
        /// has to change together with this value.
        /// </summary>
        private const int m_intInvalidSwitch = 1;
        /// <summary>
        /// Command timeout in seconds from -t. The value -1 means it was not given, and the select
        /// adapters then keep their default timeout. The same value also marks whether -t has been
        /// seen, which makes a second -t a duplicate.
        /// </summary>
        private static int m_intCmdTimeout = -1;
        /// <summary>
        /// Progress window created when the class is first used. InitStatus shows it and ShowStatus
        /// forwards each message and percentage to it.
        /// </summary>
        private static StatusForm m_statusForm = new StatusForm();

        /// <summary>
        /// Marks the main thread as a single-threaded apartment, as Windows Forms expects for the
        /// status form and the message boxes.
        /// </summary>
        [STAThread]
        public static void Main(string[] CmdArgs)
        {
            // Resets the VB Err state, so the Err object read in the catch block starts from a
            // clean state for this run.
            ProjectData.ClearProjectError();
            try
            {
                // The form is shown before parsing, so it is already up when a usage error or the
                // help text appears in a message box.
                InitStatus();

                int intCmdArgsCount;

                // source server
                string strSrcSrvName="";

                // source user name
                string strSrcUserName = "";

                // source user password
                string strSrcUserPwd = "";

                // destination server
                string strDestSrvName = "";

                // destination user name
                string strDestUserName = "";

                // destination user password
                string strDestUserPwd = "";

                // XML import file
                string strXMLImportFile = "";

                // XML export file
                string strXMLExportFile = "";

                // log file
                string strLogFile = "";

                // The PathInfo table contains the information about 
                // the paths specified in the command line.
                // The table will contain one record per path index
                // (-smp, -sm, -dmp and -d entries with the same index share a record)
                DataTable tblPathInfo;

                // Set when any -smp, -sm or -d switch stores a row. The combination checks below
                // use it to require or forbid source paths.
                bool bSrcModulePath;
                // Set when a -dmp switch stores a destination path; a run without -eXML requires
                // it.
                bool bDestModulePath;
                int intCmdArgsIndex;

                // Arguments come as switch/value pairs, so the count is UBound + 1. E.g. '-ss srv
                // -smp1 \A\' gives 4.
                intCmdArgsCount = checked(Information.UBound(CmdArgs,1) + 1);

                // An empty or odd-length list cannot form pairs. It raises number 1, which leads
                // to the usage text in the catch block.
                if ((intCmdArgsCount == 0) || (checked(intCmdArgsCount % 2) == 1))
                {
                    Information.Err().Raise(m_intInvalidSwitch, null, "");
                }
                else
                {
                    // A first switch of -h or /?, in any case, also ends in the usage text. A lone
                    // -h is already caught by the odd-count test above.
                    if ((Operators.CompareString(Strings.LCase(CmdArgs[0]), "-h", false) == 0) | (Operators.CompareString(Strings.LCase(CmdArgs[0]), "/?", false) == 0))
                    {
                        Information.Err().Raise(m_intInvalidSwitch, null, "");
                    }
                }

                //  allocate memory for the PathInfo table

                tblPathInfo = new DataTable();
                // The table is later added to the module DataSet under this name and exported with
                // it to XML. After an import it is looked up again by the name 'pathinfo', so the
                // table and column names must stay as they are.
                tblPathInfo.TableName = "pathinfo";
                // index is the numeric suffix of -smpN, -smN, -dmpN and -dN. srcpath and srcname
                // come from -smp or -sm, destpath from -dmp, and depth from -d. Columns that are
                // never set stay DBNull, which SavePathInfo and CheckForNulls test for.
                tblPathInfo.Columns.Add("index", Type.GetType("System.Int32"));
                tblPathInfo.Columns.Add("srcpath", Type.GetType("System.String"));
                tblPathInfo.Columns.Add("srcname", Type.GetType("System.String"));
                tblPathInfo.Columns.Add("destpath", Type.GetType("System.String"));
                tblPathInfo.Columns.Add("depth", Type.GetType("System.Int32"));

                // get path information and store them to the PathInfo table

                bSrcModulePath = false;
                bDestModulePath = false;
                // Steps by two, so CmdArgs[i] is always a switch and CmdArgs[i + 1] its value. The
                // even count checked above keeps i + 1 in range.
                for (intCmdArgsIndex = 0; intCmdArgsIndex <= checked(Information.UBound(CmdArgs,1)); intCmdArgsIndex = checked(intCmdArgsIndex + 2))
                {
                    bool bOnlyOnce = false; // determines whether a particular switch is specified multiple times
                    // Switch names are matched in lower case, so -IXML and -ixml are the same
                    // switch; values keep their case.
                    switch (Strings.LCase(CmdArgs[intCmdArgsIndex]))
                    {
                        case "-ss":
                            {
                                // SaveSwitchValue returns false when the field already holds a
                                // value. That sets bOnlyOnce, and the duplicate error is raised
                                // after this switch. A value given as an empty string leaves the
                                // field empty, so it counts as not given.
                                bOnlyOnce = !SaveSwitchValue(ref strSrcSrvName, CmdArgs[checked(intCmdArgsIndex + 1)]);
                                break;
                            }

                        case "-su":
                            {
                                bOnlyOnce = !SaveSwitchValue(ref strSrcUserName, CmdArgs[checked(intCmdArgsIndex + 1)]);
                                break;
                            }

                        case "-sp":
                            {
                                bOnlyOnce = !SaveSwitchValue(ref strSrcUserPwd, CmdArgs[checked(intCmdArgsIndex + 1)]);
                                break;
                            }

                        case "-ds":
                            {
                                bOnlyOnce = !SaveSwitchValue(ref strDestSrvName, CmdArgs[checked(intCmdArgsIndex + 1)]);
                                break;
                            }

                        case "-du":
                            {
                                bOnlyOnce = !SaveSwitchValue(ref strDestUserName, CmdArgs[checked(intCmdArgsIndex + 1)]);
                                break;
                            }

                        case "-dp":
                            {
                                bOnlyOnce = !SaveSwitchValue(ref strDestUserPwd, CmdArgs[checked(intCmdArgsIndex + 1)]);
                                break;
                            }

                        case "-exml":
                            {
                                bOnlyOnce = !SaveSwitchValue(ref strXMLExportFile, CmdArgs[checked(intCmdArgsIndex + 1)]);
                                break;
                            }

                        case "-ixml":
                            {
                                bOnlyOnce = !SaveSwitchValue(ref strXMLImportFile, CmdArgs[checked(intCmdArgsIndex + 1)]);
                                break;
                            }

                        case "-log":
                            {
                                bOnlyOnce = !SaveSwitchValue(ref strLogFile, CmdArgs[checked(intCmdArgsIndex + 1)]); // determines whether a particular switch is specified multiple times
                                break;
                            }

                        case "-t":
                            {
                                // -t is tracked through m_intCmdTimeout itself, where -1 means not
                                // yet seen. E.g. '-t 30' stores 30 and '-t 0' stores 0. '-t abc'
                                // parses to -1 and raises the invalid-switch error.
                                if (m_intCmdTimeout == -1)
                                {
                                    object objCmdArgsIndex = String2Integer(CmdArgs[checked(intCmdArgsIndex + 1)]);
                                    if (Operators.ConditionalCompareObjectGreaterEqual(objCmdArgsIndex, 0, false))
                                    {
                                        m_intCmdTimeout = Conversions.ToInteger(objCmdArgsIndex);
                                    }
                                    else
                                    {
                                        Information.Err().Raise(m_intInvalidSwitch, null, "'" + CmdArgs[intCmdArgsIndex] + " " + CmdArgs[checked(intCmdArgsIndex + 1)] + "' switch is invalid");
                                    }
                                }
                                else
                                {
                                    // A second -t is reported as a duplicate, whatever its value.
                                    bOnlyOnce = true;
                                }
                                break;
                            }

                        default:
                            {
                                // Numbered switches end up here. The text after the prefix must
                                // parse to a positive integer, which is the path index shared by
                                // -smpN, -smN, -dmpN and -dN. Each block below runs only when no
                                // earlier block has accepted the switch.
                                bool bIsValidSwitch = false; // determines whether a switch is invalid
                                bool bIsValidValue = true; // determines whether a switch argument is invalid
                                int intDepth = -1;
                                string strPath="";
                                string strName="";

                                // -smpN gives a whole source module path. The value is stored in
                                // srcpath, always ending with a backslash.
                                if (Operators.CompareString(Strings.Left(CmdArgs[intCmdArgsIndex], Strings.Len("-smp")), "-smp", false) == 0)
                                {
                                    // E.g. '-smp2' gives Mid from position 5, which is '2', so
                                    // index 2. '-smpx' gives -1, and the switch is left for the
                                    // later tests.
                                    intDepth = String2Integer(Strings.Mid(CmdArgs[intCmdArgsIndex], checked(Strings.Len("-smp")+1)));
                                    if (intDepth > 0)
                                    {
                                        bIsValidSwitch = true;

                                        strPath = CmdArgs[checked(intCmdArgsIndex + 1)];

                                        // the following is a workaround
                                        // for allowing paths with double quote at the end
                                        // (otherwise, the double quote symbol will escape
                                        // the double quote symbol that's used to denote the
                                        // end of the command-line argument).
                                        if (Operators.CompareString(Strings.Right(strPath, 1), "\"", false) == 0)
                                        {
                                            // E.g. '\Plant\Area"' becomes '\Plant\Area\', the
                                            // stray quote replaced by a backslash.
                                            strPath = Strings.Left(strPath, checked(Strings.Len(strPath) - 1)) + "\\";
                                        }

                                        // if the path doesn't end with a backslash, add one
                                        if (Operators.CompareString(Strings.Right(strPath, 1), "\\", false) != 0)
                                        {
                                            // E.g. '\Plant\Area' becomes '\Plant\Area\'. The
                                            // prefix tests in CheckSourcePathNames and ReplacePath
                                            // rely on srcpath ending in a backslash.
                                            strPath += "\\";
                                        }

                                        // The suffix index goes in as the row index. SavePathInfo
                                        // returns false when that index already has a srcpath, so
                                        // '-smp1 \A\ -smp1 \B\' is reported as a duplicate.
                                        if (SavePathInfo(tblPathInfo, intDepth, strPath))
                                            bSrcModulePath = true;
                                        else
                                            bOnlyOnce = true;
                                    }
                                }

                                // -smN names a single source module by its full path, split at the
                                // last backslash into srcpath and srcname. '-smp1' also starts
                                // with '-sm', so bIsValidSwitch keeps an accepted -smp from being
                                // parsed again here.
                                if (!bIsValidSwitch & Operators.CompareString(Strings.Left(CmdArgs[intCmdArgsIndex], Strings.Len("-sm")), "-sm", false) == 0)
                                {
                                    // E.g. '-sm3' gives index 3. For an unaccepted '-smpx' the
                                    // suffix 'px' parses to -1 and this test fails.
                                    intDepth = String2Integer(Strings.Mid(CmdArgs[intCmdArgsIndex], checked(Strings.Len("-sm")+1)));
                                    if (intDepth > 0)
                                    {
                                        bIsValidSwitch = true;

                                        // E.g. '\Plant\Area' splits into path '\Plant\' and name
                                        // 'Area'. A value with no backslash still counts as a
                                        // valid switch but raises the invalid path error below.
                                        // -smN and -smpN with the same index both fill srcpath, so
                                        // whichever comes second is a duplicate.
                                        if (!SplitPathName(CmdArgs[checked(intCmdArgsIndex + 1)], ref strPath, ref strName))
                                            bIsValidValue = false;

                                        else if (SavePathInfo(tblPathInfo, intDepth, strPath, strName))
                                            bSrcModulePath = true;

                                        else
                                            bOnlyOnce = true;
                                    }
                                }

                                // -dmpN gives the destination module path for index N, normalised
                                // as for -smp and stored only in destpath. It has to be tested
                                // before the '-d' block, since '-dmp1' also starts with '-d'.
                                if (!bIsValidSwitch & (Operators.CompareString(Strings.Left(CmdArgs[intCmdArgsIndex], Strings.Len("-dmp")), "-dmp", false) == 0))
                                {
                                    intDepth = String2Integer(Strings.Mid(CmdArgs[intCmdArgsIndex], checked(Strings.Len("-dmp")+1)));
                                    if (intDepth > 0)
                                    {
                                        bIsValidSwitch = true;

                                        strPath = CmdArgs[checked(intCmdArgsIndex + 1)];

                                        // the following is a workaround
                                        // for allowing paths with double quote at the end
                                        // (otherwise, the double quote symbol will escape
                                        // the double quote symbol that's used to denote the
                                        // end of the command-line argument).
                                        if (Operators.CompareString(Strings.Right(strPath, 1), "\"", false) == 0)
                                        {
                                            strPath = Strings.Left(strPath, checked(Strings.Len(strPath) - 1)) + "\\";
                                        }

                                        // if the path doesn't end with a backslash, add one
                                        if (Operators.CompareString(Strings.Right(strPath, 1), "\\", false) != 0)
                                        {
                                            strPath += "\\";
                                        }

                                        // The empty strings for srcpath and srcname leave those
                                        // columns untouched, so -dmpN can come before or after the
                                        // source switch with the same index.
                                        if (SavePathInfo(tblPathInfo, intDepth, "", "", strPath))
                                            bDestModulePath = true;
                                        else
                                            bOnlyOnce = true;
                                    }
                                }

                                // don't change the order of any of the following cases, d <-> dmp
                                if (!bIsValidSwitch & (Operators.CompareString(Strings.Left(CmdArgs[intCmdArgsIndex], Strings.Len("-d")), "-d", false) == 0))
                                {
                                    // -dN takes the path index from the suffix and the depth from
                                    // the value. E.g. '-d2 1' sets depth 1 on row 2. -ds, -du and
                                    // -dp never reach here because their own cases come first. For
                                    // '-dmp1' the suffix 'mp1' parses to -1.
                                    intDepth = String2Integer(Strings.Mid(CmdArgs[intCmdArgsIndex], checked(Strings.Len("-d")+1)));
                                    int intP2 = String2Integer(CmdArgs[checked(intCmdArgsIndex + 1)]);
                                    // Depth 0 is accepted. A negative or non-numeric depth leaves
                                    // the switch unaccepted, and the invalid-switch error is
                                    // raised.
                                    if ((intDepth > 0) & (intP2 >= 0))
                                    {
                                        bIsValidSwitch = true;

                                        // Passes null for the string columns, which CompareString
                                        // treats like an empty string, so only depth is written. A
                                        // second -dN for the same index is a duplicate. Setting
                                        // bSrcModulePath here lets a -d switch count toward the
                                        // source-path requirement below.
                                        if (SavePathInfo(tblPathInfo, intDepth, null, null, null, intP2))
                                            bSrcModulePath = true;
                                        else
                                            bOnlyOnce = true;
                                    }
                                }
                                // Reached by unknown names such as '-x' and by numbered switches
                                // whose suffix is not a positive integer.
                                if (!bIsValidSwitch)
                                {
                                    Information.Err().Raise(m_intInvalidSwitch, null, "'" + CmdArgs[intCmdArgsIndex] + " " + CmdArgs[checked(intCmdArgsIndex + 1)] + "' switch is invalid");
                                }
                                else
                                {
                                    // Only the -sm block clears bIsValidValue, when its value has
                                    // no backslash.
                                    if (bIsValidValue == false)
                                    {
                                        Information.Err().Raise(m_intInvalidSwitch, null, "'" + CmdArgs[checked(intCmdArgsIndex + 1)] + "' path is invalid");
                                    }
                                }

                                break;
                            }
                    }



                    // Checked after every switch, so the first duplicate stops parsing with an
                    // error naming that switch.
                    if (bOnlyOnce == true)
                    {
                        Information.Err().Raise(m_intInvalidSwitch, null, CmdArgs[intCmdArgsIndex] + " switch is specified multiple times");
                    }
                }

                // -ss, -sm, -d and -smp are mutually exclusive with -iXML
                if (((Operators.CompareString(strXMLImportFile, "", false) == 0) & ((Operators.CompareString(strSrcSrvName, "", false) == 0) | !bSrcModulePath)))
                {
                    // Without -iXML, both a source server and at least one source path switch are
                    // required.
                    Information.Err().Raise(m_intInvalidSwitch, null, "Either -ss, -sm, -smp or -iXML switches must be specified");
                }

                // With -iXML, any source server, user, password or source path switch is rejected.
                if ((!(Operators.CompareString(strXMLImportFile, "", false) == 0) & ((!(Operators.CompareString(strSrcSrvName, "", false) == 0)
                    | !(Operators.CompareString(strSrcUserName, "", false) == 0)
                    | !(Operators.CompareString(strSrcUserPwd, "", false) == 0)
                    | bSrcModulePath))))
                {
                    Information.Err().Raise(m_intInvalidSwitch, null, "The -ss, -su, -sp, -sm, -smp, -d and -iXML switches are not allowed together");
                }

                // Without -eXML, both a destination server and at least one -dmp path are
                // required. With an export file, a destination is optional.
                if (Operators.CompareString(strXMLExportFile, "", false) == 0 & (Operators.CompareString(strDestSrvName, "", false) == 0 | !bDestModulePath))
                {
                    Information.Err().Raise(m_intInvalidSwitch, null, "Either -ds, -dp, -dmp or -eXML switches must be specified");
                }

                //  If we have SOURCE info, let's qualify it.
                if ((Operators.CompareString(strSrcSrvName, "", false) != 0))
                {
                    // every path index must have a source path
                    if (CheckForNulls(tblPathInfo, "srcpath"))
                    {
                        // A row created only by -dmp or -d has no srcpath, e.g. -dmp2 without
                        // -smp2 or -sm2.
                        Information.Err().Raise(m_intInvalidSwitch, null, "-smp, -dmp and -d switches don't match");
                    }

                    // module source paths cannot be subsets of each other
                    if (CheckSourcePathNames(tblPathInfo) == false)
                    {
                        Information.Err().Raise(m_intInvalidSwitch, null, "Different source paths cannot define the same subtree");
                    }
                }

                // if we have no XML import and a destination server, every path index must have a destination module path
                if (((Operators.CompareString(strXMLImportFile, "", false) == 0) & !(Operators.CompareString(strDestSrvName, "", false) == 0)))
                {
                    // With -iXML this check is skipped; CopyDestinationPaths matches the
                    // destination paths against the imported pathinfo rows instead.
                    if (CheckForNulls(tblPathInfo, "destpath"))
                        Information.Err().Raise(m_intInvalidSwitch, null, "-smp, -dmp and -d switches don't match");
                }



                // -----------------
                // CREATE CONNECTION
                // -----------------

                ShowStatus("Connecting...", 0);

                // Stays null when no source server is given, as in an XML import; the later steps
                // test for that.
                OleDbConnection srcConnection = null;
                if (Operators.CompareString(strSrcSrvName, "", false) != 0)
                {
                    srcConnection = new OleDbConnection();

                    // The server, the -log file, a fixed catalog and a fixed log level go into the
                    // provider string. E.g. '-ss srv1 -su user1' gives 'Provider=PIOLEDB;Data
                    // Source=srv1;Initial Catalog=pimodule;Log File=;Log Level=2;User
                    // ID=user1;Password=' followed by the -sp value.
                    string strSrcConnection = "Provider=PIOLEDB;Data Source=" + strSrcSrvName
                                  + ";Initial Catalog=pimodule;Log File=" + strLogFile
                                  + ";Log Level=2;";

                    // A user name selects explicit credentials. Without one the connection uses
                    // Windows integrated security (SSPI), and -sp plays no part.
                    if (Strings.Len(strSrcUserName) > 0)
                        strSrcConnection += "User ID=" + strSrcUserName + ";Password=" + strSrcUserPwd + ";";

                    else
                        strSrcConnection += "Integrated Security=SSPI;";

                    srcConnection.ConnectionString = strSrcConnection;

                    // Opened before any path checks, so a wrong server or bad credentials fail
                    // here and go to the catch block.
                    srcConnection.Open();
                }

                // Stays null without -ds, in which case Main skips WriteModuleData.
                OleDbConnection destConnection = null;
                if (Operators.CompareString(strDestSrvName, "", false) != 0)
                {
                    // reuse the source connection only if it has the same 
                    // server and user name info.
                    if ((Operators.CompareString(strDestSrvName, strSrcSrvName, false) == 0
                        & Operators.CompareString(strDestUserName, strSrcUserName, false) == 0))
                    {
                        destConnection = srcConnection;
                    }
                    else
                    {
                        destConnection = new OleDbConnection();

                        // Built the same way as the source string, from the destination switches.
                        string strDestConnection = "Provider=PIOLEDB;Data Source=" + strDestSrvName
                                           + ";Initial Catalog=pimodule;Log File=" + strLogFile
                                           + ";Log Level=2;";

                        if (Strings.Len(strDestUserName) > 0)
                            strDestConnection += "User ID=" + strDestUserName + ";Password=" + strDestUserPwd + ";";

                        else
                            strDestConnection += "Integrated Security=SSPI;";

                        destConnection.ConnectionString = strDestConnection;

                        destConnection.Open();
                    }
                }
                // -------------
                // END OF CREATE CONNECTION
                // -------------

                // we only verify the source path during the SI->XE or SI->SE operation
                if (Operators.CompareString(strSrcSrvName, "", false) != 0)
                {
                    // Sends one query to the source to confirm that each srcpath, joined with its
                    // srcname, names an existing module. A missing one raises an error naming it.
                    CheckPathNameValidity(srcConnection, tblPathInfo, "srcpath", "srcname");
                }

                // we only verify the destination path during the SI->SE or XI->SE operation
                if (Operators.CompareString(strDestSrvName, "", false) != 0)
                {
                    // Destination rows are checked by destpath alone, since destination paths have
                    // no name part.
                    CheckPathNameValidity(destConnection, tblPathInfo, "destpath");
                }

                DataSet tblModuleData = null;

                if (Operators.CompareString(strSrcSrvName, "", false) != 0)
                {
                    // ReadModuleData also adds tblPathInfo to the returned DataSet, so the
                    // pathinfo table goes along with the module data into an XML export.
                    tblModuleData = ReadModuleData(tblPathInfo, srcConnection);

                    if (tblModuleData.Tables["pimoduleh"].Rows.Count == 0)
                    {
                        // No modules matched the source paths. The run ends after this message,
                        // before any XML or destination write.
                        ShowInfo("No submodules for given module path...");
                        return;
                    }

                    // Has to run before the export or the write, because it creates pimodulehref,
                    // which both of them include.
                    AnalyzeModuleReferences(ref tblModuleData);
                }
                else
                {
                    ShowStatus("Reading data from XML...", 10);
                    // Later steps read the tables pathinfo, pimoduleh, pimodulehref, piversion,
                    // pialias and piproperty by name, as written by an -eXML export with its
                    // schema.
                    tblModuleData = new DataSet();
                    XmlReaderSettings xmlSettings = new XmlReaderSettings();
                    // The reader refuses DTDs and has no resolver, so no external resources are
                    // fetched while the file is parsed.
                    xmlSettings.DtdProcessing = DtdProcessing.Prohibit;
                    xmlSettings.XmlResolver = null;
                    using (XmlReader xmlReader = XmlReader.Create(strXMLImportFile, xmlSettings))
                    {
                        tblModuleData.ReadXml(xmlReader);
                    }

                    // The command-line -dmp paths replace the imported destpath values, matched by
                    // index. An imported index with no command-line row fails.
                    if (!CopyDestinationPaths(tblModuleData, tblPathInfo))
                        Information.Err().Raise(m_intInvalidSwitch, null, "-dmp switches don't match with source paths read from the XML file");
                }

                ArrayList lstNotConnectedSrvs = new ArrayList();
                // CheckAliases fills this list with the server of each alias that has no tag. A
                // false result only produces a warning, and WriteModuleData later drops those
                // aliases.
                if (!CheckAliases(ref tblModuleData, ref lstNotConnectedSrvs))
                {
                    ShowInfo("Alias information is not complete. "
                             + "Either tags don't exist anymore or "
                             + "PI-OLEDB couldn't establish an auto-connection to servers holding these tags "
                             + "(servers whose tags couldn't be accessed: " + StringList2String(lstNotConnectedSrvs)
                             + "). Aliases will be copied partially.");
                }

                if (Operators.CompareString(strXMLExportFile, "", false) != 0)
                {
                    ShowStatus("Writing data to XML...", 50);
                    // WriteSchema keeps the column types in the file, so a later -iXML import
                    // rebuilds the same typed tables.
                    tblModuleData.WriteXml(strXMLExportFile, XmlWriteMode.WriteSchema);
                }

                // Writing happens only with a destination connection; an export-only run stops
                // after the XML.
                if (!(destConnection == null))
                    WriteModuleData(tblModuleData, destConnection);

                ShowStatus("Closing Connections", 90);

                // A source connection reused as the destination is skipped here and closed once in
                // the next block.
                if (!(destConnection == null) && !(destConnection == srcConnection))
                {
                    destConnection.Close();
                }

                if (!(srcConnection == null))
                {
                    srcConnection.Close();
                }

                ShowStatus("Done", 100);
            }
            catch (Exception exc)
            {
                ProjectData.SetProjectError(exc);
                // Raised usage errors carry number 1. Any other exception, such as a provider
                // error, has a different number, so its message is shown and no usage text
                // follows. E.g. a duplicate switch shows its message first and then the usage
                // text.
                if (Operators.CompareString(Information.Err().Number.ToString(), "1", false) != 0
                    | Operators.CompareString(Information.Err().Description, "", false) != 0)
                {
                    // Source is the VB Err source text, shown in brackets before the message.
                    ShowError("[" + Information.Err().Source + "] " + Information.Err().Description);
                }

                if (Operators.CompareString(Information.Err().Number.ToString(), "1", false) == 0)
                {
                    PrintHelp();
                }
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Refresh forces an immediate repaint, so the form appears before the long work on this
        /// same thread begins.
        /// </summary>
        private static void InitStatus()
        {
            m_statusForm.Show();
            m_statusForm.Refresh();
        }

        /// <summary>
        /// Forwards a message and a percentage from 0 to 100 to the status form. Main and
        /// WriteModuleData call it with non-decreasing percentages.
        /// </summary>
        private static void ShowStatus(string strStatus, int iProgress)
        {
            m_statusForm.ShowStatus(strStatus, iProgress);
        }

        /// <summary>
        /// Blocking information box; the result is discarded.
        /// </summary>
        private static void ShowInfo(string strInfo)
        {
            var ret = Interaction.MsgBox(strInfo, MsgBoxStyle.Information);
        }

        /// <summary>
        /// Blocking critical-error box, used by the catch block in Main.
        /// </summary>
        private static void ShowError(string strInfo)
        {
            var ret = Interaction.MsgBox(strInfo, MsgBoxStyle.Critical);
        }

        /// <summary>
        /// Stores a value only into an empty field, unless bCanOverwrite is set, and returns
        /// whether it stored. Every caller passes the default false, so a repeated switch returns
        /// false and is reported as a duplicate.
        /// </summary>
        private static bool SaveSwitchValue(ref string strSwitchValue, string strValueToSave, bool bCanOverwrite = false)
        {
            if (Operators.CompareString(strSwitchValue, "", false) == 0 | bCanOverwrite)
            {
                strSwitchValue = strValueToSave;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parses text to an int and returns -1 for anything Conversions.ToInteger rejects. Callers
        /// treat -1 as invalid, so 'p1' and '-1' give the same result.
        /// </summary>
        private static int String2Integer(string strString)
        {
            // the default case 
            int Value = -1;

            try
            {
                Value = Conversions.ToInteger(strString);
            }
            catch (Exception exc)
            {
                // The conversion error is swallowed and Err is cleared again, so Main's Err object
                // is not left holding this error.
                ProjectData.SetProjectError(exc);
                int functionReturnValue = -1;
                ProjectData.ClearProjectError();
                return functionReturnValue;
            }

            return Value;
        }

        /// <summary>
        /// Splits at the last backslash: the path keeps the backslash and the name is the rest.
        /// E.g. '\Plant\Area' gives '\Plant\' and 'Area', and '\Plant\' gives '\Plant\' and ''.
        /// With no backslash it returns false and leaves both outputs untouched.
        /// </summary>
        private static bool SplitPathName(string strPathName, ref string strPath, ref string strName)
        {
            // InStrRev is 1-based and returns 0 when nothing is found, so Left(pos) includes the
            // backslash and Mid(pos + 1) starts after it.
            object intPos = Strings.InStrRev(strPathName, @"\");

            // no backslash found...
            if (Operators.ConditionalCompareObjectEqual(intPos, 0, false))
                return false;

            strPath = Strings.Left(strPathName, Conversions.ToInteger(intPos));
            strName = Strings.Mid(strPathName, Conversions.ToInteger(Operators.AddObject(intPos, 1)));

            return true;
        }

        // doubles single quotes so that a value can be used inside an SQL string literal
        private static string EscapeSqlString(string strValue)
        {
            // Null becomes an empty string, and e.g. a'b becomes a''b.
            return (strValue ?? "").Replace("'", "''");
        }

        // returns true if a path is saved; false otherwise (a path is not saved when there is already
        // information saved in this column of the same path and bCanOverwrite is false
        private static bool SavePathInfo(DataTable tblPathInfo, int intIndex, 
                string strSrcPath = "", string strSrcName = "", string strDestPath = "", int intDepth = -1, bool bCanOverwrite = false)
        {
            // Finds the row with this index, or creates it on first use, so all switches with one
            // index share a row.
            bool bFound=false; // determines whether a PathInfo table record has already been added
            DataRow drPathInfo = null;
            foreach (DataRow drPathInfoLocal in tblPathInfo.Rows)
            {
                drPathInfo = drPathInfoLocal;
                // Compared through VB object equality, so the int argument matches the stored
                // Int32 value.
                if (Operators.ConditionalCompareObjectEqual(drPathInfoLocal["index"],intIndex,false))
                {
                    bFound = true;
                    break;
                }
            }

            // if the record with this module index hasn't been added, create one
            if (!bFound)
            {
                // A new row has every column except index set to DBNull, which the duplicate check
                // below reads as unset.
                drPathInfo = tblPathInfo.NewRow();
                drPathInfo["index"] = intIndex;
                tblPathInfo.Rows.Add(drPathInfo);
            }

            // check whether a duplicate is being added and 
            // bCanOverwrite is false and return false to indicate ignorance of invalid values

            if (!bCanOverwrite & (!(Operators.CompareString(strSrcPath, "", false) == 0) & !(drPathInfo["srcpath"] == DBNull.Value)
                | !(Operators.CompareString(strSrcName, "", false) == 0) & !(drPathInfo["srcname"] == DBNull.Value)
                | !(Operators.CompareString(strDestPath, "", false) == 0) & !(drPathInfo["destpath"] == DBNull.Value)
                | !(intDepth == -1) & !(drPathInfo["depth"] == DBNull.Value)))
            {
                // The whole call is refused when any column it would set is already filled, and
                // nothing is written then. An argument of '' or null, or a depth of -1, means
                // 'leave this column', so e.g. -dmp1 after -smp1 passes.
                return false;
            }

            // save and overwrite the path information
            if (Operators.CompareString(strSrcPath, "", false) != 0)
            {
                // Only the arguments that were given are written, so separate calls fill separate
                // columns of the same row.
                drPathInfo["srcpath"] = strSrcPath;
            }
            if (Operators.CompareString(strSrcName, "", false) != 0)
            {
                drPathInfo["srcname"] = strSrcName;
            }
            if (Operators.CompareString(strDestPath, "", false) != 0)
            {
                drPathInfo["destpath"] = strDestPath;
            }
            if (intDepth != -1)
            {
                drPathInfo["depth"] = intDepth;
            }

            return true;
        }

        /// <summary>
        /// Returns true as soon as any row lacks a value in the column; an empty table gives false.
        /// </summary>
        private static bool CheckForNulls(DataTable tblPathInfo, string strColumn)
        {
            foreach (DataRow loopVariable in tblPathInfo.Rows)
            {
                if (loopVariable[strColumn] == DBNull.Value)
                    return true;
            }
            return false;
        }

        // made separate function in case we make the source interface more complicated
        private static bool CheckSourcePathNames(DataTable tblPathInfo)
        {
            // Compares every pair of rows once (j > i). Each side is srcpath, or srcpath + srcname
            // + '\' for -sm rows, so both end in a backslash. If either is a prefix of the other,
            // false is returned. E.g. '\Plant\' and '\Plant\Area\' fail, while '\Plant\A\' and
            // '\Plant\B\' pass.
            int i, j;
            for (i = 0; i <= checked(tblPathInfo.Rows.Count - 1); i = checked(i + 1))
            {
                DataRow loopVariable = tblPathInfo.Rows[i];
                string strPathName1 = Conversions.ToString(loopVariable["srcpath"]);
                if (!(loopVariable["srcname"] == DBNull.Value))
                {
                    strPathName1 = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(strPathName1, loopVariable["srcname"]), "\\"));
                }

                for (j = checked(i + 1); j <= checked(tblPathInfo.Rows.Count - 1); j = checked(j + 1))
                {
                    DataRow loopVariable1 = tblPathInfo.Rows[j];
                    string strPathName2 = Conversions.ToString(loopVariable1["srcpath"]);
                    if (!(loopVariable1["srcname"] == DBNull.Value))
                    {
                        strPathName2 = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(strPathName2, loopVariable1["srcname"]), "\\"));
                    }

                    if ((Operators.CompareString(Strings.Left(strPathName1, Strings.Len(strPathName2)), strPathName2, false) == 0))
                        return false;
                    if (Operators.CompareString(Strings.Left(strPathName2, Strings.Len(strPathName1)), strPathName1, false) == 0)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one SELECT with a moduleuid column per row, aliased to the path, e.g. SELECT
        /// moduleuid('\Plant\Area') AS "\Plant\Area". It raises on the first NULL result. The
        /// returned object is always the default null.
        /// </summary>
        private static object CheckPathNameValidity(OleDbConnection connection, DataTable tblPathInfo, string strPathCol, string strNameCol = "")
        {
            bool bFirstColumn = true;

            object BuildModuleHQueryReturn = default;
            DataRow drPathInfo = null;
            string moduleHqueryStr = "SELECT ";

            drPathInfo = null;
            foreach (DataRow drPathInfoLocal in tblPathInfo.Rows)
            {
                drPathInfo = drPathInfoLocal;
                string strPathName = Conversions.ToString(drPathInfoLocal[strPathCol]);
                if (Operators.CompareString(strNameCol, "", false) != 0)
                {
                    // E.g. srcpath '\Plant\' and srcname 'Area' join to '\Plant\Area'.
                    strPathName = Conversions.ToString(Operators.ConcatenateObject(strPathName, drPathInfo[strNameCol])); // concat name
                }
                if (Operators.CompareString(Strings.Right(strPathName, 1), @"\", false) == 0)
                {
                    // E.g. '\Plant\Area\' becomes '\Plant\Area'. The root '\' becomes '' and is
                    // not queried.
                    strPathName = Strings.Left(strPathName, checked(Strings.Len(strPathName) - 1)); // trim trailing backslash...
                }

                if (Operators.CompareString(strPathName, "", false) != 0)
                {
                    if (!bFirstColumn)
                    {
                        moduleHqueryStr += ", ";
                    }
                    // Single quotes are doubled for the string literal and double quotes for the
                    // column alias.
                    moduleHqueryStr += "moduleuid('" + EscapeSqlString(strPathName) + "') AS \"" + strPathName.Replace("\"", "\"\"") + "\"";
                    bFirstColumn = false;
                }
            }

            // if we found valid sm paths, try querying for them
            if (!bFirstColumn)
            {
                var dbCommand = new OleDbCommand(moduleHqueryStr, connection);
                OleDbDataReader dbReader = dbCommand.ExecuteReader();
                // Reads the single result row; a DBNull column means moduleuid found nothing at
                // that path.
                dbReader.Read();

                int intCounter;

                for (intCounter = 0; intCounter <= checked(dbReader.FieldCount - 1); intCounter = checked(intCounter + 1))
                {
                    if (dbReader.IsDBNull(intCounter))
                    {
                        // The column name is the path itself, so the error names the missing
                        // module. The reader is closed before the raise.
                        string strMissingName = dbReader.GetName(intCounter);
                        dbReader.Close();
                        Information.Err().Raise(m_intInvalidSwitch, null, strMissingName + " module doesn't exist");
                    }
                }

                dbReader.Close();
            }

            return BuildModuleHQueryReturn;
        }

        /// <summary>
        /// Fills a DataSet named MyMDBCopy with pathinfo plus pimoduleh, piversion, pialias and
        /// piproperty for the selected modules. The caller's tblPathInfo is added to this DataSet
        /// itself.
        /// </summary>
        private static DataSet ReadModuleData(DataTable tblPathInfo, OleDbConnection connection)
        {
            DataSet moduleDataSet = new DataSet();
            moduleDataSet.DataSetName = "MyMDBCopy";
            moduleDataSet.Tables.Add(tblPathInfo);

            string strSQLString = "";
            DataRow drModuleH;

            bool bFirstRow;

            // One or two selects per pathinfo row, ordered by path, so a path sorts ahead of the
            // longer paths it prefixes. AnalyzeModuleReferences relies on that order.
            strSQLString = BuildPiModuleHQuery(tblPathInfo, "path, name, effective, uid");
            strSQLString += " ORDER BY path";

            var moduleHAdapter = new OleDbDataAdapter(strSQLString, connection);
            // The timeout is applied only when -t was given; the same test guards each adapter
            // below.
            if (m_intCmdTimeout != -1)
            {
                moduleHAdapter.SelectCommand.CommandTimeout = m_intCmdTimeout;
            }

            // Rows stay in the Added state, so the later Update in WriteModuleData inserts every
            // pimoduleh row.
            moduleHAdapter.AcceptChangesDuringFill = false;

            ShowStatus("Reading modules data from the source server...", 10);

            // fill pimoduleh
            moduleHAdapter.Fill(moduleDataSet, "pimoduleh");

            // No modules found: the other tables are not created, and Main stops on this empty
            // result.
            if (moduleDataSet.Tables["pimoduleh"].Rows.Count == 0)
            {
                return moduleDataSet;
            }

            // construct the where clause for fetching data from other tables
            string strWhereUIDs = "";
            string whereStatement = "";


            drModuleH = null;
            bFirstRow = true;

            foreach (DataRow drModuleHLocal in moduleDataSet.Tables["pimoduleh"].Rows)
            {
                drModuleH = drModuleHLocal;
                if (!bFirstRow)
                {
                    strWhereUIDs += ", ";
                    whereStatement += " OR ";
                }

                // Builds two filters from every fetched module. strWhereUIDs becomes 'u1', 'u2'
                // for piversion. whereStatement becomes (moduleuid = 'u1' AND  moduleeffective =
                // 'e1') OR ... for aliases and properties, using the string form of each effective
                // value.
                strWhereUIDs = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(strWhereUIDs + "'", drModuleH["uid"]), "'"));
                whereStatement = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(whereStatement + "(moduleuid = '", drModuleH["uid"]), "' AND "), " moduleeffective = '"), drModuleH["effective"]), "')"));

                bFirstRow = false;
            }

            // fetch piversion, pialias and piproperty
            strSQLString = "SELECT moduleuid, comment, obsolete FROM piversion";
            strSQLString += " WHERE moduleuid IN (" + strWhereUIDs + ")";

            moduleHAdapter = new OleDbDataAdapter(strSQLString, connection);
            if (m_intCmdTimeout != -1)
            {
                moduleHAdapter.SelectCommand.CommandTimeout = m_intCmdTimeout;
            }

            // piversion rows are accepted as Unchanged. WriteModuleData later changes their
            // moduleuid, so the adapter sends UPDATEs rather than INSERTs for them.
            moduleHAdapter.AcceptChangesDuringFill = true;

            ShowStatus("Reading versions data from the source server...", 20);

            // fill piversion
            moduleHAdapter.Fill(moduleDataSet, "piversion");

            strSQLString = "SELECT moduleuid, moduleeffective, name, server, tag FROM pialias";
            strSQLString += " WHERE " + whereStatement;

            moduleHAdapter = new OleDbDataAdapter(strSQLString, connection);
            if (m_intCmdTimeout != -1)
            {
                moduleHAdapter.SelectCommand.CommandTimeout = m_intCmdTimeout;
            }

            // Added state again, so alias rows are inserted at the destination.
            moduleHAdapter.AcceptChangesDuringFill = false;

            ShowStatus("Reading aliases data from the source server...", 30);

            // fill pialias
            moduleHAdapter.Fill(moduleDataSet, "pialias");

            strSQLString = "SELECT moduleuid, moduleeffective, path, name, value FROM piproperty";
            strSQLString += " WHERE " + whereStatement + " ORDER BY path";

            moduleHAdapter = new OleDbDataAdapter(strSQLString, connection);
            if (m_intCmdTimeout != -1)
            {
                moduleHAdapter.SelectCommand.CommandTimeout = m_intCmdTimeout;
            }

            // Added state, so property rows are inserted at the destination too.
            moduleHAdapter.AcceptChangesDuringFill = false;

            ShowStatus("Reading properties data from the source server...", 40);

            moduleHAdapter.Fill(moduleDataSet, "piproperty");
            return moduleDataSet;
        }


        /// <summary>
        /// Returns a UNION ALL of selects over pimoduleh using strSelectClause as the column list.
        /// With bDestSrv the path comes from destpath, while the name still comes from srcname.
        /// E.g. srcpath '\Plant\' with srcname 'Area' gives SELECT ... WHERE path = '\Plant\' AND
        /// name = 'Area' UNION ALL SELECT ... WHERE path LIKE '\Plant\Area\%'.
        /// </summary>
        public static string BuildPiModuleHQuery(DataTable tblPathInfo, string strSelectClause, bool bDestSrv = false)
        {
            string strResult = "";
            DataRow drPathInfo = null;

            bool bFirstRow = true;

            foreach (DataRow drPathInfoLocal in tblPathInfo.Rows)
            {

                drPathInfo = drPathInfoLocal;
                if (!bFirstRow)
                {
                    strResult += " UNION ALL ";
                }

                string strPath = "" ;
                // ReadModuleData calls this with bDestSrv false; WriteModuleData calls it with
                // true after its insert.
                if (!bDestSrv)
                {
                    strPath = Conversions.ToString(drPathInfoLocal["srcpath"]);
                } 
                else
                {
                    strPath = Conversions.ToString(drPathInfoLocal["destpath"]);
                }

                string strName = "" ;

                if (!(drPathInfoLocal["srcname"] == DBNull.Value))
                {
                    strName = Conversions.ToString(drPathInfoLocal["srcname"]);
                }

                // module name

                if (Operators.CompareString(strName, "", false) != 0)
                {
                    // With a name, the named module itself is selected too; without one, only what
                    // lies below the path is.
                    strResult += "SELECT " + strSelectClause + " FROM pimoduleh";
                    strResult += " WHERE path = '" + EscapeSqlString(strPath) + "'";
                    strResult += " AND name = '" + EscapeSqlString(strName) + "' UNION ALL ";
                }

                // module 'children'

                strResult += "SELECT " + strSelectClause + " FROM pimoduleh";
                strResult += " WHERE path LIKE '" + EscapeSqlString(strPath);
                if (Operators.CompareString(strName, "", false) != 0)
                {
                    // pimodule.path ends with a backslash
                    strResult += EscapeSqlString(strName) + @"\";
                }
                // The trailing % in LIKE matches every deeper path below the prefix.
                strResult += "%'";

                // depth constraint

                if (!(drPathInfoLocal["depth"] == DBNull.Value))
                {
                    // requesting all submodules
                    if ((Operators.CompareString(strPath, @"\", false) == 0 & Operators.CompareString(strName, "", false) == 0))
                    {
                        // For the root path '\' without a name, the limit is an absolute level.
                        // E.g. depth 2 gives 'AND level < 2'.
                        strResult = Conversions.ToString(Operators.ConcatenateObject(strResult + " AND level < ", drPathInfoLocal["depth"]));
                    }

                    else
                    {
                        // requesting 1 or more levels of submodules. Must add am extra level, because depth 1
                        // means immediate submodules.
                        string strPath2 = strPath;
                        string strName2 = strName;
                        if (Operators.CompareString(strName2, "", false) == 0)
                        {
                            // For a -smp path such as '\Plant\Area\', the trailing backslash is
                            // dropped and the rest is split into '\Plant\' and 'Area', so the
                            // subquery can find that module's own row.
                            SplitPathName(Strings.Left(strPath2, checked(Strings.Len(strPath2) - 1)), ref strPath2, ref strName2);
                        }

                        // The limit is relative to the anchor module's level. E.g. depth 1 gives
                        // 'AND level <= (SELECT level + 1 FROM pimoduleh WHERE path = '\Plant\'
                        // AND name = 'Area')'.
                        strResult = Conversions.ToString(Operators.ConcatenateObject(strResult + " AND level <= (SELECT level + ", drPathInfoLocal["depth"]));

                        strResult += " FROM pimoduleh";
                        strResult += " WHERE path = '" + EscapeSqlString(strPath2) + "'";
                        strResult += " AND name = '" + EscapeSqlString(strName2) + "')";
                    }
                }

                bFirstRow = false;
            }

            return strResult;
        }


        // -------------
        // CHANGE MODULE REFERENCES
        // -------------

        // move repeated occurrences of the same module (module references) from pimoduleh
        // to the new pimodulehref table; references below an already recorded reference
        // are dropped.
        // NOTE: WE CHANGE CONTENTS OF THE CALLER'S VARIABLES HERE!!!
        private static object AnalyzeModuleReferences(ref DataSet moduleDataSet)
        {
            // Always returns this default null; all the work is done on the DataSet's tables.
            object AnalyzeModuleReferencesReturn = default;

            int intModuleCounter;

            DataTable tblModuleH = moduleDataSet.Tables["pimoduleh"];

            // Adds pimodulehref to the DataSet, so it is exported to XML and written by
            // WriteModuleData. The name can be added only once per DataSet.
            DataTable tblModuleHR = moduleDataSet.Tables.Add("pimodulehref");
            tblModuleHR.Columns.Add("path", Type.GetType("System.String"));
            tblModuleHR.Columns.Add("name", Type.GetType("System.String"));
            tblModuleHR.Columns.Add("uid", Type.GetType("System.String"));

            // The row count is read again on each pass, because rows are removed inside the loop.
            for (intModuleCounter = 0; intModuleCounter < checked(tblModuleH.Rows.Count); intModuleCounter = checked(intModuleCounter + 1))
            {
                DataRow drModuleH = null;
                drModuleH = tblModuleH.Rows[intModuleCounter];

                object moduleFullPath = RuntimeHelpers.GetObjectValue(drModuleH["path"]);
                object moduleUID = RuntimeHelpers.GetObjectValue(drModuleH["uid"]);

                int intModuleCounter2;

                // Only earlier rows are searched, so the first occurrence of a UID stays in
                // pimoduleh and every later one is taken out.
                for (intModuleCounter2 = 0; intModuleCounter2 <= checked(intModuleCounter - 1); intModuleCounter2 = checked(intModuleCounter2 + 1))
                {
                    if (Operators.ConditionalCompareObjectEqual(tblModuleH.Rows[intModuleCounter2]["uid"], moduleUID, false))
                    {
                        bool bReference = true;
                        DataRow drPathInfo = null;
                        foreach (DataRow drPathInfoLocal in tblModuleHR.Rows)
                        {
                            drPathInfo = drPathInfoLocal;
                            string pathInfoFullPath = Conversions.ToString(Operators.ConcatenateObject(drPathInfo["path"], drPathInfo["name"]));
                            // A later occurrence whose parent path starts with a recorded
                            // reference's path + name lies inside that reference and is dropped
                            // without a new record. E.g. with the reference path '\A\' and name
                            // 'X', a row at path '\A\X\' matches the prefix '\A\X'.
                            if (Operators.CompareString(Strings.Left(Conversions.ToString(moduleFullPath), Strings.Len(pathInfoFullPath)), pathInfoFullPath, false) == 0)
                            {
                                bReference = false;
                            }
                        }

                        if (bReference)
                        {
                            drPathInfo = tblModuleHR.NewRow();
                            drPathInfo["path"] = RuntimeHelpers.GetObjectValue(moduleFullPath);
                            drPathInfo["name"] = RuntimeHelpers.GetObjectValue(drModuleH["name"]);
                            drPathInfo["uid"] = RuntimeHelpers.GetObjectValue(moduleUID);
                            tblModuleHR.Rows.Add(drPathInfo);
                        }

                        // RemoveAt takes the row out of the table rather than marking it deleted,
                        // so no DELETE reaches the destination. Stepping the counter back makes
                        // the loop revisit the row that moved into this slot.
                        tblModuleH.Rows.RemoveAt(intModuleCounter);
                        intModuleCounter = checked(intModuleCounter - 1); // Go back up, do the right thing at end.
                        break;
                    }
                }
            }
            return AnalyzeModuleReferencesReturn;
        }

        // -------------
        // END OF CHANGE MODULE REFERENCES
        // -------------

        // -------------
        // CHECK ALIASES
        // -------------

        // return true if each alias has a valid tag name; false otherwise
        // also sets the list of servers that failed to connect because of PI-OLEDB's
        // non-deterministic auto-connect algorithm
        private static bool CheckAliases(ref DataSet moduleDataSet, ref ArrayList lstNamesOfNotConnectedSrvs)
        {
            // Cleared first, so the list holds only servers found by this call.
            lstNamesOfNotConnectedSrvs.Clear();

            bool bResult = false;

            DataRow drAlias;

            DataTable tblAlias = moduleDataSet.Tables["pialias"];


            drAlias = null;
            foreach (DataRow drAliasLocal in tblAlias.Rows)
            {
                drAlias = drAliasLocal;
                // A DBNull tag marks an incomplete alias. Its server is added once per such alias,
                // so a server can appear more than once.
                if (drAliasLocal["tag"] == DBNull.Value)
                {
                    bResult = true;
                    if (drAliasLocal["server"] != DBNull.Value)
                        lstNamesOfNotConnectedSrvs.Add(RuntimeHelpers.GetObjectValue(drAliasLocal["server"]));
                }
            }

            // True only when every alias has a tag; an empty pialias table gives true.
            return !bResult;
        }

        /// <summary>
        /// Joins the items with ', ', e.g. s1 and s2 give 's1, s2'; an empty list gives an empty
        /// string.
        /// </summary>
        private static string StringList2String(ArrayList lstStrings)
        {
            string strResult="";
            bool bFirst = true;
            string strName = "";

            foreach (var strNameLocal in lstStrings)
            {
                strName = Conversions.ToString(strNameLocal);
                if (!bFirst)
                    strResult += ", ";

                strResult += strName;

                bFirst = false;
            }

            return strResult;
        }

        // copy destination paths given on the command line to the PathInfo table read from the XML file
        // each destination path must correspond to a source path
        // returns true if all paths have been successfully copied
        // returns false otherwise
        private static bool CopyDestinationPaths(DataSet moduleDataSet, DataTable tblPathInfo)
        {
            // Walks the imported rows, not the command-line rows, so command-line indexes missing
            // from the file are ignored.
            foreach (DataRow drPathInfoMDBCopy in moduleDataSet.Tables["pathinfo"].Rows)
            {
                bool bFound = false;
                foreach (DataRow drPathInfoVBQuery in tblPathInfo.Rows)
                {
                    if (Operators.ConditionalCompareObjectEqual(drPathInfoMDBCopy["index"], drPathInfoVBQuery["index"], false))
                    {
                        // The command-line destpath is copied as is, DBNull included when that
                        // index had no -dmp switch.
                        drPathInfoMDBCopy["destpath"] = RuntimeHelpers.GetObjectValue(drPathInfoVBQuery["destpath"]);
                        bFound = true;
                        break;
                    }
                }

                // The first imported index with no command-line row stops the copy and returns
                // false.
                if (!bFound)
                { return false; }
            }

            return true;
        }

        /// <summary>
        /// Rewrites source paths to destination paths, inserts the pimoduleh rows and reads back
        /// the new UIDs. It then maps each stored UID to its new one and writes references,
        /// versions, aliases and properties. It always returns the default null.
        /// </summary>
        private static object WriteModuleData(DataSet moduleDataSet, OleDbConnection connection)
        {
            object WriteModuleDataReturn = default;


            // aliases with no tag names can't be in the database
            RemoveIncompleteAliases(moduleDataSet);

            OleDbDataAdapter adapter;
            OleDbParameter param;
            OleDbParameterCollection dParams;

            DataRow drModule, drPI;
            // Maps each source module UID to the UID the destination gave the copied module.
            SortedList slGuidList = new SortedList();

            string strPath;
            string strName;
            string strPathName;

            DataTable tblPathInfo = moduleDataSet.Tables["pathinfo"];
            DataTable tblPIHQuery;

            DataTable tblModuleH = moduleDataSet.Tables["pimoduleh"];
            DataTable tblModuleHR = moduleDataSet.Tables["pimodulehref"];

            drModule = null;
            drPI = null;
            strPath = "";
            strName = "";
            strPathName = "";

            // modify pimoduleh paths to use new hierarchies
            foreach (DataRow drModuleLocal in tblModuleH.Rows)
            {
                drModule = drModuleLocal;
                strPath = Conversions.ToString(drModule["path"]);
                strName = Conversions.ToString(drModule["name"]);
                strPathName = strPath + strName;

                ReplacePath(ref strPathName, tblPathInfo);

                // E.g. with srcpath '\Plant\', srcname 'Area' and destpath '\Backup\', path
                // '\Plant\Area\' with name 'Unit' becomes the full path '\Backup\Area\Unit'.
                // Dropping the 4-character name leaves path '\Backup\Area\'. The name itself is
                // never changed.
                drModule["path"] = Strings.Left(strPathName, checked(Strings.Len(strPathName) - Strings.Len(strName)));
            }

            // modify pimodulehref paths
            foreach (DataRow drModuleLocal in tblModuleHR.Rows)
            {
                drModule = drModuleLocal;
                strPath = Conversions.ToString(drModule["path"]);
                strName = Conversions.ToString(drModule["name"]);
                strPathName = strPath + strName;

                ReplacePath(ref strPathName, tblPathInfo);

                // References are remapped the same way and keep their names.
                drModule["path"] = Strings.Left(strPathName, checked(Strings.Len(strPathName) - Strings.Len(strName)));
            }

            // write data to the destination server
            adapter = new OleDbDataAdapter();
            // Positional ? parameters are filled in the order they are added, from the named
            // source columns of each row.
            adapter.InsertCommand = new OleDbCommand("INSERT INTO pimoduleh (path, name, effective) VALUES (?, ?, ?)", connection);
            dParams = adapter.InsertCommand.Parameters;
            param = dParams.Add("path", OleDbType.Char);
            param.SourceColumn = "path";
            param = dParams.Add("name", OleDbType.Char);
            param.SourceColumn = "name";
            param = dParams.Add("effective", OleDbType.DBTimeStamp);
            param.SourceColumn = "effective";

            ShowStatus("Writing modules data to the destination server...", 50);
            // Inserts only rows still in the Added state, from ReadModuleData or from the import.
            adapter.Update(moduleDataSet, "pimoduleh");

            // -------------
            // GENERATE NEW UIDS
            // -------------

            // The destination database creates a new module UID for each copied module.
            // A query matches the copied module path/names to the UIDs of the module
            // copies in the target database, so the source UIDs can be mapped to the new ones.

            // query module UIDs of modules that have been just copied
            var moduleUIDAdapter = new OleDbDataAdapter(BuildPiModuleHQuery(tblPathInfo, "path + name AS pathname, uid", true), connection);
            if (m_intCmdTimeout != -1)
            {
                moduleUIDAdapter.SelectCommand.CommandTimeout = m_intCmdTimeout;
            }

            tblPIHQuery = new DataTable();
            // Each result row holds path + name as pathname together with the destination uid, for
            // every module under the destination paths.
            moduleUIDAdapter.Fill(tblPIHQuery);

            foreach (DataRow drModuleLocal in tblModuleH.Rows)
            {
                drModule = drModuleLocal;
                strPathName = Conversions.ToString(Operators.ConcatenateObject(drModule["path"], drModule["name"]));

                foreach (DataRow drPILocal in tblPIHQuery.Rows)
                {
                    drPI = drPILocal;
                    if (Operators.ConditionalCompareObjectEqual(strPathName, drPI["pathname"], false))
                    {
                        // A module's rewritten path + name, e.g. '\Backup\Area\' + 'Unit', is
                        // matched to the queried pathname '\Backup\Area\Unit', and its old uid is
                        // mapped to the queried uid. The inner loop stops at the first match.
                        slGuidList[RuntimeHelpers.GetObjectValue(drModule["uid"])] = RuntimeHelpers.GetObjectValue(drPI["uid"]);
                        break;
                    }
                }
            }

            // -------------
            // END OF GENERATE NEW UIDS
            // -------------

            // Now, that the sub-modules  have been copied, make copies of pialias and piversion and properties
            DataTable tblPI = moduleDataSet.Tables["piversion"];
            DataTable tblPIAlias = moduleDataSet.Tables["pialias"];
            DataTable tblProperty = moduleDataSet.Tables["piproperty"];

            // modify UIDs
            foreach (DataRow drModuleLocal in tblModuleHR.Rows)
            {
                drModule = drModuleLocal;
                // References still hold the source UID of the module they point to, so they are
                // redirected to that module's new UID. SortedList returns null for a UID that is
                // not in the map.
                drModule["uid"] = RuntimeHelpers.GetObjectValue(slGuidList[RuntimeHelpers.GetObjectValue(drModule["uid"])]);
            }

            // create new records with new module uids and write them to the destination server
            tblPI.AcceptChanges(); // mark all records as unchanged, the new uids mark them as modified


            // Changing moduleuid turns each Unchanged version row into Modified, and only then
            // does the UPDATE command below run for it.
            foreach (DataRow drPILocal in tblPI.Rows)
            {
                drPI = drPILocal;
                drPI["moduleuid"] = RuntimeHelpers.GetObjectValue(slGuidList[RuntimeHelpers.GetObjectValue(drPI["moduleuid"])]);
            }

            // Alias and property rows are still Added, so only their moduleuid changes before the
            // insert.
            foreach (DataRow drAliasLocal in tblPIAlias.Rows)
            {
                drModule = drAliasLocal;
                drModule["moduleuid"] = RuntimeHelpers.GetObjectValue(slGuidList[RuntimeHelpers.GetObjectValue(drModule["moduleuid"])]);
            }

            foreach (DataRow drPropertyLocal in tblProperty.Rows)
            {
                drModule = drPropertyLocal;
                drModule["moduleuid"] = RuntimeHelpers.GetObjectValue(slGuidList[RuntimeHelpers.GetObjectValue(drModule["moduleuid"])]);
            }

            adapter = new OleDbDataAdapter();
            // Each reference is written to pimoduleh as its remapped path plus the new UID of the
            // module it points to.
            adapter.InsertCommand = new OleDbCommand("INSERT INTO pimoduleh (path, uid) VALUES (?, ?)", connection);
            dParams = adapter.InsertCommand.Parameters;
            param = dParams.Add("path", OleDbType.Char);
            param.SourceColumn = "path";
            param = dParams.Add("uid", OleDbType.Char);
            param.SourceColumn = "uid";

            ShowStatus("Writing module references data to the destination server...", 60);
            adapter.Update(moduleDataSet, "pimodulehref");

            adapter = new OleDbDataAdapter();
            // The WHERE uses the new UID, so the destination's piversion rows for the copied
            // modules get the source comment and obsolete values.
            adapter.UpdateCommand = new OleDbCommand("UPDATE piversion SET comment = ?, obsolete = ? WHERE moduleuid = ?", connection);
            dParams = adapter.UpdateCommand.Parameters;
            param = dParams.Add("comment", OleDbType.Char);
            param.SourceColumn = "comment";
            param = dParams.Add("obsolete", OleDbType.DBTimeStamp);
            param.SourceColumn = "obsolete";
            param = dParams.Add("moduleuid", OleDbType.Char);
            param.SourceColumn = "moduleuid";

            // Update sends this command only for Modified rows; this adapter has no InsertCommand.
            adapter.Update(moduleDataSet, "piversion");

            adapter = new OleDbDataAdapter();
            // moduleeffective is copied unchanged from the source row.
            adapter.InsertCommand = new OleDbCommand("INSERT INTO pialias (moduleuid, moduleeffective, name, server, tag) VALUES (?, ?, ?, ?, ?)", connection);
            dParams = adapter.InsertCommand.Parameters;
            param = dParams.Add("moduleuid", OleDbType.Char);
            param.SourceColumn = "moduleuid";
            param = dParams.Add("moduleeffective", OleDbType.DBTimeStamp);
            param.SourceColumn = "moduleeffective";
            param = dParams.Add("name", OleDbType.Char);
            param.SourceColumn = "name";
            param = dParams.Add("server", OleDbType.Char);
            param.SourceColumn = "server";
            param = dParams.Add("tag", OleDbType.Char);
            param.SourceColumn = "tag";

            ShowStatus("Writing aliases data to the destination server...", 70);

            adapter.Update(moduleDataSet, "pialias");

            adapter = new OleDbDataAdapter();
            adapter.InsertCommand = new OleDbCommand("INSERT INTO piproperty (moduleuid, moduleeffective, path, name, value) VALUES (?, ?, ?, ?, ?)", connection);
            dParams = adapter.InsertCommand.Parameters;
            param = dParams.Add("moduleuid", OleDbType.Char);
            param.SourceColumn = "moduleuid";
            param = dParams.Add("moduleeffective", OleDbType.DBTimeStamp);
            param.SourceColumn = "moduleeffective";
            param = dParams.Add("path", OleDbType.Char);
            param.SourceColumn = "path";
            param = dParams.Add("name", OleDbType.Char);
            param.SourceColumn = "name";
            // Variant lets property values of any type pass through.
            param = dParams.Add("value", OleDbType.Variant);
            param.SourceColumn = "value";

            ShowStatus("Writing properties data to the destination server...", 80);
            adapter.Update(moduleDataSet, "piproperty");

            return WriteModuleDataReturn;
        }

        // NOTE: this function changes the contents of the caller's variable!!!

        // In the resultant DataSet/database, only keep module aliases that have valid tag names.
        // Aliases with invalid tags would come up if the auto-connect method failed for
        // PI-OLEDB.
        private static object RemoveIncompleteAliases(DataSet moduleDataSet)
        {
            object RemoveIncompleteAliasesReturn = default;

            int intModuleAliasCounter;

            DataTable tblModuleAlias = moduleDataSet.Tables["pialias"];

            intModuleAliasCounter = 0;
            // The counter advances only when a row is kept, because RemoveAt shifts the next row
            // into the current slot. Removed rows leave the table entirely, so no DELETE is sent.
            while (intModuleAliasCounter < tblModuleAlias.Rows.Count)
            {
                if (tblModuleAlias.Rows[intModuleAliasCounter]["tag"] == DBNull.Value)
                {
                    tblModuleAlias.Rows.RemoveAt(intModuleAliasCounter);
                }
                else 
                {
                    intModuleAliasCounter = checked(intModuleAliasCounter + 1);
                }
            }

            // Always returns the default null.
            return RemoveIncompleteAliasesReturn;
        }

        // Replaces the source parts of strPathName with their copied counterparts
        //
        // NOTE: this function changes the contents of the caller's variable!!!
        //
        // We don't worry about duplicates checking, since we have taken care of that earlier.
        private static object ReplacePath(ref string strPathName, DataTable tblPathInfo)
        {
            object ReplacePathReturn = default;

            DataRow drPathInfo = null;
            string strSrcPathEntry;
            string strDestPathEntry;

            // The first row whose source subtree contains the path wins. The '\' appended in the
            // test lets the -sm module itself match, e.g. '\Plant\Area' + '\' matches
            // '\Plant\Area\'.
            foreach (DataRow drPathInfoLocal in tblPathInfo.Rows)
            {
                drPathInfo = drPathInfoLocal;
                strSrcPathEntry = Conversions.ToString(drPathInfoLocal["srcpath"]);
                // For a -sm row the entry becomes srcpath + srcname + '\', e.g. '\Plant\Area\'.
                strDestPathEntry = Conversions.ToString(Operators.ConcatenateObject(strSrcPathEntry, drPathInfoLocal["srcname"]));
                if (!(drPathInfoLocal["srcname"] == DBNull.Value))
                {
                    strDestPathEntry += "\\";
                }

                // check if the path we have is under a SrcPath subtree
                if (Operators.CompareString(Strings.Left(strPathName + "\\", Strings.Len(strDestPathEntry)), strDestPathEntry, false) == 0)
                {
                    // Only srcpath is cut off, with destpath put in front, so for -sm rows the
                    // module name stays in the result. E.g. '\Plant\Area\Unit' becomes '\Backup\'
                    // + 'Area\Unit'. A path that matches no row is left unchanged.
                    strPathName = Conversions.ToString(Operators.ConcatenateObject(drPathInfoLocal["destpath"], Strings.Mid(strPathName, checked(Strings.Len(strSrcPathEntry) + 1)))); 
                    // DestPath + the rest of the path
                    break;
                }
            }

            return ReplacePathReturn;
        }

        /// <summary>
        /// Shows the usage text in an information box. The switch names appear in mixed case, but
        /// Main matches them case-insensitively. It always returns the default null.
        /// </summary>
        private static object PrintHelp()
        {
            object PrintHelpReturn = default;
            string strHelp = "Usage:\r\n";
            strHelp += " -h           print this screen\r\n";
            strHelp += " -ss          source server\r\n";
            strHelp += " -su          source user\r\n";
            strHelp += " -sp          source password\r\n";
            strHelp += " -ds          destination server\r\n";
            strHelp += " -du          destination user\r\n";
            strHelp += " -dp          destination password\r\n";
            strHelp += " -smp1...N    source module path(s)\r\n";
            strHelp += " -sm1...N     source module(s)\r\n";
            strHelp += " -dmp1...N    destination module path(s)\r\n";
            strHelp += " -d1...N      nesting depth(s)\r\n";
            strHelp += " -iXML        import XML file\r\n";
            strHelp += " -eXML        export XML file\r\n";
            strHelp += " -t           command timeout\r\n";
            strHelp += " -log         log file";

            ShowInfo(strHelp);

            return PrintHelpReturn;
        }
    }
}
