/*
 * Produces the sing-box DNS section: four TCP resolvers and, when the chosen server's host is a
 * domain name, a rule that sends that domain to the resolver tagged local_local. When the host is
 * an IP address or another non-DNS form, no rule is added and every detour and tag is an empty
 * string.
 */
using System.Net;
using IxmeZa.Core.Models.Config.Dns;

namespace IxmeZa.Core.Generators.Config.Dns
{
    public class SingBoxDnsConfigGenerator : ISingBoxDnsConfigGenerator
    {
        private readonly Uri _selectedServer;

        public SingBoxDnsConfigGenerator(Uri selectedServer)
        {
            // Rejects null because Generate reads Host without a check.
            _selectedServer = selectedServer ?? throw new ArgumentNullException(nameof(selectedServer));
        }

        public SingBoxDnsConfig Generate()
        {
            string server = Uri.CheckHostName(_selectedServer.Host) == UriHostNameType.Dns
                ? _selectedServer.Host
                : string.Empty;
            
            var rules = new List<DnsRule>();
            // A rule is added only for a name, because an address literal needs no lookup.
            if (!string.IsNullOrEmpty(server))
            {
                rules.Add(new DnsRule
                {
                    Domain = server,
                    Server = "local_local"
                });
            }
            
            
            // The fourth server's tag must equal the rule's Server value, local_local, for the
            // rule to reach it. Empty strings are still written to the JSON, because the shared
            // serializer options drop only nulls.
            return new SingBoxDnsConfig
            {
                Rules = rules,
                DisableCache = false,
                Servers = new()
                {
                   new DnsServer
                   {
                       // Every detour is direct only when the rule exists; otherwise each detour
                       // is empty.
                       Address = "tcp://1.1.1.1",
                       Detour = server != string.Empty ? "direct": string.Empty,
                   },
                   new DnsServer
                   {
                       Address = "tcp://8.8.8.8",
                       Detour = server != string.Empty ? "direct": string.Empty,
                   },
                   new DnsServer
                   {
                       Address = "tcp://8.8.4.4", 
                       Detour = server != string.Empty ? "direct": string.Empty,
                   },
                   new DnsServer
                   {
                       Address = "tcp://223.5.5.5",
                       Detour =server != string.Empty ? "direct": string.Empty,
                       Tag = server != string.Empty ? "local_local" : string.Empty
                   }
                }
            };
        }
    }
}
