using System;

namespace SimpleSharingExtensions
{
    /// <summary>
	///Simple helper class to detect several forms of conflicts in Sse
	/// </summary>
	/// <Remarks>
	/// Note that corner cases where both items have been updated locally first such
	/// that the winner label flips back and forth will call this not a conflict.
	/// Similarly in cases where both items have been created without an initial relationship.
	/// I'm not too worried about this case as it seems like it should be deemed an error
	/// Conflict detection table taken from SSE specification in section 3.5
	///<Table caption="In the following table, S stands for source and D stands for destination. version is the value in the <sx:version> element, and when is the value if the <sx:when> element. We assume that the conflict has existed on both sides for a long time and have been missed. Eventually the two clients see the conflict and update their respective <sx:sync> elements. before those updates, losespersistance Ss is false and evenmutualhistory is false. after the update, losespersistance Ss is true and evenmutualhistory is false. (Ss==D and Sd==S, from the destination point of view). other values are true">
	///    	         	Ss.version	Ss.when	 Ss.by	   Ss=D's.version	Ss=D's.when	Ss=D's.by	
	///    					<i>---before----</i>	-----------------<i>----after-------------</i>
	///    Ss.version		>X<font size="-3">before</font>							>X<font size="-3">after</font>
	///    	         	     <i>(or earlier)	</i>	Sd.version	>X<font size="-3">after</font>
	///    				Ss.when                      <i>(or same</i>				&nbsp;	>X<font size="-3">after</font>
	///    	                               	             <i>version)</i>		Sd.version		Sd.when	&nbsp;	
	///    				Ss.by	     	                                                <i>(or latest of</i>	&nbsp;	&nbsp;		>X<font size="-3">after</font>
	///    	                                      	                                <i>Sd.version</i>		Sd.when	
	///    	                                      	                                <i>and </i>&nbsp;		Sd.by	
	///    	                                      	                                <i>Sd.when)</i>&nbsp;		
	///</Table>
	///	
	///<Table caption="In the following table, S stands for sourece and D stands for destination. version is the value in the <sx:version> element, and when is the value if the <sx:when> element. We assume that the conflict has existed on both sides for a long time and have been missed. Eventually the two clients see the conflict and update their respective <sx:sync> elements. before those updates, equivalentorlater is false and sameorearlier is false. after the update, equivalentorlater is false and narrowmutualhistory is false. (Ss==D and Sd==S, from the destination point of view">
	///    	            Ss.version	Ss.when	 Ss.by	      Ss=D's.version	Ss=D's.when	Ss=D's.by	
	///    					<i>---before----</i>	---------------<i>----after--------------</i>
	///    Ss.version		>X<font size="-3">before</font>						   	 			>X<font size="-3">after</font>
	///    	         	     <i>(or later</i>	&nbsp;		Sd.version			&nbsp;		>X<font size="-3">after</font>
	///    	                   <i>version)</i>	
	///    				Ss.when                      >X<font size="-3">before</font>				&nbsp;		&nbsp;          	>X<font size="-3">after</font>
	///    					<i>(or same or</i>	&nbsp;		Sd.version			 Sd.when	&nbsp;
	///    	                <i>later when as</i>
	///    	                <i>Sd.version)</i>				
	///    	         
	///    				Ss.by	     	                                                                     >X<font size="-3">after</font>
	///    	                                      	                                			Sd.version		Sd.when		Sd.by
	///    	                                                                                			<i>(or latest by </i>
	///    	                                                                                			<i>as Sd.when </i>
	///    	                                                                              		  	<i>and as </i>
	///    	                                                                                			<i>Sd.version)</i>		
	///</Table>
	/// </Remarks>
    public class ConflictDetection
    {
        private RssItem winner = null;
        /// <summary>
        /// Both stay null when the result is None, so Winner and Looser must be checked before use.
        /// </summary>
        private RssItem looser = null;
        ConflictWinner winnerResult = ConflictWinner.None;
        bool conflictDetected = false;

