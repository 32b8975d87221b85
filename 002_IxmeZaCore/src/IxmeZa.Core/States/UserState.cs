/*
 * Holds the signed-in user, the authentication flag, subscription info and remaining VIP duration
 * for binding. SetUser is the only way to replace User, and it recomputes IsAuthenticated in the
 * same step. Reset clears the session through SetUser.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Data;
using IxmeZa.Core.Models.Response;

namespace IxmeZa.Core.States
{
    public sealed class UserState : IUserState, INotifyPropertyChanged
    {
        private User _user;
        private bool _isAuthenticated;
        /// <summary>
        /// Auto-property without notification, and Reset leaves it unchanged.
        /// </summary>
        public SubscriptionInfo SubscriptionInfo { get; set; }

        public void SetUser(User user)
        {
            User = user ?? new User();
            // Authenticated only when ExternalId, ExternalToken and AccessToken are all non-empty,
            // so the empty User created from a null argument is never authenticated.
            IsAuthenticated = User != null
                              && !string.IsNullOrEmpty(User.ExternalId)
                              && !string.IsNullOrEmpty(User.ExternalToken)
                              && !string.IsNullOrEmpty(User.AccessToken);
        }

        private UserManager.VipDurationInfo _remainingVipDuration;

        public User User
        {
            get => _user;
            private set
            {
                _user = value;
                OnPropertyChanged();
            }
        }

        public bool IsAuthenticated
        {
            get => _isAuthenticated;
            set
            {
                _isAuthenticated = value;
                OnPropertyChanged();
            }
        }

        public UserManager.VipDurationInfo RemainingVipDuration
        {
            get => _remainingVipDuration;
            set
            {
                _remainingVipDuration = value;
                OnPropertyChanged();
            }
        }

        public void Reset()
        {
            // Leaves an empty User instead of null, so readers of User need no null check after a
            // reset.
            SetUser(null);
            RemainingVipDuration = null;
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
