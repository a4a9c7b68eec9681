// Stand-in part of the OSIsoft.AF library that the spreadsheet add-in (013) uses: a named collection
// read by position through IAFList.
namespace OSIsoft.AF
{
    public abstract partial class AFNamedCollection<T>
    {
        object IAFList.this[int index] { get { return this[index]; } }
    }
}
