/*
 * Enumerations for feed kinds, conflict winners and how much resolved-conflict data to keep, plus
 * the SSE namespace string. ConflictWinner.None is set to -1, so First and Second keep the values
 * 0 and 1.
 */
namespace SimpleSharingExtensions
{
    public enum SxFeedType
    {
        Complete,
        Partial
    }

    public enum SxRelatedFeedType
    {
        Complete,
        Aggregated
    }

    public enum ConflictWinner
    {
        First,
        Second,
        None = -1
    }

    public static class Constants
    {
        public const string SXNAMESPACE = "http://www.microsoft.com/schemas/rss/sse";
    }

    public enum PreserveConflictOptions
    {
        KeepResolvedConflictData,
        TruncateResolvedConflictData
    }
}
