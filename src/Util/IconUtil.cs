using MahApps.Metro.IconPacks;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Media;

namespace AuroraUIComponent.Util
{
    /// <summary>
    /// Class for help check Data or set data.
    /// </summary>
    public class IconUtil
    {
        #region Get Icon By Metro
        /// <summary>
        /// Common Check Enum By String
        /// </summary>
        /// <param name="strKind">"Kind" String Data</param>
        /// <typeparam name="T">"Kind" Type Class</typeparam>
        private static T GetMatchingEnum<T>(string strKind)
        {
            // A null or empty name yields default(T), which callers treat the same as "no match"
            // and return (null, null).
            if (string.IsNullOrEmpty(strKind))
                return default;

            // Exact match wins over partial, compared case-insensitively by lower-casing both
            // sides; for example "home" picks Home even if HomeCity comes first.
            if (Enum.GetValues(typeof(T)).Cast<T>().Any(x => x.ToString().ToLower() == strKind.ToLower()))
                return Enum.GetValues(typeof(T)).Cast<T>().FirstOrDefault(x => x.ToString().ToLower() == strKind.ToLower());

            // Falls back to the first enum name that contains the text, in declaration order;
            // "hom" returns whichever member containing "hom" is declared first.
            if (Enum.GetValues(typeof(T)).Cast<T>().Any(x => x.ToString().ToLower().Contains(strKind.ToLower())))
                return Enum.GetValues(typeof(T)).Cast<T>().FirstOrDefault(x => x.ToString().ToLower().Contains(strKind.ToLower()));

            // Nothing matched; default(T) is the enum value 0, so a member whose value is 0 can
            // never be returned as a real match.
            return default;
        }

        /// <summary>
        /// Common Search Enum By String
        /// </summary>
        /// <param name="strKind">"Kind" String Data</param>
        /// <typeparam name="T">"Kind" Type Class</typeparam>
        private static List<T> GetMatchingEnumList<T>(string strKind)
        {
            // A null or empty filter returns every member of the enum, so the full icon list is
            // shown.
            if (string.IsNullOrEmpty(strKind))
                return Enum.GetValues(typeof(T)).Cast<T>().ToList();

            // Partial, case-insensitive filter; keeps enum declaration order, and duplicate-valued
            // members may appear more than once.
            return Enum.GetValues(typeof(T)).Cast<T>().Where(x => x.ToString().ToLower().Contains(strKind.ToLower())).ToList();
        }

        /// <summary>
        /// Create "Geometry" Object By "PackIconKind.Unicons" Object
        /// </summary>
        /// <param name="kind">Unicons Icon Child Kind Object</param>
        /// <param name="brush">Icon Color</param>
        public static DrawingImage GetIconFromMetro(PackIconUniconsKind kind, SolidColorBrush brush)
        {
            // The control is created only to read the path data string for the chosen kind.
            var newIcon = new PackIconUnicons { Kind = kind };
            var newImage = new DrawingImage(new GeometryDrawing
            {
                Geometry = Geometry.Parse(newIcon.Data),
                Brush = brush
            });
            // Freezing makes the image read-only and usable from threads other than the one that
            // created it; the brush is frozen with it if it can be.
            newImage.Freeze();

            return newImage;
        }

        /// <summary>
        /// Check Exist "Image" by unicons String
        /// </summary>
        /// <param name="strKind">Unicons Icon Child Kind String</param>
        /// <param name="brush">Icon Color</param>
        public static (string strName, DrawingImage newMetro) GetIconFromMetroUnicons(string strKind, SolidColorBrush brush)
        {
            var kindData = GetMatchingEnum<PackIconUniconsKind>(strKind);
            // The zero-valued member counts as "not found", so it is never drawn through this
            // method.
            if (kindData != default)
                return (kindData.ToString(), GetIconFromMetro(kindData, brush));

            // Both parts are null when no icon matches; callers must check before use.
            return (null, null);
        }

        /// <summary>
        /// Get String List
        /// </summary>
        /// <param name="strKind">"unicons" String Data (Kind)</param>
        public static List<string> GetMetroUniconsList(string strKind)
        {
            var newList = new List<string>();
            // Names come back in the order of the filtered enum list.
            GetMatchingEnumList<PackIconUniconsKind>(strKind).ForEach(x => newList.Add(x.ToString()));
            return newList;
        }

        /// <summary>
        /// Create "Geometry" Object By "PackIconKind.Material" Object
        /// </summary>
        /// <param name="kind">Material Icon Child Kind Object</param>
        /// <param name="brush">Icon Color</param>
        public static DrawingImage GetIconFromMetro(PackIconMaterialKind kind, SolidColorBrush brush)
        {
            // Same pattern as the Unicons overload: read path data, draw it with the brush,
            // freeze.
            var newIcon = new PackIconMaterial { Kind = kind };
            var newImage = new DrawingImage(new GeometryDrawing
            {
                Geometry = Geometry.Parse(newIcon.Data),
                Brush = brush
            });
            newImage.Freeze();

            return newImage;
        }

