/*
 * Checks IDataDifferenceCheck through a small comparer that tries plain values first, then the
 * Axis and Machine types. Compare runs that comparer with the prefix "M" and turns each
 * DifferenceItem into a string, so the tests can assert the report text as a whole. The report
 * text covers the path to the value, list positions, number formatting, and added or deleted
 * items.
 */
using System.Collections.Generic;
using System.Linq;
using AuroraUIComponent.Util;
using Xunit;

namespace AuroraUIComponent.Tests
{
    public class DataDifferenceCheckTests
    {
        public class Axis
        {
            public string Name { get; set; }
            public double Speed { get; set; }
            public override string ToString() => $"{Name}@{Speed}";
        }

        public class Machine
        {
            public string Title { get; set; }
            public List<Axis> Axes { get; set; } = new List<Axis>();
            /// <summary>
            /// The equality test sets Note on one side only and expects no difference, so this
            /// ignored property is left out of the comparison.
            /// </summary>
            [Newtonsoft.Json.JsonIgnore]
            public string Note { get; set; }
        }

        // A comparer as a caller writes one: plain values first, then its own types.
        private class MachineCheck : IDataDifferenceCheck
        {
            public override bool CheckDifference(ref List<DifferenceItem> difference, string prefix, object org, object diff)
            {
                // The || chain stops at the first check that returns true, so a value is handled
                // by the first check that applies, in this order.
                return CheckPrimaryTypeAll(ref difference, prefix, org, diff)
                    || CheckCustomType<Axis>(ref difference, prefix, org, diff)
                    || CheckCustomType<Machine>(ref difference, prefix, org, diff);
            }
        }

        private static List<string> Compare(Machine org, Machine diff)
        {
            var difference = new List<DifferenceItem>();
            new MachineCheck().CheckDifference(ref difference, "M", org, diff);
            return difference.Select(x => x.ToString()).ToList();
        }

        [Fact]
        public void ChangedAddedAndDeletedItemsAreReportedWithTheirValues()
        {
            var org = new Machine { Title = "A", Axes = { new Axis { Name = "X", Speed = 1 } } };
            var grown = new Machine { Title = "B", Axes = { new Axis { Name = "X", Speed = 2 }, new Axis { Name = "Y", Speed = 3 } } };

            // Paths nest as "[prefix [Property]]", and list items are numbered from 1 with "#".
            // Doubles are shown with three decimals, and an added item shows its ToString, here
            // "Y@3".
            Assert.Equal(new[] { "[M [Title]] A -> B", "[M [Axes] #1 [Speed]] 1.000 -> 2.000", "[M [Axes] #2] Added -> Y@3" }, Compare(org, grown));
            // Swapping the two objects reports the second axis as deleted, last in the list.
            Assert.Equal("[M [Axes] #2] Y@3 -> Deleted", Compare(grown, org).Last());
        }

        [Fact]
        public void EqualObjectsReportNothing()
        {
            var org = new Machine { Title = "A", Axes = { new Axis { Name = "X", Speed = 1 } } };
            var same = new Machine { Title = "A", Axes = { new Axis { Name = "X", Speed = 1 } }, Note = "not a setting" };

            Assert.Empty(Compare(org, same));
        }
    }
}
