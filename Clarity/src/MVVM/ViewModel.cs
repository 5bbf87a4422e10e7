/*
 * Base class of the view models: raises PropertyChanged for one property, named as a string or
 * taken from a member expression such as () => this.Name, or for all properties at once.
 */
namespace Torritix.Clarity.MVVM
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;

    /// <summary>
    /// Base class of a bindable view model.
    /// </summary>
    public abstract class ViewModel : INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Raises PropertyChanged for the property the expression reads.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="property">An expression reading the property, such as () => this.Name.</param>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }
            MemberExpression member = property.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must read a property", "property");
            }
            RaisePropertyChanged(member.Member.Name);
        }

        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        /// <param name="propertyName">Name of the property that changed.</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises PropertyChanged with an empty name, which tells bindings that every property changed.
        /// </summary>
        protected void RaiseAllPropertiesChanged()
        {
            RaisePropertyChanged(string.Empty);
        }

        #endregion
    }
}
