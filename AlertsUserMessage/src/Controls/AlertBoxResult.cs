/*
 * Outcomes of AlertBox.ShowDialog; UserMessage acts only on OkDoNotShowAgain.
 */
namespace Torritix.CommandPowerManager.Alerts.UserMessage.Controls
{
	public enum AlertBoxResult
	{
		None,
		Ok,
		OkDoNotShowAgain,
		Cancel
	}
}
