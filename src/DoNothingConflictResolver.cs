namespace SimpleSharingExtensions
{
    /// <summary>
    /// Conflict resolver that simply returns back righ away.  
    /// </summary>
    /// <remarks>
    /// This is the default resolver used by SseSubscriber and simply returns from its 
    /// process method.  This will leave the conflict intact so that client software 
    /// can find the conflict and resolve it.
    /// </remarks>
    public class DoNothingConflictResolver : IConflictResolver
    {
        #region IConflictResolver Members

        /// <summary>
        /// Does nothing with the inconing RssItem and simply returns from the 
        /// method call.  
        /// </summary>
        public void Process(RssItem sseItem)
        {
        }

        #endregion
    }
}
