/*
 * Contract for application-wide state that AppState implements, exposing version, environment, OS,
 * device identifier and reset.
 */
using System;
using Serilog;
using System.Security.Cryptography;
using System.Text.Json;
using IxmeZa.Core.Constants;
using IxmeZa.Core.Models.Entities;
using IxmeZa.Core.Helpers;
using IxmeZa.Core.Managers;

namespace IxmeZa.Core.States;

public interface IAppState
{
    bool IsAdministrator { get; set; }
    string Version { get; set; }
    CoreConstants.EnvironmentTypeEnum Environment { get; set; }
    bool IsLatestVersion { get; set; }
    OperatingSystem OperatingSystem { get; }
    string DeviceId { get; }
    /// <summary>
    /// A static interface property has its own storage, separate from AppState.IsTunEnabled.
    /// </summary>
    static bool IsTunEnabled { get; set; }
    string GetVersionString(string appName);
    void Reset();
}
