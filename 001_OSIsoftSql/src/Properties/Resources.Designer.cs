namespace OSIsoft.Sql.Properties {
    /// <summary>
    ///   Uma classe de recurso fortemente tipado para pesquisar cadeias de caracteres localizadas, etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen
    // novamente ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {

		static global::System.Resources.ResourceManager resourceMan;

		static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.Sql.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos usando essa classe de recurso fortemente tipado.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Icon AF {
            get {
                object obj = ResourceManager.GetObject("AF", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AniExecuting {
            get {
                object obj = ResourceManager.GetObject("AniExecuting", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon Cancelled {
            get {
                object obj = ResourceManager.GetObject("Cancelled", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Connected {
            get {
                object obj = ResourceManager.GetObject("Connected", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string csCancelled {
            get {
                return ResourceManager.GetString("csCancelled", resourceCulture);
            }
        }
        
        internal static string csConnected {
            get {
                return ResourceManager.GetString("csConnected", resourceCulture);
            }
        }
        
        internal static string csConnecting {
            get {
                return ResourceManager.GetString("csConnecting", resourceCulture);
            }
        }
        
        internal static string csConnectingFailed {
            get {
                return ResourceManager.GetString("csConnectingFailed", resourceCulture);
            }
        }
        
        internal static string csDisconnected {
            get {
                return ResourceManager.GetString("csDisconnected", resourceCulture);
            }
        }
        
        internal static string csExecution {
            get {
                return ResourceManager.GetString("csExecution", resourceCulture);
            }
        }
        
        internal static string csLoadingData {
            get {
                return ResourceManager.GetString("csLoadingData", resourceCulture);
            }
        }
        
        internal static string csSuccessful {
            get {
                return ResourceManager.GetString("csSuccessful", resourceCulture);
            }
        }
        
        internal static string csUnsuccessful {
            get {
                return ResourceManager.GetString("csUnsuccessful", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap darkgreeprogress {
            get {
                object obj = ResourceManager.GetObject("darkgreeprogress", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon Disconnected {
            get {
                object obj = ResourceManager.GetObject("Disconnected", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Empty {
            get {
                object obj = ResourceManager.GetObject("Empty", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Error {
            get {
                object obj = ResourceManager.GetObject("Error", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Error1 {
            get {
                object obj = ResourceManager.GetObject("Error1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Execution {
            get {
                object obj = ResourceManager.GetObject("Execution", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap giallo {
            get {
                object obj = ResourceManager.GetObject("giallo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon OK {
            get {
                object obj = ResourceManager.GetObject("OK", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon PI {
            get {
                object obj = ResourceManager.GetObject("PI", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Successful {
            get {
                object obj = ResourceManager.GetObject("Successful", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon Unsuccessful {
            get {
                object obj = ResourceManager.GetObject("Unsuccessful", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
