/*
 * One choice of a selection list: the item shown and the value it stands for.
 */
namespace Torritix.Clarity.MVVM
{
    /// <summary>
    /// A bindable pair of an item and its value, for lists of choices.
    /// </summary>
    /// <typeparam name="TItem">Type of the item shown.</typeparam>
    /// <typeparam name="TValue">Type of the value chosen.</typeparam>
    public class SelectionItem<TItem, TValue> : ViewModel
    {
        #region Fields

        private TItem _item;
        private TValue _value;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the item shown.
        /// </summary>
        public TItem Item
        {
            get { return _item; }
            set
            {
                _item = value;
                RaisePropertyChanged(() => Item);
            }
        }

        /// <summary>
        /// Gets or sets the value the item stands for.
        /// </summary>
        public TValue Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged(() => Value);
            }
        }

        #endregion
    }
}
