/*
 * Tests how an alert reads as on or off and as read-only, depending on the user's setting, the
 * alert's own policy and the group policy for adapter alerts, each kept as a registry value. Each
 * test resets MainProvider with an authenticated ServiceGate, and its finally block removes the
 * values the test wrote and resets MainProvider with null, so later tests start without them.
 */
using Torritix.CommandPowerManager.Common;
using Torritix.CommandPowerManager.Objects;
using Xunit;

namespace Torritix.CommandPowerManager.Tests
{
    /// <summary>
    /// The user settings and policies of the alerts
    /// </summary>
    public class AlertsProviderTests
    {
        /// <summary>
        /// Values written as policies; the tests expect 1 to force the alert on, 0 to force it off,
        /// and 2 to leave it to the user.
        /// </summary>
        private const int PolicyOff = 0;
        private const int PolicyOn = 1;
        private const int PolicyUserControlled = 2;

        /// <summary>
        /// Registry paths of the UndersizeAdapter user setting and policy, which the finally blocks
        /// remove.
        /// </summary>
        private static readonly string UserSetting = RegistryPath.Alerts.UserSettingValuePath(RegistryPath.Alerts.AlertName.UndersizeAdapter);
        private static readonly string AlertPolicy = RegistryPath.Alerts.PolicyValuePath(RegistryPath.Alerts.AlertName.UndersizeAdapter);

        [Fact]
        public void AlertSwitchedOffByTheUserReadsOffUntilRestored()
        {
            MainProvider.Reset(ServiceGate.Authenticated());
            try
            {
                AlertsProvider provider = MainProvider.GetAlertsProvider();

                // With no policy set, the user's off setting is read back and the alert stays
                // editable.
                provider.SetAlertUserSetting(AlertType.UndersizeAdapter, false);

                Assert.False(provider.IsAlertOn(AlertType.UndersizeAdapter));
                Assert.False(provider.IsAlertReadOnly(AlertType.UndersizeAdapter));
                // Restoring is expected to return true and to bring the alert back on.
                Assert.True(provider.RestoreDefaultAlertSetting(AlertType.UndersizeAdapter));
                Assert.True(provider.IsAlertOn(AlertType.UndersizeAdapter));
            }
            finally
            {
                RegistryPath.RemoveValue(UserSetting);
                MainProvider.Reset(null);
            }
        }

        [Fact]
        public void PolicyForcesTheAlertOnAndReadOnly()
        {
            MainProvider.Reset(ServiceGate.Authenticated());
            try
            {
                AlertsProvider provider = MainProvider.GetAlertsProvider();
                provider.SetAlertUserSetting(AlertType.UndersizeAdapter, false);

                // A policy of on overrides the user's off and makes the alert read-only.
                RegistryPath.SaveValue(AlertPolicy, PolicyOn);

                Assert.True(provider.IsAlertOn(AlertType.UndersizeAdapter));
                Assert.True(provider.IsAlertReadOnly(AlertType.UndersizeAdapter));

                RegistryPath.SaveValue(AlertPolicy, PolicyOff);
                provider.SetAlertUserSetting(AlertType.UndersizeAdapter, true);

                // While any policy value is set, even off, restoring the default is expected to
                // return false.
                Assert.False(provider.RestoreDefaultAlertSetting(AlertType.UndersizeAdapter));
            }
            finally
            {
                RegistryPath.RemoveValue(UserSetting);
                RegistryPath.RemoveValue(AlertPolicy);
                MainProvider.Reset(null);
            }
        }

        [Fact]
        public void GroupPolicyCountsWhereTheAlertHasNone()
        {
            MainProvider.Reset(ServiceGate.Authenticated());
            try
            {
                AlertsProvider provider = MainProvider.GetAlertsProvider();

                // The adapter alerts group is set off while UndersizeAdapter's own policy leaves
                // it to the user.
                RegistryPath.SaveValue(RegistryPath.Alerts.AdapterAlerts, PolicyOff);
                RegistryPath.SaveValue(AlertPolicy, PolicyUserControlled);

                // AdapterUnknown has no policy of its own, so the group's off holds and it is
                // read-only; UndersizeAdapter's own policy wins and it stays on and editable;
                // BatteryUnknown is not affected by the adapter group.
                Assert.False(provider.IsAlertOn(AlertType.AdapterUnknown));
                Assert.True(provider.IsAlertReadOnly(AlertType.AdapterUnknown));
                Assert.True(provider.IsAlertOn(AlertType.UndersizeAdapter));
                Assert.False(provider.IsAlertReadOnly(AlertType.UndersizeAdapter));
                Assert.False(provider.IsAlertReadOnly(AlertType.BatteryUnknown));
            }
            finally
            {
                RegistryPath.RemoveValue(RegistryPath.Alerts.AdapterAlerts);
                RegistryPath.RemoveValue(AlertPolicy);
                MainProvider.Reset(null);
            }
        }
    }
}