        /// <summary>
        /// Our conflict resolver object
        /// </summary>
        public ConflictDetection(RssItem item0, RssItem item1)
        {
            // Comparing ids here keeps the two histories being matched for the same item.
            if (item0 == null || item1 == null || item0.Sync.Id != item1.Sync.Id)
                throw new ArgumentException("Both SSE Sync elements must not be null and have same ID");

            winnerResult = ChooseWinner(item0.Sync, item1.Sync);

            if (winnerResult == ConflictWinner.First)
            {
                winner = item0;
                looser = item1;
            }
            else if (winnerResult == ConflictWinner.Second)
            {
                winner = item1;
                looser = item0;
            }
            else if (winnerResult == ConflictWinner.None)
            {
                // nothing to do here
                winner = null;
                looser = null;
            }
            // A conflict is checked only when there is a winner; with None, IsThereConflict is
            // always false.
            conflictDetected = winner != null && DetectConflict();
        }

        private ConflictWinner ChooseWinner(SxSync s0, SxSync s1)
        {
            // Version is compared first, then history when, then by. Example: versions 3 and 5
            // make the second item win whatever the times.
            if (s0.Version > s1.Version) return ConflictWinner.First;
            else if (s1.Version > s0.Version) return ConflictWinner.Second;
            else if (s0.SxHistory.When > s1.SxHistory.When) return ConflictWinner.First;
            else if (s1.SxHistory.When > s0.SxHistory.When) return ConflictWinner.Second;
            else
            {
                // trouble case, at this level we can't determine a winner
                // pick one based off longest by element
                if (s0.SxHistory.By == null)
                {
                    if (s1.SxHistory.By == null) return ConflictWinner.None;
                    else return ConflictWinner.Second;
                }
                else if (s1.SxHistory.By == null)
                {
                    return ConflictWinner.First;
                }
                // In a tie the longer normalized by wins; equal lengths, such as "ann" and "bob",
                // give the win to the second item.
                return s0.SxHistory.By.Normalize().Length > s1.SxHistory.By.Normalize().Length ? ConflictWinner.First : ConflictWinner.Second;

            }
        }

        /// <summary>
        /// Determine the result of our conflict detection
        /// </summary>
        public bool IsThereConflict()
        {
            return conflictDetected;
        }

        /// <summary>
        /// Method used to determine if there is truly a conflict
        /// </summary>
        private bool DetectConflict()
        {
            int versionDifference = winner.Sync.Version - looser.Sync.Version;
            W3CDateTime when = winner.Sync.SxHistory.When;
            String by = winner.Sync.SxHistory.By;

            // we need to check our updates collection 
            if (versionDifference != 0)
            {
                // If the winner lacks history back to the loser's version, the loser cannot be
                // shown to be an ancestor, so it is a conflict. Example: versions 5 and 2 need at
                // least 3 updates.
                if ((versionDifference - 1) > winner.Sync.SxHistory.Updates.Count)
                {
                    return true;
                }
                // This repeats the check above with a stricter bound.
                if (winner.Sync.SxHistory.Updates.Count < versionDifference)
                    return true;
                when = winner.Sync.SxHistory.Updates[versionDifference - 1].When;
                by = winner.Sync.SxHistory.Updates[versionDifference - 1].By;
            }
            // If the loser's current when and by match that point in the winner's history, the
            // loser is an ancestor and nothing conflicts.
            if (looser.Sync.SxHistory.By == by && looser.Sync.SxHistory.When == when)
                return false;
            return true;
        }


        /// <summary>
        /// Use this to determine what to do with the incoming 
        /// object
        /// </summary>
        public ConflictWinner Result
        {
            get { return winnerResult; }
        }

        /// <summary>
        /// Convenience accessor to show if our two 
        /// sync elements are equivalent
        /// </summary>
        /// <returns>Are the two Sync objects equivalent?</returns>
        public Boolean AreEquivalent
        {
            // True only when no winner was found, not when the two items are the same.
            get { return winnerResult == ConflictWinner.None; }
        }

        /// <summary>
        /// Access to the winning RssItem
        /// </summary>
        public RssItem Winner
        {
            get { return winner; }
        }
        /// <summary>
        /// The looser RssItem
        /// </summary>
        public RssItem Looser
        {
            get { return looser; }
        }
    }
}
