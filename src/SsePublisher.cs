using System;
using System.Collections.Generic;

namespace SimpleSharingExtensions {
    /// <summary>
    /// Use class to publish your repository according to SSE protocol
    /// </summary>
    public class SsePublisher {
        private const String sseVersion = "0.92";
        private ISsePubSubAdapter repository;
        private int feedWindow = 10;
        /// <summary>
        /// The current time is taken once, when the publisher is created; long-lived publishers
        /// keep that until value unless it is set.
        /// </summary>
        private W3CDateTime feedUntil = W3CDateTime.Now;
        /// <summary>
        /// Since stays the type's default until set and is used as-is for partial feeds.
        /// </summary>
        private W3CDateTime feedSince;

        public RssFeedProperties FeedProperties {
            get {
                return properties;
            }
            set {
                properties = value;
            }
        }
        /// <summary>
        /// Properties starts empty, so title, description and link are null until set.
        /// </summary>
        private RssFeedProperties properties = new RssFeedProperties();

        /// <summary>
        /// Create your publisher
        /// </summary>
        /// <param name="repository">
        ///     The SseAwareRepository from which we can take our data
        /// </param>
        public SsePublisher(ISsePubSubAdapter repository) {
            this.repository = repository;

        }

        /// <summary>
        /// Create an Rss feed based on our repository contents
        /// </summary>
        /// <param name="sxFeedType">
        ///     Type of feed we want to create
        /// </param>
        public RssFeed CreateFeed(SxFeedType sxFeedType) {
            // created our basic properties
            RssFeed feed = new RssFeed();
            feed.SxSharing.SseVersion = SsePublisher.sseVersion;
            feed.SxSharing.Until = feedUntil;
            // The sharing element records the same since, until and window used to pick the
            // partial items.
            feed.SxSharing.Since = feedSince;
            feed.SxSharing.Window = feedWindow;
            feed.Title = properties.Title;
            feed.Description = properties.Description;
            feed.Link = properties.Link;
            
            // add our items
            List<RssItem> rssItems ;
            switch (sxFeedType) {
            case SxFeedType.Complete:
                rssItems = repository.GetCompleteRssItemList();
                break;
            case SxFeedType.Partial:
                // The window is passed through as a count limit; its exact meaning is decided by
                // the repository.
                rssItems = repository.GetAllRssItemsBySyncTime(feedSince, feedUntil, feedWindow);
                break;
            default:
                throw new InvalidOperationException("Unkown feed type");
            }
            // Items are added by reference, so writing or changing the feed touches the
            // repository's objects.
            rssItems.ForEach(delegate(RssItem rssItem) {
                feed.Items.Add(rssItem);
            }
            );

            return feed;
        }

        /// <summary>
        /// Allows caller to specify the size of the window
        /// </summary>
        public int FeedWindow {
            get {
                return feedWindow;
            }
            set {
                feedWindow = value;
            }
        }

        /// <summary>
        /// Allows caller to read/write the until element
        /// </summary>
        public W3CDateTime FeedUntil {
            get {
                return feedUntil;
            }
            set {
                feedUntil = value;
            }
        }

        /// <summary>
        /// Allows caller to read/write the since element
        /// </summary>
        public W3CDateTime FeedSince {
            get {
                return feedSince;
            }
            set {
                feedSince = value;
            }
        }

    }
}
