/*
 * TObject is covariant, so an IConfigGenerator<Derived> can stand in for an
 * IConfigGenerator<Base>.
 */
namespace IxmeZa.Core.Generators.Config.Abstractions
{
    public interface IConfigGenerator<out TObject>
    {
        TObject Generate();
    }
}
