/*
 * The charge modes a battery offers. A plain option is only its mode; the custom option carries the
 * start and stop charge levels and the limits the BIOS allows for them: start no lower than Minimum,
 * stop no higher than Maximum, and stop at least DeadBand above start. The setters refuse a value
 * outside these limits, measured against the other bound as it stands, so a caller moving both bounds
 * sets first the one that makes room (stop first when start goes up, start first when it goes down).
 */
using System;

namespace Torritix.CommandPowerManager.Objects
{
    /// <summary>
    /// A charge mode that a battery offers or is in
    /// </summary>
    public class BatteryChargeModeOption
    {
        #region Constructors

        /// <summary>
        /// An option for a mode
        /// </summary>
        /// <param name="value">The mode</param>
        internal BatteryChargeModeOption(BatteryChargeMode value)
        {
            Value = value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The charge mode
        /// </summary>
        public BatteryChargeMode Value { get; private set; }

        #endregion
    }

    /// <summary>
    /// The custom charge mode with its start and stop charge levels
    /// </summary>
    public class CustomChargeModeOption : BatteryChargeModeOption
    {
        #region Fields

        private int _start;
        private int _stop;

        #endregion

        #region Constructors

        /// <summary>
        /// A custom option; start and stop are taken as given
        /// </summary>
        /// <param name="start">Charge level at which charging starts</param>
        /// <param name="stop">Charge level at which charging stops</param>
        /// <param name="minimum">Lowest start allowed</param>
        /// <param name="maximum">Highest stop allowed</param>
        /// <param name="deadBand">Smallest distance between start and stop</param>
        internal CustomChargeModeOption(int start, int stop, int minimum, int maximum, int deadBand)
            : base(BatteryChargeMode.Custom)
        {
            _start = start;
            _stop = stop;
            Minimum = minimum;
            Maximum = maximum;
            DeadBand = deadBand;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Charge level (percent) at which charging starts
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Below Minimum, or less than DeadBand under Stop</exception>
        public int Start
        {
            get
            {
                return _start;
            }
            set
            {
                if (value < Minimum || value + DeadBand > _stop)
                {
                    throw new ArgumentOutOfRangeException("value", value, String.Format("The start must lie between {0} and {1}", Minimum, _stop - DeadBand));
                }
                _start = value;
            }
        }

        /// <summary>
        /// Charge level (percent) at which charging stops
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Above Maximum, or less than DeadBand over Start</exception>
        public int Stop
        {
            get
            {
                return _stop;
            }
            set
            {
                if (value > Maximum || value - DeadBand < _start)
                {
                    throw new ArgumentOutOfRangeException("value", value, String.Format("The stop must lie between {0} and {1}", _start + DeadBand, Maximum));
                }
                _stop = value;
            }
        }

        /// <summary>
        /// Lowest start charge level the battery allows
        /// </summary>
        public int Minimum { get; private set; }

        /// <summary>
        /// Highest stop charge level the battery allows
        /// </summary>
        public int Maximum { get; private set; }

        /// <summary>
        /// Smallest distance between start and stop
        /// </summary>
        public int DeadBand { get; private set; }

        #endregion
    }
}
