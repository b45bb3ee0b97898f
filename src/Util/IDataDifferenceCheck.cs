/*
 * Compares two object graphs and collects each mismatch as a DifferenceItem holding a label, the
 * original text and the changed text, with "Added" or "Deleted" marking a missing side.
 * CheckPrimaryTypeAll handles nulls, enums and the listed primitive types or lists of them.
 * CheckCustomType handles lists of a given type, or objects of exactly that type by walking their
 * public properties. Both recurse through the abstract CheckDifference, so the concrete subclass
 * decides how each nested value is dispatched. Labels grow as the walk descends, such as "Config
 * #2 [Name]" for the Name of the second element of Config, and every entry lands in the same list
 * passed by ref.
 */
using Aurora.View;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace AuroraUIComponent.Util
{
    public abstract class IDataDifferenceCheck : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Implementations append to difference. CheckCustomType re-enters this for every list
        /// element and property and ignores its return value.
        /// </summary>
        public abstract bool CheckDifference(ref List<DifferenceItem> difference, string prefix, object org, object diff);

        /// <summary>
        /// Returns true only when both sides are lists of T, which it compares element by element.
        /// A scalar pair of T records its difference but still returns false, as does any other
        /// input.
        /// </summary>
        protected bool CheckPrimaryType<T>(ref List<DifferenceItem> difference, string prefix, object org, object diff)
        {
            if (org is IList<T> orgList && diff is IList<T> diffList)
            {
                // Runs to the longer count: with 3 original items and 1 changed item, #1 is
                // compared and #2 and #3 are recorded as Deleted.
                for (int i = 0; i < Math.Max(orgList.Count(), diffList.Count()); ++i)
                {
                    if (i < orgList.Count() && i < diffList.Count())
                    {
                        CheckPrimaryType<T>(ref difference, $"{prefix} #{i + 1}", orgList[i], diffList[i]);
                    }
                    else if (i < orgList.Count())
                    {
                        difference.Add(new DifferenceItem($"{prefix} #{i + 1}", orgList[i].ToString(), "Deleted"));
                    }
                    else if (i < diffList.Count())
                    {
                        difference.Add(new DifferenceItem($"{prefix} #{i + 1}", "Added", diffList[i].ToString()));
                    }
                }
                return true;
            }
            else if (org is T orgItem && diff is T diffItem)
            {
                var (orgValue, diffValue) = GetDiffString(orgItem, diffItem);
                // Both texts are null when the values are equal, so only real changes are
                // recorded.
                if (!string.IsNullOrEmpty(orgValue) || !string.IsNullOrEmpty(diffValue))
                {
                    difference.Add(new DifferenceItem(prefix, orgValue, diffValue));
                }
            }
            return false;
        }

        /// <summary>
        /// Yields the two values as text only when both have the same listed type and differ; equal
        /// values or mismatched types give (null, null).
        /// </summary>
        protected (string, string) GetDiffString(object org, object diff)
        {
            if (org is double orgValue1 && diff is double diffValue1)
            {
                // Compares raw values but prints three decimals, so 1.5 and 2.25 become "1.500"
                // and "2.250", while 1.0001 and 1.0002 are recorded as "1.000" on both sides.
                if (orgValue1 != diffValue1) return (orgValue1.ToString("F3"), diffValue1.ToString("F3"));
            }
            if (org is float orgValue2 && diff is float diffValue2)
            {
                if (orgValue2 != diffValue2) return (orgValue2.ToString("F3"), diffValue2.ToString("F3"));
            }
            if (org is ulong orgValue7 && diff is ulong diffValue7)
            {
                if (orgValue7 != diffValue7) return (orgValue7.ToString(), diffValue7.ToString());
            }
            if (org is long orgValue8 && diff is long diffValue8)
            {
                if (orgValue8 != diffValue8) return (orgValue8.ToString(), diffValue8.ToString());
            }
            if (org is uint orgValue9 && diff is uint diffValue9)
            {
                if (orgValue9 != diffValue9) return (orgValue9.ToString(), diffValue9.ToString());
            }
            if (org is int orgValue3 && diff is int diffValue3)
            {
                if (orgValue3 != diffValue3) return (orgValue3.ToString(), diffValue3.ToString());
            }
            if (org is ushort orgValue10 && diff is ushort diffValue10)
            {
                if (orgValue10 != diffValue10) return (orgValue10.ToString(), diffValue10.ToString());
            }
            if (org is short orgValue4 && diff is short diffValue4)
            {
                if (orgValue4 != diffValue4) return (orgValue4.ToString(), diffValue4.ToString());
            }
            if (org is string orgValue5 && diff is string diffValue5)
            {
                if (orgValue5 != diffValue5) return (orgValue5, diffValue5);
            }
            if (org is char orgValue6 && diff is char diffValue6)
            {
                if (orgValue6 != diffValue6) return (orgValue6.ToString(), diffValue6.ToString());
            }
            if (org is bool orgValue11 && diff is bool diffValue11)
            {
                if (orgValue11 != diffValue11) return (orgValue11.ToString(), diffValue11.ToString());
            }
            return (null, null);
        }


        /// <summary>
        /// Returns true when the pair was handled here: skipped, null on a side, enum, or a list of
        /// a listed primitive type. A scalar primitive pair has its difference recorded yet ends
        /// with false, as does any other type.
        /// </summary>
        public bool CheckPrimaryTypeAll(ref List<DifferenceItem> difference, string prefix, object org, object diff)
        {
            // A value whose runtime type carries JsonIgnore is treated as handled and nothing is
            // recorded.
            if (org != null && org.GetType().GetCustomAttributes(typeof(JsonIgnoreAttribute), false).FirstOrDefault() != null)
            {
                return true;
            }
            if (org == null && diff == null) return true;
            // A null on one side becomes a Deleted or Added entry that uses the other side's
            // ToString text.
            if (diff == null)
            {
                difference.Add(new DifferenceItem(prefix, org.ToString(), "Deleted"));
                return true;
            }
            if (org == null)
            {
                difference.Add(new DifferenceItem(prefix, "Added", diff.ToString()));
                return true;
            }

            // Enums are compared by their name text, so two different enum types with the same
            // member name count as equal.
            if (org.GetType().IsEnum && diff.GetType().IsEnum)
            {
                if (org.ToString() != diff.ToString())
                {
                    difference.Add(new DifferenceItem(prefix, org.ToString(), diff.ToString()));
                }
                return true;
            }

            // The chain stops at the first type whose list form matches both sides; scalar matches
            // record their entry and fall through to the end.
            if (!CheckPrimaryType<double>(ref difference, prefix, org, diff))
                if (!CheckPrimaryType<float>(ref difference, prefix, org, diff))
                    if (!CheckPrimaryType<ulong>(ref difference, prefix, org, diff))
                        if (!CheckPrimaryType<long>(ref difference, prefix, org, diff))
                            if (!CheckPrimaryType<uint>(ref difference, prefix, org, diff))
                                if (!CheckPrimaryType<int>(ref difference, prefix, org, diff))
                                    if (!CheckPrimaryType<ushort>(ref difference, prefix, org, diff))
                                        if (!CheckPrimaryType<short>(ref difference, prefix, org, diff))
                                            if (!CheckPrimaryType<string>(ref difference, prefix, org, diff))
                                                if (!CheckPrimaryType<char>(ref difference, prefix, org, diff))
                                                    if (!CheckPrimaryType<bool>(ref difference, prefix, org, diff))
                                                        return false;
            return true;
        }

        /// <summary>
        /// Handles null sides like CheckPrimaryTypeAll, then lists of T, then objects whose runtime
        /// type is exactly T. A subclass of T or any other type returns false with nothing
        /// recorded.
        /// </summary>
        protected bool CheckCustomType<T>(ref List<DifferenceItem> difference, string prefix, object org, object diff)
        {
            if (org == null && diff == null) return true;
            if (diff == null)
            {
                difference.Add(new DifferenceItem(prefix, org.ToString(), "Deleted"));
                return true;
            }
            if (org == null)
            {
                difference.Add(new DifferenceItem(prefix, "Added", diff.ToString()));
                return true;
            }
            // ObservableCollection sides are copied into plain lists before the list comparison.
            if (org is ObservableCollection<T> orgObCollection && diff is ObservableCollection<T> diffObCollection)
            {
                org = orgObCollection.ToList();
                diff = diffObCollection.ToList();
            }

            if (org is IList<T> orgList && diff is IList<T> diffList)
            {
                for (int i = 0; i < Math.Max(orgList.Count(), diffList.Count()); ++i)
                {
                    if (orgList.Count > i && diffList.Count > i)
                    {
                        // Paired elements go back through CheckDifference with a #n label, so the
                        // override decides how each one is compared.
                        CheckDifference(ref difference, $"{prefix} #{i + 1}", orgList[i], diffList[i]);
                    }
                    else if (i < orgList.Count())
                    {
                        difference.Add(new DifferenceItem($"{prefix} #{i + 1}", orgList[i].ToString(), "Deleted"));
                    }
                    else if (i < diffList.Count())
                    {
                        difference.Add(new DifferenceItem($"{prefix} #{i + 1}", "Added", diffList[i].ToString()));
                    }
                }
                return true;
            }
            if (org.GetType() == typeof(T) && diff.GetType() == typeof(T))
            {
                // Every public property not marked JsonIgnore is compared, in reflection order,
                // with its name appended to the prefix.
                PropertyInfo[] properties = typeof(T).GetProperties();

                for (int i = 0; i < properties.Length; ++i)
                {
                    if (properties[i].GetCustomAttribute<JsonIgnoreAttribute>() != null) continue;
                    CheckDifference(ref difference, $"{prefix} [{properties[i].Name}]", properties[i].GetValue(org), properties[i].GetValue(diff));
                }

                return true;
            }
            return false;

        }
    }
}
