/*
 * Four movable item states, the first of them fixed at zero.
 */
namespace AFExplorer
{
    internal enum MovableItemState
    {
        InNavigator = 0,
        UserAddedThroughDialog,
        UserAddedDueToSplitterSizing,
        AddedDueToControlSizing
    }
}
