namespace JalvaNor.Raccoon.Apps.Phase10
{
    /// <summary>
    /// A named Phase 10 player: current phase, running total and the points entered this round.
    /// </summary>
    public class Player
    {
        public string Name { get; set; }

        public int Phase { get; set; }

        public int Points { get; set; }

        public int NewPoints { get; set; }

        /// <summary>
        /// Adds the round's points to the total and clears them for the next round.
        /// </summary>
        public void CommitNewPoints()
        {
            Points += NewPoints;
            NewPoints = 0;
        }
    }
}
