/*
 * Groups localisation key strings by feature area. The values are keys, not wording. Most follow
 * "Message" + constant name + "_Text", so UserIsAuthenticated maps to
 * "MessageUserIsAuthenticated_Text". Editing a value changes the key, not the displayed text.
 */
namespace IxmeZa.Core.Constants
{
    public static class MessageConstants
    {
        public static class Auth
        {
            public const string UserIsAuthenticated = "MessageUserIsAuthenticated_Text";
            public const string UserIsNotAuthenticated = "MessageUserIsNotAuthenticated_Text";
            public const string UserIsLoggedOutSuccess = "MessageUserIsLoggedOutSuccess_Text";
            public const string UserIsLoggedInSuccess = "MessageUserIsLoggedInSuccess_Text";
            public const string UserIsLoggedInFailure = "MessageUserIsLoggedInFailure_Text";
            /// <summary>
            /// The three UserRegisterPass keys cover separate password checks: mismatch, spaces and
            /// length.
            /// </summary>
            public const string UserRegisterPassNotMatch = "MessageUserRegisterPassNotMatch_Text";
            public const string UserRegisterFailure = "MessageUserRegisterFailure_Text";
            public const string UserRegisterSuccess = "MessageUserRegisterSuccess_Text";
            public const string UserRegisterPassContainsSpace = "MessageUserRegisterPassContainsSpace_Text";
            public const string UserRegisterPassInvalidLength = "MessageUserRegisterPassInvalidLength_Text";
        }

        public static class Connect
        {
            /// <summary>
            /// There are separate keys for a first connection failure and a retried one.
            /// </summary>
            public const string ConnectConnectionFailure = "MessageConnectConnectionFailure_Text";
            public const string RetryConnectConnectionFailure = "MessageRetryConnectConnectionFailure_Text";
        }

        public static class Email
        {
            public const string SendEmailSuccess = "MessageSendEmailSuccess_Text";
            public const string SendEmailFailure = "MessageSendEmailFailure_Text";
            public const string EmailFormatIncorrect = "MessageEmailFormatIncorrect_Text";
        }

        public static class General
        {
            /// <summary>
            /// These keys break the naming pattern: GenericErrorMessage drops the trailing
            /// "Message", and the four alert constants point at keys ending in "Title_Text".
            /// </summary>
            public const string GenericErrorMessage = "MessageGenericError_Text";
            public const string GenericAlertErrorMessage = "MessageGenericAlertErrorTitle_Text";
            public const string GenericAlertWarningMessage = "MessageGenericAlertWarningTitle_Text";
            public const string GenericAlertSuccessMessage = "MessageGenericAlertSuccessTitle_Text";
            public const string GenericAlertInfoMessage = "MessageGenericAlertInfoTitle_Text";
            public const string CopyTextSuccessMessage = "MessageCopyTextSuccess_Text";
            public const string NetworkFailureMessage = "MessageNetworkFailure_Text";
        }

        public static class Nodes
        {
            public const string RefreshNodesSuccess = "MessageRefreshNodesSuccess_Text";
        }

        public static class Settings
        {
            public const string SettingsIsSavedSuccess = "MessageSettingsIsSavedSuccess_Text";
            public const string SettingsIsSavedFailure = "MessageSettingsIsSavedFailure_Text";
            public const string RoutingRulesRefreshSuccess = "MessageRoutingRulesRefreshSuccess_Text";
            public const string RoutingRulesRefreshFailure = "MessageRoutingRulesRefreshFailure_Text";
            public const string VersionUpToDate = "MessageVersionUpToDate_Text";
        }
    }
}
