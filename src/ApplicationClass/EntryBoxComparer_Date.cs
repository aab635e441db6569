using System.Collections.Generic;

namespace PhaseIt
{
    /// <summary>
    /// Used to sort EntryBoxes in a list
    /// </summary>
    public class EntryBoxComparer_Date : IComparer<EntryBox>
    {
        /// <summary>
        /// Sorts ascending by CreationDate, oldest first. A null box throws.
        /// </summary>
        public int Compare(EntryBox x, EntryBox y)
        {
            // sort by entry creation date
            if (x.CreationDate > y.CreationDate)
                return 1;
            if (x.CreationDate < y.CreationDate)
                return -1;
            else
                return 0;
        }
    }
}
