/*
 * Pairs two LogItem runs under one tact name so their statistics can be compared; each Diff is the
 * second run minus the first, e.g. Ave 120 then 135 gives DiffAve 15.
 */
using System;

namespace AuroraUIComponent.Views
{
    public class LogItemCase
    {
        public LogItemCase(string name)
        {
            Name = name;
            LogItem1 = new LogItem();
            LogItem2 = new LogItem();
        }

        public string Name { get; set; }
        public LogItem LogItem1 { get; set; }
        public LogItem LogItem2 { get; set; }
        public double DiffAve => LogItem2.Ave - LogItem1.Ave;
        public double DiffStd => LogItem2.Std - LogItem1.Std;
        public double DiffMin => LogItem2.Min - LogItem1.Min;
        public double DiffMax => LogItem2.Max - LogItem1.Max;
        public double DiffSum => LogItem2.Sum - LogItem1.Sum;
        public double DiffRange => LogItem2.Range - LogItem1.Range;
        public double DiffMaxAvg => LogItem2.Max_Avg - LogItem1.Max_Avg;
    }
}
