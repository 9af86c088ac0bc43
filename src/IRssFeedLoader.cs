/*
 * Contract for turning a link string into a parsed RssFeed.
 */
namespace SimpleSharingExtensions
{
    public interface IRssFeedLoader
    {
        RssFeed LoadRssFeedFromLink(string link);
    }
}
