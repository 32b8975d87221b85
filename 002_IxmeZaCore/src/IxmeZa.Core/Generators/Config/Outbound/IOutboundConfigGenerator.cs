/*
 * Binds the shared generator contract to lists of outbounds, one interface for OutboundConfig and
 * one for SingBoxOutboundConfig.
 */
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Models.Config.Outbound;

namespace IxmeZa.Core.Generators.Config.Outbound
{
    public interface IOutboundConfigGenerator : IConfigGenerator<List<OutboundConfig>> { }

    public interface ISingBoxOutboundConfigGenerator : IConfigGenerator<List<SingBoxOutboundConfig>> { }
}
