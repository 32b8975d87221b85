/*
 * An empty fallback config type with no members at all.
 */
namespace IxmeZa.Core.Models.Config.Inbound;

public class FallbackConfig
{
}
