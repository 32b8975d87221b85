using IxmeZa.Core.Enums;

namespace IxmeZa.Core.Models
{
    /// <summary>
    ///     A routing choice with its shown name.
    /// </summary>
    public class RoutingRule
    {
        public RoutingEnum Routing { get; set; }
        /// <summary>
        /// No default: Name stays null until set.
        /// </summary>
        public string Name { get; set; }
    }
}
