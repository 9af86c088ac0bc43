using System;

namespace SimpleSharingExtensions
{
    /// <summary>
    /// Example feed properties container
    /// </summary>
    public class RssFeedProperties {

        /// <summary>
        /// Title of our feed
        /// </summary>
        public String Title;
        /// <summary>
        /// Description of our feed
        /// </summary>

        public String Description;
        /// <summary>
        /// Link of our feed
        /// </summary>
        public String Link;
    }
}
