/*
 * An int-keyed Updater with a name, a secure channel key, an initialization flag, and an IP
 * address and port.
 */
using System.Net;
using Ixdalin.OSSSO.Domain.Common;

namespace Ixdalin.OSSSO.Domain.AggregatesModel
{
    public class Updater : Entity
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string SecureChannelKey { get; set; }

        public bool IsInitialized { get; set; }

        public IPAddress IPAddress { get; set; }

        public int Port { get; set; }
    }
}
