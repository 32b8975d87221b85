/*
 * Turns auth service calls into application state for login, registration, logout, session checks
 * and email verification, and keeps the user's tokens in the operating system's credential store.
 * Each call maps the current UI language to a culture code and passes a retry count to
 * IAuthService. After a successful login or registration, a User is built from the response and
 * passed to UpdateUser. UpdateUser sets it on the shared user state, then writes or deletes stored
 * credentials depending on whether that state reports the user as authenticated. GetUser reads
 * those credentials back so InitUser can restore a session at startup. Only Windows and macOS are
 * handled there; other platforms keep the user only in memory.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Enums;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;
using IxmeZa.Core.Models.Data;
using IxmeZa.Core.Models.Results.Base;
using IxmeZa.Core.Services;
using IxmeZa.Core.States;
using Meziantou.Framework.Win32;

namespace IxmeZa.Core.Managers
{
    public sealed class AuthManager : IAuthManager
    {
        private readonly IStateManager _stateManager;
        private readonly IAuthService _authService;
        private readonly IServerManager _serverManager;

        private readonly IUserManager _userManager;

        public AuthManager(IStateManager stateManager, IAuthService authService, IServerManager serverManager, IUserManager userManager)
        {
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
            _authService = authService ?? throw new ArgumentNullException(nameof(authService));
            _serverManager = serverManager ?? throw new ArgumentNullException(nameof(serverManager));
            _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
        }

        public async Task<BaseResult<bool>> LoginAsync(string email, string password, string appId, int sourceId)
        {
            // Languages other than the two listed fall back to zh-CN. The same mapping is repeated
            // in every server call below.
            var culture = _stateManager.SettingState.Language switch
            {
                LanguageEnum.zh_Hans => "zh-CN",
                LanguageEnum.en_US => "en-US",
                _ => "zh-CN"
            };
            const int maxTryCount = 10;
            // Asks the service for up to 10 tries. The device id and app version come from the
            // shared app state.
            var result = await _authService.LoginAsync(email, password, _stateManager.AppState.Version, appId, _stateManager.AppState.DeviceId, sourceId, culture, maxTryCount);
            if (!result.Success || result.Data is null)
            {
                return BaseResult<bool>.CreateFailureResult(result.Message);
            }
            // A response the service reports as successful still fails here unless all three token
            // fields are non-empty. These are the values UpdateUser persists.
            if (string.IsNullOrEmpty(result.Data.AuthData) || string.IsNullOrEmpty(result.Data.ExternalId) || string.IsNullOrEmpty(result.Data.ExternalToken))
            {
                return BaseResult<bool>.CreateFailureResult(MessageConstants.General.GenericErrorMessage);
            }
            var user = new User
            {
                Email = result.Data.Email,
                AccessToken = result.Data.AuthData,
                ExternalId = result.Data.ExternalId,
                ExternalToken = result.Data.ExternalToken
            };
            // Sets the user in state and persists its tokens. This happens whether or not the
            // optional updates below have anything to apply.
            UpdateUser(user, appId);
            // A missing or zero timestamp leaves the previous ActualSystemTime unchanged.
            if (result.Timestamp.HasValue && result.Timestamp.Value != 0)
            {
                _stateManager.ServerState.ActualSystemTime = result.Timestamp;
            }

            if (result.Data.Profile is not null)
            {
                // The remaining VIP duration is recalculated only when the response carries a
                // profile; otherwise the earlier value stays.
                _stateManager.UserState.RemainingVipDuration = _userManager.ProcessSubscriptionData(result.Data.Profile);
            }

            if (result.Data.Subscribe is not null)
            {
                var nodes = _serverManager.MapToNodes(result.Data.Subscribe);
                // An empty mapping leaves the existing node list in place. A non-empty one
                // replaces it with a new collection, and on the first load the selection moves to
                // SmartConnectNode.
                if (nodes.Count > 0)
                {
                    _stateManager.ServerState.Nodes = new ObservableCollection<Node>(nodes);
                    if (_stateManager.ServerState.IsFirstLoad)
                    {
                        _stateManager.ServerState.CurrentSelectedNode = _stateManager.ServerState.SmartConnectNode;
                    }
                }
            }

            return BaseResult<bool>.CreateSuccessResult(true, result.Message);
        }

        public async Task<BaseResult<bool>> LogoutAsync(string appId, bool forceLogout = false)
        {
            // Returns a failure before any server call or local cleanup when no user is
            // authenticated.
            if (!_stateManager.UserState.IsAuthenticated)
            {
                return BaseResult<bool>.CreateFailureResult(MessageConstants.Auth.UserIsNotAuthenticated);
            }
            BaseResult<bool> result = null;

            // forceLogout skips the server call, so local state is cleared even when the server
            // cannot be reached.
            if (!forceLogout)
            {
                var culture = _stateManager.SettingState.Language switch
                {
                    LanguageEnum.zh_Hans => "zh-CN",
                    LanguageEnum.en_US => "en-US",
                    _ => "zh-CN"
                };
                const int maxTryCount = 10;
                result = await _authService.LogoutAsync(_stateManager.UserState.User?.ExternalToken, appId, culture, maxTryCount);
                // If the server does not confirm the logout, its result is returned, and the local
                // user, credentials and state are kept.
                if (!result.Data)
                {
                    return result;
                }
            }

            $"LogOut Successful for user {_stateManager.UserState?.User?.ExternalId}.".Information("LogoutAsync");
            // Passes null to SetUser. When the state then reports not authenticated, UpdateUser
            // deletes the stored credentials before Reset clears the rest of the shared state.
            UpdateUser(null, appId);
            _stateManager.Reset();

            // result is null only on the forced path, which reports a logged-out success;
            // otherwise the server's own result is returned.
            return result ?? BaseResult<bool>.CreateSuccessResult(true, MessageConstants.Auth.UserIsLoggedOutSuccess);
        }

        public async Task<BaseResult<bool>> CheckSessionAsync(string appId)
        {
            if (!_stateManager.UserState.IsAuthenticated)
            {
                return BaseResult<bool>.CreateFailureResult(MessageConstants.Auth.UserIsNotAuthenticated);
            }
            var culture = _stateManager.SettingState.Language switch
            {
                LanguageEnum.zh_Hans => "zh-CN",
                LanguageEnum.en_US => "en-US",
                _ => "zh-CN"
            };
            // Uses 30 tries, more than the other calls. The service result is returned unchanged,
            // and no local state is touched.
            const int maxTryCount = 30;
            var result = await _authService.CheckSessionAsync(_stateManager.UserState.User?.ExternalToken, appId, culture, maxTryCount);
            return result;
        }

        public async Task<BaseResult<bool>> RegisterAsync(string password, string refercode, string appId)
        {
            var culture = _stateManager.SettingState.Language switch
            {
                LanguageEnum.zh_Hans => "zh-CN",
                LanguageEnum.en_US => "en-US",
                _ => "zh-CN"
            };
            const int maxTryCount = 10;

            // Registration sends no email; User.Email below is taken from the response.
            var result = await _authService.RegisterAsync(password, refercode, appId, _stateManager.AppState.DeviceId, culture, maxTryCount);
            if (!result.Success || result.Data is null)
            {
                return BaseResult<bool>.CreateFailureResult(result.Message);
            }
            // From here the handling matches LoginAsync: token check, storing the user, server
            // time, VIP duration and node list.
            if (string.IsNullOrEmpty(result.Data.AuthData) || string.IsNullOrEmpty(result.Data.ExternalId) || string.IsNullOrEmpty(result.Data.ExternalToken))
            {
                return BaseResult<bool>.CreateFailureResult(MessageConstants.General.GenericErrorMessage);
            }

            var user = new User
            {
                Email = result.Data.Email,
                AccessToken = result.Data.AuthData,
                ExternalId = result.Data.ExternalId,
                ExternalToken = result.Data.ExternalToken
            };
            UpdateUser(user, appId);

            if (result.Timestamp.HasValue && result.Timestamp.Value != 0)
            {
                _stateManager.ServerState.ActualSystemTime = result.Timestamp;
            }

            if (result.Data.Profile is not null)
            {
                _stateManager.UserState.RemainingVipDuration = _userManager.ProcessSubscriptionData(result.Data.Profile);
            }

            if (result.Data.Subscribe is not null)
            {
                var nodes = _serverManager.MapToNodes(result.Data.Subscribe);
                if (nodes.Count > 0)
                {
                    _stateManager.ServerState.Nodes = new ObservableCollection<Node>(nodes);
                    if (_stateManager.ServerState.IsFirstLoad)
                    {
                        _stateManager.ServerState.CurrentSelectedNode = _stateManager.ServerState.SmartConnectNode;
                    }
                }
            }

            return BaseResult<bool>.CreateSuccessResult(true, result.Message);
        }

        public async Task<BaseResult<bool>> VerifyEmailAsync(string email, string appId)
        {
            var culture = _stateManager.SettingState.Language switch
            {
                LanguageEnum.zh_Hans => "zh-CN",
                LanguageEnum.en_US => "en-US",
                _ => "zh-CN"
            };
            const int maxTryCount = 10;
            var result = await _authService.VerifyEmailAsync(_stateManager.UserState.User?.ExternalToken, email, appId, culture, maxTryCount);
            // Only whether Data has a value is checked, so a response carrying false still yields
            // success with the server's message. ExternalToken is passed as null when no user is
            // set.
            if (!result.Success || !result.Data.HasValue)
            {
                return BaseResult<bool>.CreateFailureResult(result.Message);
            }
            return BaseResult<bool>.CreateSuccessResult(true, result.Message);
        }

        public void InitUser(string appId)
        {
            // A null result, meaning no complete set of stored credentials was found, leaves the
            // user state as it is.
            var userResult = GetUser(appId);
            if (userResult is null)
            {
                return;
            }
            _stateManager.UserState.SetUser(userResult);
        }

        public User GetUser(string appId)
        {
            // Windows below version 5.1 build 2600 skips this branch and, not being macOS, ends up
            // returning null.
            if (OperatingSystem.IsWindows() && OperatingSystem.IsWindowsVersionAtLeast(5, 1, 2600, 0))
            {
                // Credential names come from the brand that BrandMap gives for appId, and both
                // credentials must exist. The external id is read from the access-token
                // credential's user name, which is where UpdateUser writes it.
                var accessTokenCredential = CredentialManager.ReadCredential(CoreConstants.Credentials.Windows.AccessToken(CoreConstants.Brand.BrandMap[appId]));
                if (accessTokenCredential is null)
                {
                    return null;
                }
                var externalTokenCredential = CredentialManager.ReadCredential(CoreConstants.Credentials.Windows.ExternalToken(CoreConstants.Brand.BrandMap[appId]));
                if (externalTokenCredential is null)
                {
                    return null;
                }
                // Email is not stored, so a restored user has no email.
                return new User
                {
                    ExternalId = accessTokenCredential.UserName,
                    AccessToken = accessTokenCredential.Password,
                    ExternalToken = externalTokenCredential.Password
                };
            }
            else if (OperatingSystem.IsMacOS())
            {
                // The keychain holds three separate entries under one service name. Any missing or
                // empty entry makes the whole lookup return null.
                var keychainAccess = new KeychainAccess();
                var accessToken = keychainAccess.FindGenericPassword(CoreConstants.Credentials.MacOS.AccessToken(CoreConstants.Brand.BrandMap[appId]), "ZalvaviaLite");
                if (string.IsNullOrEmpty(accessToken))
                {
                    return null;
                }
                var externalToken = keychainAccess.FindGenericPassword(CoreConstants.Credentials.MacOS.ExternalToken(CoreConstants.Brand.BrandMap[appId]), "ZalvaviaLite");
                if (string.IsNullOrEmpty(externalToken))
                {
                    return null;
                }
                var externalId = keychainAccess.FindGenericPassword(CoreConstants.Credentials.MacOS.ExternalId(CoreConstants.Brand.BrandMap[appId]), "ZalvaviaLite");
                if (string.IsNullOrEmpty(externalId))
                {
                    return null;
                }
                return new User
                {
                    ExternalId = externalId,
                    AccessToken = accessToken,
                    ExternalToken = externalToken
                };
            }
            // Other platforms have no persisted session.
            return null;
        }

        public void UpdateUser(User user, string appId)
        {
            // The state is updated first. The branch below is chosen by the state's
            // IsAuthenticated, not by whether user is null.
            _stateManager.UserState.SetUser(user);
            if (OperatingSystem.IsWindows() && OperatingSystem.IsWindowsVersionAtLeast(5, 1, 2600, 0))
            {
                if (_stateManager.UserState.IsAuthenticated)
                {
                    // Both tokens are saved with local-machine persistence and the external id as
                    // user name, which GetUser reads back as ExternalId.
                    CredentialManager.WriteCredential(
                        CoreConstants.Credentials.Windows.AccessToken(CoreConstants.Brand.BrandMap[appId]),
                        user.ExternalId,
                        user.AccessToken,
                        "Access Token",
                        CredentialPersistence.LocalMachine
                    );
                    CredentialManager.WriteCredential(
                        CoreConstants.Credentials.Windows.ExternalToken(CoreConstants.Brand.BrandMap[appId]),
                        user.ExternalId,
                        user.ExternalToken,
                        "External Token",
                        CredentialPersistence.LocalMachine
                    );
                }
                else
                {
                    // Both credentials are deleted when the state is not authenticated; these are
                    // the two that GetUser requires.
                    CredentialManager.DeleteCredential(CoreConstants.Credentials.Windows.AccessToken(CoreConstants.Brand.BrandMap[appId]));
                    CredentialManager.DeleteCredential(CoreConstants.Credentials.Windows.ExternalToken(CoreConstants.Brand.BrandMap[appId]));
                }
            }
            else if (OperatingSystem.IsMacOS())
            {
                // macOS stores the external id as its own entry, which GetUser reads back as a
                // third lookup.
                var keychainAccess = new KeychainAccess();
                if (_stateManager.UserState.IsAuthenticated)
                {
                    keychainAccess.AddOrUpdateGenericPassword(CoreConstants.Credentials.MacOS.AccessToken(CoreConstants.Brand.BrandMap[appId]), "ZalvaviaLite", user.AccessToken);
                    keychainAccess.AddOrUpdateGenericPassword(CoreConstants.Credentials.MacOS.ExternalToken(CoreConstants.Brand.BrandMap[appId]), "ZalvaviaLite", user.ExternalToken);
                    keychainAccess.AddOrUpdateGenericPassword(CoreConstants.Credentials.MacOS.ExternalId(CoreConstants.Brand.BrandMap[appId]), "ZalvaviaLite", user.ExternalId);
                }
                else
                {
                    // All three entries are deleted, mirroring the three that GetUser reads.
                    keychainAccess.DeleteGenericPassword(CoreConstants.Credentials.MacOS.AccessToken(CoreConstants.Brand.BrandMap[appId]), "ZalvaviaLite");
                    keychainAccess.DeleteGenericPassword(CoreConstants.Credentials.MacOS.ExternalToken(CoreConstants.Brand.BrandMap[appId]), "ZalvaviaLite");
                    keychainAccess.DeleteGenericPassword(CoreConstants.Credentials.MacOS.ExternalId(CoreConstants.Brand.BrandMap[appId]), "ZalvaviaLite");
                }
            }
        }
    }
}
