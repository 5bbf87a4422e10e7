/*
 * The looks a styled control can take. Each control switches its Style to the matching
 * application resource when its type property changes; the first member is the default.
 */
namespace Torritix.Clarity.Controls
{
    /// <summary>
    /// Look of a <see cref="Torritix_Window"/>: styles ClarityLightWindow and ClarityBlueWindow.
    /// </summary>
    public enum TorritixWindowType
    {
        Standard,
        Blue
    }

    /// <summary>
    /// Look of a <see cref="Torritix_WindowHeader"/>: styles Clarity{Light,Dark,Blue}WindowHeader.
    /// </summary>
    public enum TorritixWindowHeaderType
    {
        Light,
        Dark,
        Blue
    }

    /// <summary>
    /// Look of a <see cref="Torritix_ToolTip"/>: styles StandardToolTip and DarkToolTip.
    /// </summary>
    public enum TorritixToolTipType
    {
        Standard,
        Dark
    }

    /// <summary>
    /// Look of a <see cref="Torritix_TextBox"/>: styles StandardTextBox and DarkTextBox.
    /// </summary>
    public enum TorritixTextBoxType
    {
        Standard,
        Dark
    }
}
