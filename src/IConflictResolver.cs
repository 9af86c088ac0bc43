/*
 * Contract for a conflict-handling step that returns nothing, so its outcome is left on the item
 * it is given.
 */
namespace SimpleSharingExtensions
{
    public interface IConflictResolver
    {
        void Process(RssItem sseItem);
    }
}
