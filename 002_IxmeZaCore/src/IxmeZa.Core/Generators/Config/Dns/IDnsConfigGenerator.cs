/*
 * Binds the shared generator contract to DnsConfig and, in a separate interface, to
 * SingBoxDnsConfig.
 */
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Models.Config.Dns;

namespace IxmeZa.Core.Generators.Config.Dns
{
    public interface IDnsConfigGenerator : IConfigGenerator<DnsConfig> { }

    public interface ISingBoxDnsConfigGenerator : IConfigGenerator<SingBoxDnsConfig> { }
}
