namespace System.Reflection {
    /// <summary>
    /// The product version of an assembly, printed by CommandLineParser.PrintVersion and the About box.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    internal sealed class AssemblyProductVersionAttribute : Attribute {
        public AssemblyProductVersionAttribute(string productVersion) {
            ProductVersion = productVersion;
        }

        public string ProductVersion { get; private set; }
    }
}
