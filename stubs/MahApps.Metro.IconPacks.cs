// Stand-in for MahApps.Metro.IconPacks, which can't be had here: four icon packs with a few
// kinds each (0 is no icon) and simple path data of this stand-in's own.
using System;
using System.Collections.Generic;

namespace MahApps.Metro.IconPacks
{
    public enum PackIconUniconsKind { None, Home, Check, Close }
    public enum PackIconMaterialKind { None, Home, Check, Close }
    public enum PackIconRemixIconKind { None, Home, Check, Close }
    public enum PackIconFontAwesomeKind { None, Home, Check, Close }

    /// <summary>The path data of its Kind, ready once Kind is set; empty for None.</summary>
    public abstract class PackIcon<TKind> where TKind : struct, Enum
    {
        private static readonly Dictionary<string, string> PathData = new Dictionary<string, string>
        {
            ["Home"] = "M12,3 L2,12 H5 V20 H10 V14 H14 V20 H19 V12 H22 Z",
            ["Check"] = "M9,16.2 L4.8,12 L3.4,13.4 L9,19 L21,7 L19.6,5.6 Z",
            ["Close"] = "M19,6.4 L17.6,5 L12,10.6 L6.4,5 L5,6.4 L10.6,12 L5,17.6 L6.4,19 L12,13.4 L17.6,19 L19,17.6 L13.4,12 Z",
        };
        private TKind _Kind;

        public TKind Kind
        {
            get => _Kind;
            set
            {
                _Kind = value;
                Data = PathData.TryGetValue(value.ToString(), out var data) ? data : string.Empty;
            }
        }

        public string Data { get; private set; } = string.Empty;
    }

    public class PackIconUnicons : PackIcon<PackIconUniconsKind> { }
    public class PackIconMaterial : PackIcon<PackIconMaterialKind> { }
    public class PackIconRemixIcon : PackIcon<PackIconRemixIconKind> { }
    public class PackIconFontAwesome : PackIcon<PackIconFontAwesomeKind> { }
}