        /// <summary>
        /// Check Exist "Image" by material String
        /// </summary>
        /// <param name="strKind">Material Icon Child Kind String</param>
        /// <param name="brush">Icon Color</param>
        public static (string strName, DrawingImage newMetro) GetIconFromMetroMaterial(string strKind, SolidColorBrush brush)
        {
            var kindData = GetMatchingEnum<PackIconMaterialKind>(strKind);
            // The zero-valued kind is treated as no match here as well.
            if (kindData != default)
                return (kindData.ToString(), GetIconFromMetro(kindData, brush));

            return (null, null);
        }

        /// <summary>
        /// Get String List
        /// </summary>
        /// <param name="strKind">"Material" String Data (Kind)</param>
        public static List<string> GetMetroMaterialList(string strKind)
        {
            var newList = new List<string>();
            GetMatchingEnumList<PackIconMaterialKind>(strKind).ForEach(x => newList.Add(x.ToString()));
            return newList;
        }

        /// <summary>
        /// Create "Geometry" Object By "PackIconKind.RemixIcon" Object
        /// </summary>
        /// <param name="kind">Remix Icon Child Kind Object</param>
        /// <param name="brush">Icon Color</param>
        public static DrawingImage GetIconFromMetro(PackIconRemixIconKind kind, SolidColorBrush brush)
        {
            // Same pattern as the Unicons overload: read path data, draw it with the brush,
            // freeze.
            var newIcon = new PackIconRemixIcon { Kind = kind };
            var newImage = new DrawingImage(new GeometryDrawing
            {
                Geometry = Geometry.Parse(newIcon.Data),
                Brush = brush
            });
            newImage.Freeze();

            return newImage;
        }

        /// <summary>
        /// Check Exist "Image" by remix String
        /// </summary>
        /// <param name="strKind">RemixIcon Icon Child Kind String</param>
        /// <param name="brush">Icon Color</param>
        public static (string strName, DrawingImage newMetro) GetIconFromMetroRemix(string strKind, SolidColorBrush brush)
        {
            var kindData = GetMatchingEnum<PackIconRemixIconKind>(strKind);
            // The zero-valued kind is treated as no match here as well.
            if (kindData != default)
                return (kindData.ToString(), GetIconFromMetro(kindData, brush));

            return (null, null);
        }

        /// <summary>
        /// Get String List
        /// </summary>
        /// <param name="strKind">"RemixIcon" String Data (Kind)</param>
        public static List<string> GetMetroRemixIconList(string strKind)
        {
            var newList = new List<string>();
            GetMatchingEnumList<PackIconRemixIconKind>(strKind).ForEach(x => newList.Add(x.ToString()));
            return newList;
        }

        /// <summary>
        /// Create "Geometry" Object By "PackIconKind.FontAwesome" Object
        /// </summary>
        /// <param name="kind">FontAwesome Icon Child Kind Object</param>
        /// <param name="brush">Icon Color</param>
        public static DrawingImage GetIconFromMetro(PackIconFontAwesomeKind kind, SolidColorBrush brush)
        {
            // Same pattern as the Unicons overload: read path data, draw it with the brush,
            // freeze.
            var newIcon = new PackIconFontAwesome { Kind = kind };
            var newImage = new DrawingImage(new GeometryDrawing
            {
                Geometry = Geometry.Parse(newIcon.Data),
                Brush = brush
            });
            newImage.Freeze();

            return newImage;
        }

        /// <summary>
        /// Check Exist "Image" by FontAwesome String
        /// </summary>
        /// <param name="strKind">FontAwesome Icon Child Kind String</param>
        /// <param name="brush">Icon Color</param>
        public static (string strName, DrawingImage newMetro) GetIconFromMetroFontAwesome(string strKind, SolidColorBrush brush)
        {
            var kindData = GetMatchingEnum<PackIconFontAwesomeKind>(strKind);
            // The zero-valued kind is treated as no match here as well.
            if (kindData != default)
                return (kindData.ToString(), GetIconFromMetro(kindData, brush));

            return (null, null);
        }

        /// <summary>
        /// Get String List
        /// </summary>
        /// <param name="strKind">"FontAwesome" String Data (Kind)</param>
        public static List<string> GetMetroFontAwesomeList(string strKind)
        {
            var newList = new List<string>();
            GetMatchingEnumList<PackIconFontAwesomeKind>(strKind).ForEach(x => newList.Add(x.ToString()));
            return newList;
        }
        #endregion
    }
}
