/*
 * Supplies an automation peer that reports only the owner's on-screen children, removing every
 * peer whose IsOffscreen returns true from the base list.
 */
namespace Torritix.Clarity.Controls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Automation.Peers;

    public class NoOffscreenChildrenAutomationPeer : FrameworkElementAutomationPeer
    {
        public NoOffscreenChildrenAutomationPeer(FrameworkElement owner)
            : base(owner)
        {
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            List<AutomationPeer> peers = base.GetChildrenCore();
            if (peers != null)
            {
                int i = 0;
                // The index advances only when nothing is removed, because a removal shifts the
                // next peer into the same slot. A null list is returned unchanged.
                while (i < peers.Count)
                {
                    if (peers[i].IsOffscreen())
                        peers.Remove(peers[i]);
                    else
                        ++i;
                }
            }
            return peers;
        }
    }
}
