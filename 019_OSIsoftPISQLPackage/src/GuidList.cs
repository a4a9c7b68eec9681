/*
 * Holds the package's identifiers as GUID strings, grouped by package, option pages, tool-window
 * persistence and editor or language, and parses four of them into Guid values. The strings are
 * const so they can be used where a compile-time constant is required, such as attribute
 * arguments, which a Guid value cannot be.
 */
using System;

namespace OSIsoft.PISQLPackage
{
    static class GuidList
    {
        /// <summary>
        /// Only the string form of the package GUID is kept here.
        /// </summary>
        public const string guidPISQLPackagePkgString = "f09f3069-b131-4b77-9a47-7ee0af8ef81f";
        public const string guidPISQLPackageCmdSetString = "236bd44d-c746-40dd-8e79-72eb14f1c62f";

        // GUID for option pages
        public const string guidBasicOptionsGuidString = "090A7ED8-7000-4df1-A141-22AB688E21E6";
        public const string guidFontOptionsGuidString = "159B54EC-3959-44c5-AEBF-AC676E495604";
        public const string guidQueryExecutionGuidString = "9EE7F3D1-DD70-4720-9C4A-AE9A63D8A892";
        public const string guidQueryResultGuidString = "0CEF8AE1-076F-4323-A739-D4F6C905D06E";

        // VS Tool window persistance
        public const string guidToolWindowPersistanceString = "316a4857-fc59-4396-94ba-465f758a6e70";
        public const string guidRelationalSearchesToolWindowPersistanceString = "BBCCE346-AFE6-418E-8487-EDB1E4EFC4BE";
        
        // VS Project
        public const string guidEditorFactoryString = "8bfcf07d-4aca-46dc-91ad-d57788b50f39";
        public const string guidPiSqlLanguageString = "868CFA6C-57C5-4411-8EA9-7632A0370CF8";
        public const string guidIronPythonLanguageString = "ae8ce01a-b3ff-4c19-8c80-54669c197f2c";

        /// <summary>
        /// Each Guid is parsed from its matching string when the class is first used, so both forms
        /// stay equal. A malformed string would make that first use throw a type initialization
        /// error.
        /// </summary>
        public static readonly Guid guidPISQLPackageCmdSet = new Guid(guidPISQLPackageCmdSetString);
        public static readonly Guid guidEditorFactory = new Guid(guidEditorFactoryString);
        public static readonly Guid guidToolWindowPersistance = new Guid(guidToolWindowPersistanceString);
        public static readonly Guid guidPiSqlLanguage = new Guid(guidPiSqlLanguageString);
    }
}
