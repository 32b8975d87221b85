/*
 * Read-only app identity: app id, source id and an RSA public key.
 */
namespace IxmeZa.Core.Options
{
    public interface IAppSettings
    {
        string AppId { get; }
        int SourceId { get; }
        string RsaPublicKey { get; }
    }
}
