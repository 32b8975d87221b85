/*
 * Bindable model of one entry in the server list: a country, or the smart-connect choice, with its
 * servers. Only Delay raises PropertyChanged, so changes to the other properties do not notify
 * bindings.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IxmeZa.Core.Models.Data
{
    /// <summary>
    ///     A country (or the smart-connect choice) with the servers behind it.
    /// </summary>
    public class Node : INotifyPropertyChanged
    {
        private long _delay;

        public string Name { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        /// <summary>
        /// Smart-connect nodes use the smart icon, otherwise the lowercased country code picks the
        /// SVG: US gives us.svg. A null code gives an empty file name, .svg.
        /// </summary>
        public string CountryFlag => $"avares://IxmeZa.Desktop/Assets/Flags/{(IsSmartConnect ? "smart" : CountryCode?.ToLower())}.svg";
        public string Tags { get; set; }
        public bool IsVip { get; set; }
        public bool IsSmartConnect { get; set; }
        public List<Server> Servers { get; set; } = [];

        /// <summary>
        ///     Delay in milliseconds: 0 not measured, -1 unreachable.
        /// </summary>
        public long Delay
        {
            get => _delay;
            // The event fires on every set, even when the value does not change.
            set
            {
                _delay = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in Delay when called from its setter.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
