// Stand-in for Garvolix's Utility: the price in gems of skipping a wait, read from a skip-cost
// table whose rows implement ISkipCost.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garvolix
{
    /// <summary>One row of a skip-cost table: waits of up to Seconds cost Cost gems.</summary>
    public interface ISkipCost
    {
        double Seconds { get; }
        int Cost { get; }
    }

    public static class Utility
    {
        /// <summary>
        /// The cost of the row with the smallest Seconds that covers the time left; a wait longer
        /// than every row costs the longest row's price; nothing left (or no table) costs 0.
        /// Example: rows (60 s, 1), (3600 s, 10): 30 s left costs 1, 61 s costs 10, 5000 s costs 10.
        /// </summary>
        public static int SkipPriceFormula(double secondsLeft, IEnumerable<ISkipCost> table)
        {
            if (secondsLeft <= 0 || table == null) return 0;
            var rows = table.Where(r => r != null).OrderBy(r => r.Seconds).ToList();
            if (rows.Count == 0) return 0;
            return (rows.FirstOrDefault(r => r.Seconds >= secondsLeft) ?? rows[rows.Count - 1]).Cost;
        }
    }
}
