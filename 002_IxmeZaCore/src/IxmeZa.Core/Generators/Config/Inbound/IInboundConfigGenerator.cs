/*
 * Binds the shared generator contract to lists of inbounds, one interface for InboundConfig and
 * one for SingBoxInboundConfig.
 */
using IxmeZa.Core.Generators.Config.Abstractions;
using IxmeZa.Core.Models.Config.Inbound;

namespace IxmeZa.Core.Generators.Config.Inbound
{
    public interface IInboundConfigGenerator : IConfigGenerator<List<InboundConfig>> { }

    public interface ISingBoxInboundConfigGenerator : IConfigGenerator<List<SingBoxInboundConfig>> { }
}
