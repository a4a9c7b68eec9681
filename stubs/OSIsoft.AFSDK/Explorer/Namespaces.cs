// The namespaces of the OSIsoft.AF library that 011 and 017 import but take nothing from.
namespace OSIsoft.AF.Collections { internal static class NamespaceHolder { } }
namespace OSIsoft.AF.Data { internal static class NamespaceHolder { } }
namespace OSIsoft.AF.Search { internal static class NamespaceHolder { } }
namespace OSIsoft.AF.UOM { internal static class NamespaceHolder { } }
