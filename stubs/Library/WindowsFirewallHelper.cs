// Stand-in for the WindowsFirewallHelper library, which NuGet does not serve and which would have
// no Windows firewall to talk to here. It keeps the rules in this process's memory, so every new
// process starts with none, and offers only the members ChronoTrackForm uses.
using System.Collections.Generic;

namespace WindowsFirewallHelper
{
    public enum FirewallProtocol
    {
        TCP,
        UDP,
    }

    public enum FirewallAction
    {
        Allow,
    }

    public interface IFirewallRule
    {
        FirewallProtocol Protocol { get; set; }
        ushort[] LocalPorts { get; }
    }

    public class FirewallManager
    {
        public static FirewallManager Instance { get; } = new FirewallManager();

        /// <summary>
        /// The rules in force. A rule counts once it is added here.
        /// </summary>
        public ICollection<IFirewallRule> Rules { get; } = new List<IFirewallRule>();

        private FirewallManager()
        {
        }

        /// <summary>
        /// The new rule is TCP until its Protocol is set, and is not in force until added to Rules.
        /// Nothing here reads the name or the action, so they are not kept.
        /// </summary>
        public IFirewallRule CreatePortRule(string name, FirewallAction action, ushort port)
        {
            return new PortRule(port);
        }

        /// <summary>
        /// The rules live only in this process, so there is nothing to read back.
        /// </summary>
        public void Reload()
        {
        }

        private class PortRule : IFirewallRule
        {
            public PortRule(ushort port)
            {
                this.LocalPorts = new[] { port };
            }

            public FirewallProtocol Protocol { get; set; } = FirewallProtocol.TCP;
            public ushort[] LocalPorts { get; }
        }
    }
}
