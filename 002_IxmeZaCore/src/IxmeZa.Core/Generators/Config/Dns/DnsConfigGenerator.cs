/*
 * Produces the Xray DNS section from a fixed set of public resolvers plus one entry that sends
 * lookups for the chosen server's host to a separate resolver. The host of the Uri given to the
 * constructor is the only input.
 */
using IxmeZa.Core.Models.Config.Dns;

namespace IxmeZa.Core.Generators.Config.Dns
{
    public class DnsConfigGenerator : IDnsConfigGenerator
    {
        private readonly Uri _selectedServer;

        public DnsConfigGenerator(Uri selectedServer)
        {
            // Rejects null right away, because Generate reads Host without a check.
            _selectedServer = selectedServer ?? throw new ArgumentNullException(nameof(selectedServer));
        }

        public DnsConfig Generate()
        {
            return new DnsConfig
            {
                Hosts = new Dictionary<string, List<string>>
                {
                    {
                        "dns.google",
                        new()
                        {
                            "8.8.8.8",
                            "8.8.4.4"
                        }
                    }
                },
                Servers =
                [
                    "1.1.1.1",
                    "8.8.8.8",
                    "8.8.4.4",
                    new DnsServerConfig
                    {
                        Address = "223.5.5.5",
                        Domains = new()
                        {
                            _selectedServer.Host
                        }
                    }
                ]
            };
        }
    }
}
