/*
 * Web links of the programs. The battery order link is the administrator's BIOrderBattery value when
 * one is set (an empty value hides the link), else the system's own: the simulator file's when the BIOS
 * is simulated, else the maker's battery page. The product feedback link is hidden by the policy
 * GNProductFeedbackLinkHidden; its address carries the language and the system data (model, BIOS
 * version, OS, service tag) that the component reads.
 */
using System;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.Common;
using Policy = Torritix.CommandPowerManager.Common.RegistryPath.Policy;
using Sim = Torritix.CommandPowerManager.Simulation.Bios;

namespace Torritix.CommandPowerManager.Objects
{
    /// <summary>
    /// Battery order and product feedback links
    /// </summary>
    public class LinksProvider
    {
        #region Constants

        private const string DEFAULT_ORDER_BATTERY_URL = "http://www.vendor.example/batteryhealthmeter";
        private const string FEEDBACK_URL_FORMAT = "http://www.vendor.example/feedback?lang={0}&model={1}&bios={2}&os={3}&tag={4}";

        #endregion

        #region Properties

        /// <summary>
        /// Address of the battery order page; empty when the link is to be hidden
        /// </summary>
        public string OrderBatteryUrl
        {
            get
            {
                string policyUrl = RegistryPath.ReadValue<string>(Policy.OrderBatteryLink, null);
                if (policyUrl != null)
                {
                    return policyUrl.Trim();
                }
                Sim.BiosSimulationConfig simulation = ComponentServiceClient.ReadSimulationConfig();
                if (simulation != null)
                {
                    return simulation.Other.OrderUrl ?? String.Empty;
                }
                return DEFAULT_ORDER_BATTERY_URL;
            }
        }

        /// <summary>
        /// False when a policy hides the product feedback link
        /// </summary>
        public bool IsProductFeedbackLinkVisible
        {
            get
            {
                return RegistryPath.ReadValue(Policy.ProductFeedbackLinkHidden, false) == false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Address of the product feedback page for a language and this system
        /// </summary>
        /// <param name="languageId">Language id of the page</param>
        /// <returns>The address</returns>
        public string GetFeebackWebUrl(int languageId)
        {
            SystemData data = ComponentServiceClient.Service.GetSystemData() ?? new SystemData();
            return String.Format(FEEDBACK_URL_FORMAT, languageId, Escape(data.ModelName), Escape(data.BiosVersion), Escape(data.OsSystemTitle), Escape(data.ServiceTag));
        }

        private static string Escape(string value)
        {
            return Uri.EscapeDataString(value ?? String.Empty);
        }

        #endregion
    }
}
