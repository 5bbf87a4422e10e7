using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.CommandPowerManager.GUI.Utility;
using Torritix.Clarity.MVVM;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// Defines the properties and commands necessary to control navigation within the main window.
    /// </summary>
    public class NavigationViewModel : ViewModel
    {

        #region Fields

        private const NavigationItemType NONE = (NavigationItemType)(-1);

        private NavigationItemType _availableItems = NONE;
        private NavigationItemType _selectedItem = NONE;

        private List<NavigationItemType> _items;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NavigationViewModel class with
        /// the specified list of items available for navigation
        /// </summary>
        /// <param name="items">The list of navigable items to be represented</param>
        public NavigationViewModel(List<NavigationItemType> items)
        {
            if (items == null)
                throw new ArgumentNullException("items", "NavigationViewModel cannot be constructed with a null items list.");           

            _items = items;

            if (items.Count > 0)
            {
                AvailableItems = (NavigationItemType)items.Sum(item => (int)item);
            }
            else
            {
                AvailableItems = NONE;
                SelectedItem = NONE;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the list of enum items (from NavigationItemType) that
        /// should be navigable.  Passing an invalid item will cause the first
        /// available item as defined by the NavigationItemType enum to be the
        /// selected item for the navigation service.
        /// </summary>
        public NavigationItemType AvailableItems
        {
            get
            {
                return _availableItems;
            }
            set
            {
                _availableItems = value;
                RaisePropertyChanged(() => AvailableItems);

                // If we don't have the selected item in the list of avaiable items,
                // select the first available item from the items list
                if (!_availableItems.HasFlag(_selectedItem))
                {
                    if (_selectedItem == NONE || !_availableItems.HasFlag(_selectedItem))
                    {
                        // just select first available
                        for (int i = 0; i < _items.Count; i++)
                        {
                            if (_availableItems.HasFlag(_items[i]))
                            {
                                SelectedItem = _items[i];
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the item selected for navigation.  The default property set behavior
        /// is to prevent the selection of an item that is not currently enabled for
        /// navigation.
        /// </summary>
        public NavigationItemType SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if (_availableItems.HasFlag(value))
                {
                    NavigationItemType old = _selectedItem;
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);

                    if (old != NONE && App.OnPageNavigation != null)
                        App.OnPageNavigation(null, new CommandPowerManager.GUI.Utility.EventArgs<NavigationItemType>() { Data = _selectedItem });
                }
            }
        }

        /// <summary>
        /// Gets the jumpkey of the currently selected page
        /// </summary>
        public string SelectedPage
        {
            get
            {
                string selPage = string.Empty;

                switch(SelectedItem)
                {
                    case NavigationItemType.BatteryInformation:
                        selPage = PageKeys.BatteryInfoMainView;
                        break;

                    case NavigationItemType.AdvancedCharge:
                        selPage = PageKeys.AdvancedChargeMainView;
                        break;

                    case NavigationItemType.PeakShift:
                        selPage = PageKeys.PeakShiftMainView;
                        break;

                    case NavigationItemType.ThermalManagement:
                        selPage = PageKeys.ThermalManagementView;
                        break;

                    case NavigationItemType.BatteryExtender:
                        selPage = PageKeys.BatteryExtenderView;
                        break;

                    case NavigationItemType.Alerts:
                        selPage = PageKeys.AlertsView;
                        break;
                }

                return selPage;
            }
        }
        #endregion
    }
}
