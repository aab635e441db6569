/*
 * Sorts EntryBoxes by ascending Year, placing boxes with a null Year after all dated ones.
 */
using System.Collections.Generic;

namespace PhaseIt
{
    public class EntryBoxComparer_Year : IComparer<EntryBox>
    {
        /// <summary>
        /// Two null years fall through to zero, because lifted comparisons with null are false.
        /// </summary>
        public int Compare(EntryBox x, EntryBox y)
        {
            // sort by year (entries without a year last)
            if (x.Year == null && y.Year != null)
                return 1;
            else if (x.Year != null && y.Year == null)
                return -1;
            else if (x.Year < y.Year)
                return -1;
            else if (x.Year > y.Year)
                return 1;
            else 
                return 0;
        }

    }
}
