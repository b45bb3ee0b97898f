/*
 * Computes descriptive statistics for one named series of tact durations. LogItem keeps the raw
 * samples as TimeValue pairs. Calc filters them to a time window, copies the durations in
 * milliseconds and the timestamps in ticks into new arrays, pins them and hands them to BasicStat.
 * It then copies every BasicStat result back into its own properties. BasicStat sorts the
 * durations in place together with their timestamps, derives moments, rounded-index percentiles,
 * IQR fences and a capped outlier list, and separately sorts the timestamps to find the first and
 * last sample.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AuroraUIComponent.Views
{
    public class LogItem
    {
        /// <summary>
        /// MinMs and MaxMs hold ticks, so they convert directly. Before Calc has seen two samples
        /// they are 0, and this gives DateTime.MinValue.
        /// </summary>
        public DateTime StartTime => new DateTime(MinMs);
        public DateTime EndTime => new DateTime(MaxMs);
        public long MinMs { get; set; }
        public long MaxMs { get; set; }
        public double N { get; set; }
        public double Ave { get; set; }
        public double Std { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public double Median { get; set; }
        public double P25 { get; set; }
        public double P75 { get; set; }
        public double Skew { get; set; }
        public double Kur { get; set; }
        public double Sum { get; set; }
        public double Range { get; set; }
        public double Var { get; set; }
        public double VarN { get; set; }
        public double StdN { get; set; }
        public double Mode { get; set; }
        public double IQR { get; set; }
        public double IQR_Max { get; set; }
        public double IQR_Min { get; set; }
        public double IQR_LowerLimit { get; set; }
        public double IQR_UpperLimit { get; set; }
        public List<double> Outlier { get; set; }

        /// <summary>
        /// Distance from the mean to the largest sample; for example, Ave 120 and Max 150 give 30.
        /// </summary>
        public double Max_Avg => Max - Ave;

        /// <summary>
        /// Raw samples in the order they were added. Calc sorts copies, so it never reorders this
        /// list.
        /// </summary>
        public List<TimeValue<TimeSpan>> TactValues { get; set; } = new List<TimeValue<TimeSpan>>();
        public LogItem()
        {

        }

        /// <summary>
        /// Statistics of the tact values inside the window (a null bound is open), the tact in
        /// milliseconds and the times as ticks.
        /// </summary>
        public unsafe void Calc(DateTime? st, DateTime? et)
        {
            // Both window bounds are inclusive. The filter runs on every Calc, so the same samples
            // can be evaluated again with another window.
            var values = TactValues.Where(x => (st == null || x.Time >= st) && (et == null || x.Time <= et)).ToList();
            double[] data = values.Select(x => x.Value.TotalMilliseconds).ToArray();
            // data[k] and time[k] come from the same sample, and QuickSort2 keeps that pairing
            // while it sorts.
            long[] time = values.Select(x => x.Time.Ticks).ToArray();
            // BasicStat needs two samples; with fewer, only N is shown and the rest stays zero.
            BasicStat stat = new BasicStat { N = data.Length };
            if (data.Length >= 2)
            {
                // Pinning keeps both arrays in place while BasicStat sorts them through raw
                // pointers. They are fresh arrays from ToArray, so TactValues is untouched.
                fixed (double* pData = data)
                fixed (long* pTime = time)
                {
                    stat.CalcBasicStat(data.Length, pData, pTime);
                    // Runs after CalcBasicStat, whose sort has already permuted time to follow the
                    // values; this second sort orders the ticks on their own.
                    stat.CalcStartEndTime(time.Length, pTime);
                }
            }
            // Every property is overwritten. A Calc over a window with fewer than two samples
            // therefore resets earlier results to zero, and Outlier to the empty list made by the
            // BasicStat constructor.
            N = stat.N;
            Ave = stat.Ave;
            Std = stat.Std;
            Min = stat.Min;
            Max = stat.Max;
            Median = stat.Median;
            P25 = stat.P25;
            P75 = stat.P75;
            Skew = stat.Skew;
            Kur = stat.Kur;
            Sum = stat.Sum;
            Range = stat.Range;
            Var = stat.Var;
            VarN = stat.VarN;
            StdN = stat.StdN;
            Mode = stat.Mode;
            IQR = stat.IQR;
            IQR_Max = stat.IQR_Max;
            IQR_Min = stat.IQR_Min;
            IQR_LowerLimit = stat.IQR_LowerLimit;
            IQR_UpperLimit = stat.IQR_UpperLimit;
            Outlier = stat.Outlier;
            MinMs = stat.MinMs;
            MaxMs = stat.MaxMs;
        }
    }

    public class TimeValue<T>
    {
        public DateTime Time { get; set; }
        public T Value { get; set; }
    }

    public class BasicStat
    {
        public double N;
        public double Ave;
        public double Std;
        public double Min;
        public double Max;
        public double Median;
        public double P25;
        public double P75;
        public double Skew;
        public double Kur;
        public double Sum;
        public double Range;
        public double Var;
        public double VarN;
        public double StdN;
        public double Mode;
        public double IQR;
        public double IQR_Max;
        public double IQR_Min;
        public double IQR_LowerLimit;
        public double IQR_UpperLimit;
        public List<double> Outlier;
        public List<long> Time;

        /// <summary>
        /// Earliest and latest timestamp in ticks, filled by CalcStartEndTime.
        /// </summary>
        public long MinMs;
        public long MaxMs;

        public BasicStat()
        {
            Outlier = new List<double>();
        }

        /// <summary>
        /// Expects NumData &gt;= 2 and two buffers of that length. Both buffers are first sorted in
        /// place, ascending by value, because Min, Max, the percentiles and the outlier scan all
        /// read positions in sorted order.
        /// </summary>
        public unsafe void CalcBasicStat(
            int NumData,
            double* pDataBuf, long* pTimeBuf
            )
        {
            int i;
            int nNumData = NumData;
            double Temp, Temp2, Summation;
            double dAverage, dStd, dSkewness, dKur;

            QuickSort2<double, long>(pDataBuf, 0, nNumData - 1, pTimeBuf);

            Temp = Temp2 = Summation = dSkewness = dKur = 0.0;
            // First pass sums x, x² and x³, giving the raw moments that the mean, variance and
            // skew are built from.
            for (i = 0; i < nNumData; i++)
            {
                Summation += *(pDataBuf + i);
                Temp = *(pDataBuf + i);
                Temp *= Temp;
                Temp2 += Temp;
                Temp *= *(pDataBuf + i);
                dSkewness += Temp;
                Temp *= Temp;

                dKur += Temp;
            }
            Min = *pDataBuf;
            Max = *(pDataBuf + nNumData - 1);
            Range = Max - Min;

            Sum = Summation;
            dAverage = Summation / nNumData;
            Ave = dAverage;
            // Population variance as the mean of squares minus the squared mean. Abs keeps a tiny
            // negative rounding residue, as with equal samples, from making Sqrt return NaN.
            Var = Math.Abs((Temp2) / nNumData - dAverage * dAverage);
            dStd = Math.Sqrt(Var);
            Std = dStd;
            // Third central moment rebuilt from raw moments (E[x³] − 3μσ² − μ³), divided by σ³.
            // When all samples are equal, σ is 0 and the result is NaN.
            Skew = (dSkewness / nNumData - 3.0 * dAverage * dStd * dStd - dAverage * dAverage * dAverage) / (dStd * dStd * dStd);
            // Percentile index is rounded: for N = 10, P25 is element 3 (2.5 + 0.5), the Median is
            // element 5 and P75 is element 8; for N = 2, P75 stays on the last element.
            P25 = *(pDataBuf + (int)(nNumData * 0.25 + 0.5));
            Median = *(pDataBuf + (int)(nNumData * 0.5 + 0.5));
            P75 = *(pDataBuf + Math.Min((int)(nNumData * 0.75 + 0.5), nNumData - 1));
            IQR = P75 - P25;
            IQR_UpperLimit = P75 + IQR * 1.5;
            IQR_LowerLimit = P25 - IQR * 1.5;
            // Second pass works on deviations from the mean. Summation and dKur are reset here to
            // collect the second and fourth central sums.
            Temp = Temp2 = Summation = dKur = 0.0;
            // Whisker ends start at the quartiles and move outward to the most extreme sample
            // still strictly inside the fences. For example, P25 10 and P75 20 give fences −5 and
            // 35, so samples 3 and 34 would become IQR_Min and IQR_Max.
            double dIqrLower = P25;
            double dIqrUpper = P75;
            double iqrLower = IQR_LowerLimit;
            double iqrUpper = IQR_UpperLimit;
            Outlier.Clear();
            // Low outliers fill a plain array with the first 15 distinct values below the lower
            // fence, which in sorted data are the 15 smallest. High outliers go into a ring of 15
            // slots, so later, larger values overwrite earlier ones and the 15 largest remain.
            double?[] minQueueBuffer = new double?[15];
            double?[] maxQueueBuffer = new double?[15];
            int maxQueSize = 15;
            int currentCounter = 0;
            int currentHeadIndex = -1;
            double lastMinValue = double.MaxValue;
            double lastMaxValue = double.MinValue;

            for (i = 0; i < nNumData; i++)
            {
                Temp = *(pDataBuf + i);

                Temp2 = Temp - dAverage;
                Temp2 *= Temp2;
                Summation += Temp2;
                Temp2 *= Temp2;


                dKur += Temp2;


                if (Temp < dIqrLower && Temp > iqrLower)
                {
                    dIqrLower = Temp;
                }
                if (Temp > dIqrUpper && Temp < iqrUpper)
                {
                    dIqrUpper = Temp;
                }
                // Once the low array is full, further low values fall through to the else branch
                // and are dropped, since a value below the lower fence is never above the upper
                // one.
                if (currentCounter < maxQueSize && Temp < iqrLower)
                {
                    // Sorted input places duplicates next to each other, so comparing with the
                    // last stored value keeps each outlier value once.
                    if (Temp != lastMinValue)
                    {
                        minQueueBuffer[currentCounter++] = Temp;
                        lastMinValue = Temp;

                    }
                }
                else if (Temp > iqrUpper)
                {
                    if (Temp != lastMaxValue)
                    {
                        currentHeadIndex = (currentHeadIndex + 1) % maxQueSize;
                        maxQueueBuffer[currentHeadIndex] = Temp;
                        lastMaxValue = Temp;
                    }
                }
            }
            Outlier.AddRange(
                minQueueBuffer.Where(x => x.HasValue).Select(x => x.Value));

            // High outliers are appended in slot order, so once the ring has wrapped this part of
            // the list is not ascending.
            Outlier.AddRange(
                maxQueueBuffer.Where(x => x.HasValue).Select(x => x.Value));


            // Sample variance with an n − 1 divisor; the caller's N >= 2 keeps the divisor
            // positive.
            VarN = Summation / (nNumData - 1);
            dStd = Math.Sqrt(VarN);
            StdN = dStd;
            // Fourth central moment divided by the squared second moment, both over n; the result
            // is not reduced by 3.
            Kur = dKur / nNumData / ((Summation / nNumData) * (Summation / nNumData));
            IQR_Min = dIqrLower;
            IQR_Max = dIqrUpper;
            N = nNumData;
        }

        public unsafe void CalcStartEndTime(
            int NumData,
            long* pTimeBuf
            )
        {
            /* START :  데이터 수집을 시작한 날짜와 시간을 나타냄. */
            QuickSort<long>(pTimeBuf, 0, NumData - 1);

            // After the sort, the first and last elements are the earliest and latest ticks.
            MinMs = *pTimeBuf;

            /* END  :  데이터 수집을 종료한 날짜와 시간을 나타냄. */
            MaxMs = *(pTimeBuf + NumData - 1);
        }

        /// <summary>
        /// Quicksort over the inclusive range left..right, ascending by Comparer&lt;T1&gt;.Default,
        /// with the middle element as pivot. Every swap in pValue is mirrored in pTime, so each
        /// timestamp stays with its value.
        /// </summary>
        static unsafe void QuickSort2<T1, T2>(T1* pValue, int left, int right, T2* pTime) where T1 : unmanaged where T2 : unmanaged
        {
            int i = left, j = right;
            T1 temp, pivot = pValue[(left + right) / 2];
            T2 temp2;

            do
            {
                while (Comparer<T1>.Default.Compare(pValue[i], pivot) < 0) i++;     // Value[i] < pivot
                while (Comparer<T1>.Default.Compare(pValue[j], pivot) > 0) j--;     // Value[j] > pivot
                if (i <= j)                                          // i <= j : swapping Value[i] and Value[j] 
                {
                    temp = pValue[i];
                    pValue[i] = pValue[j];
                    pValue[j] = temp;

                    temp2 = pTime[i];
                    pTime[i] = pTime[j];
                    pTime[j] = temp2;
                    // Both indices step past the swapped pair. When they cross, left..j holds
                    // values no greater than the pivot and i..right values no less, and each side
                    // is then sorted recursively.
                    i++;
                    j--;
                }
            } while (i <= j);

            if (left < j) QuickSort2(pValue, left, j, pTime);                                // Recursively sorting left segment 
            if (i < right) QuickSort2(pValue, i, right, pTime);                              // Recursively sorting right segment 
        }

        /// <summary>
        /// Same partition scheme as QuickSort2, on a single buffer.
        /// </summary>
        static unsafe void QuickSort<T>(T* pValue, int left, int right) where T : unmanaged
        {
            int i = left, j = right;
            T temp, pivot = pValue[(left + right) / 2];

            do
            {
                while (Comparer<T>.Default.Compare(pValue[i], pivot) < 0) i++;     // Value[i] < pivot
                while (Comparer<T>.Default.Compare(pValue[j], pivot) > 0) j--;     // Value[j] > pivot
                if (i <= j)                                          // i <= j : swapping Value[i] and Value[j] 
                {
                    temp = pValue[i];
                    pValue[i] = pValue[j];
                    pValue[j] = temp;
                    i++;
                    j--;
                }
            } while (i <= j);

            if (left < j) QuickSort<T>(pValue, left, j);                                // Recursively sorting left segment 
            if (i < right) QuickSort<T>(pValue, i, right);                              // Recursively sorting right segment 
        }
    }
}
