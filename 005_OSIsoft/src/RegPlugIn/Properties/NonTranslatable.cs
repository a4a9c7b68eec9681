/*
 * Gives typed, static access to string entries of the "RegPlugIn.Properties.NonTranslatable"
 * resources embedded in this assembly. A single ResourceManager is created on first use and shared
 * by all members. Each string property calls GetString with a key that is the literal text of its
 * own name and passes the Culture override. When that override is null, ResourceManager uses the
 * calling thread's UI culture. No values live in this code; they all come from the resources.
 */
namespace RegPlugIn.Properties {
    
    
    /// <summary>
    ///   とは、リソースの検索などに使用する、型指定された強力なリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバを追加または削除するには .ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class NonTranslatable {
        
        /// <summary>
        /// One ResourceManager serves every property; it is created on the first read of
        /// ResourceManager.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// The culture passed to every lookup; it is null until Culture is set.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Every lookup member is static, so no instance is needed for any lookup here.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal NonTranslatable() {
        }
        
        /// <summary>
        ///   このクラスで使用しているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // A reference check creates the manager on the first read only. Two threads making
                // that first read together may each create one, and the last assignment stays;
                // both load the same resources. The base name must match the embedded resource
                // name in this assembly, or lookups throw MissingManifestResourceException.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RegPlugIn.Properties.NonTranslatable", typeof(NonTranslatable).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドし、
        ///   すべてのこのクラスを使用したリソースの検索をオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            // The value is static and shared, so it applies to lookups from every thread.
            get {
                return resourceCulture;
            }
            // Setting a culture redirects every later lookup through this class; setting null
            // returns to each thread's UI culture.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string APP_IDENTITY_GUID {
            get {
                // The key is the literal property name. If the resource entry is renamed without
                // changing this string, GetString returns null instead of throwing.
                return ResourceManager.GetString("APP_IDENTITY_GUID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string FMT_32BIT_DIRNAME {
            get {
                // No value is cached here; each read repeats the lookup through the shared
                // manager, which keeps the resource sets it has loaded.
                return ResourceManager.GetString("FMT_32BIT_DIRNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string FMT_64BIT_DIRNAME {
            get {
                // resourceCulture is passed even when null, so results follow the calling thread's
                // UI culture until Culture is set.
                return ResourceManager.GetString("FMT_64BIT_DIRNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string FMT_LIST_ASSEMBLYNAME_WITH_DIR {
            get {
                // GetString throws InvalidOperationException if the entry under this key is not a
                // string.
                return ResourceManager.GetString("FMT_LIST_ASSEMBLYNAME_WITH_DIR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string FMT_LIST_ASSEMBLYNAME_WITH_PROPERTIES {
            get {
                return ResourceManager.GetString("FMT_LIST_ASSEMBLYNAME_WITH_PROPERTIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string FMT_NET4_DIRNAME {
            get {
                // If the requested culture lacks this entry, ResourceManager falls back through
                // parent cultures to the neutral resources.
                return ResourceManager.GetString("FMT_NET4_DIRNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_APPENDFILE {
            get {
                // Each PARAM_LONGNAME_ property below reads its own entry by its own name, so
                // changing one value affects no other key.
                return ResourceManager.GetString("PARAM_LONGNAME_APPENDFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_DIRECTORY {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_DIRECTORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_EXCLUDE {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_EXCLUDE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_FILES {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_FILES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_FORCE {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_FORCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_LIST {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_LIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_OUTPUTFILE {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_OUTPUTFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_OWNER {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_OWNER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_PASSWORD {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_PISYSTEM {
            get {
                // A null result here means the key is absent from every culture searched, not that
                // the value is empty.
                return ResourceManager.GetString("PARAM_LONGNAME_PISYSTEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_RECURSIVE {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_RECURSIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_REGFILE {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_REGFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_ROOTDIRECTORY {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_ROOTDIRECTORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_SILENT {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_SILENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_UNREGISTER {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_UNREGISTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_USER {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_USER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_LONGNAME_VERSION {
            get {
                return ResourceManager.GetString("PARAM_LONGNAME_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_APPENDFILE {
            get {
                // The PARAM_SHORTNAME_ entries are separate from the PARAM_LONGNAME_ entries, so
                // editing one kind changes nothing in the other.
                return ResourceManager.GetString("PARAM_SHORTNAME_APPENDFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_DIRECTORY {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_DIRECTORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_EXCLUDE {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_EXCLUDE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_FORCE {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_FORCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_LIST {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_LIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_OUTPUTFILE {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_OUTPUTFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_OWNER {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_OWNER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_PASSWORD {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_PISYSTEM {
            get {
                // Like every getter here, this one calls the ResourceManager property, so the
                // first read of any of them creates the shared manager.
                return ResourceManager.GetString("PARAM_SHORTNAME_PISYSTEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_RECURSIVE {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_RECURSIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_REGFILE {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_REGFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_ROOTDIRECTORY {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_ROOTDIRECTORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_SILENT {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_SILENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_UNREGISTER {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_UNREGISTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_USER {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_USER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string PARAM_SHORTNAME_VERSION {
            get {
                return ResourceManager.GetString("PARAM_SHORTNAME_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string SQLFILE_COPYRIGHT {
            get {
                // Each SQLFILE_ property reads its own entry through the same manager and culture
                // as the others.
                return ResourceManager.GetString("SQLFILE_COPYRIGHT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string SQLFILE_DESCRIPTION_PDB {
            get {
                return ResourceManager.GetString("SQLFILE_DESCRIPTION_PDB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string SQLFILE_DESCRIPTION_SUPPORT_ASSEMBLY {
            get {
                return ResourceManager.GetString("SQLFILE_DESCRIPTION_SUPPORT_ASSEMBLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string SQLFILE_EXEC_SAVEASSEMBLY21 {
            get {
                return ResourceManager.GetString("SQLFILE_EXEC_SAVEASSEMBLY21", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string SQLFILE_EXEC_SAVEPLUGIN {
            get {
                return ResourceManager.GetString("SQLFILE_EXEC_SAVEPLUGIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string SQLFILE_GO {
            get {
                // The returned text is exactly the resource value, with nothing trimmed or
                // appended here.
                return ResourceManager.GetString("SQLFILE_GO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string SQLFILE_HEADER_LINE1 {
            get {
                return ResourceManager.GetString("SQLFILE_HEADER_LINE1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string SQLFILE_HEADER_LINE2 {
            get {
                return ResourceManager.GetString("SQLFILE_HEADER_LINE2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   已使用文字列のキャッシュに類似した文字列を検索します。
        /// </summary>
        internal static string SQLFILE_HEADER_LINE3 {
            get {
                // A new entry needs both a resource value and a property whose key string matches
                // that value's name exactly, including case, for GetString to find it.
                return ResourceManager.GetString("SQLFILE_HEADER_LINE3", resourceCulture);
            }
        }
    }
}
