/*
 * Wraps a BatteryInformationFeatures value so that its display text is the wrapped value's own
 * ToString.
 */
namespace Torritix.CommandPowerManager.Simulation.Bios
{
    public class BatteryInformationFeaturesValue
    {
        public BatteryInformationFeatures Value
        {
            get;
            set;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
