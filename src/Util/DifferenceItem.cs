/*
 * Holds one changed entry as three strings, an item name with its value before and after, and
 * formats it as a single readable line. Each value is stored through the base class's SetProperty
 * helper, and the constructor assigns through the properties so the same path runs on creation.
 */
using Aurora.View;

namespace AuroraUIComponent.Util
{

    /// <summary>
    /// Difference data(Item/Before/After)
    /// </summary>
    public class DifferenceItem : NotifyPropertyChangedBase
    {
        #region Class Property
        public string Item
        {
            get => _Item;
            set => SetProperty(ref _Item, value);
        }
        private string _Item;

        public string Before
        {
            get => _Before;
            set => SetProperty(ref _Before, value);
        }
        private string _Before;

        public string After
        {
            get => _After;
            set => SetProperty(ref _After, value);
        }
        private string _After;
        #endregion

        #region Constructor
        /// <summary>
        /// Generator
        /// </summary>
        /// <param name="item">Item (Class Property)</param>
        /// <param name="before">Value Before</param>
        /// <param name="after">Value After</param>
        public DifferenceItem(string item, string before, string after)
        {
            Item = item;
            Before = before;
            After = after;
        }

        public override string ToString()
        {
            // For example, item Width, before 10 and after 20 give "[Width] 10 -> 20"; a null part
            // is written as empty text.
            return $"[{Item}] {Before} -> {After}";
        }
        #endregion
    }

}
