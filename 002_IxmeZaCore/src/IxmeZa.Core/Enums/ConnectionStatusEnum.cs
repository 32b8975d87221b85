/*
 * Connection stages with display keys. Disconnected is 0, so a status that was never set reads
 * Disconnected.
 */
using IxmeZa.Core.Attributes;

namespace IxmeZa.Core.Enums
{
    public enum ConnectionStatusEnum
    {
        [TranslationKey("ConnectDisconnect_Text")]
        Disconnected,
        [TranslationKey("ConnectConnecting_Text")]
        Connecting,
        [TranslationKey("ConnectConnected_Text")]
        Connected
    }
}
