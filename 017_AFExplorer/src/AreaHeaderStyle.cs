/*
 * Two header styles, where Large is zero and Small is one.
 */
namespace AFExplorer
{
    internal enum AreaHeaderStyle
    {
        Large,
        Small
    }
}
