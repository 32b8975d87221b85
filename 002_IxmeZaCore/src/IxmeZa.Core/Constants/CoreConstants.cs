/*
 * Holds the app's fixed values in nested static classes: local inbound ports, network endpoints,
 * downloadable rule files, executable names for each platform, folder rules, URI scheme and brand
 * lookups, credential key names and outbound tags. ConfigFile builds its paths through Folder.
 * Every Folder method creates the directory it returns, so just asking for a path can touch the
 * disk.
 */
using IxmeZa.Core.Enums;
using System.Reflection;
using System.Runtime.InteropServices;

namespace IxmeZa.Core.Constants
{
    public static class CoreConstants
    {
        public static class Ports
        {
            /// <summary>
            /// Ports run in sequence from 11800, one for each of the eight InboundProtocolEnum
            /// members, so InboundPorts[InboundProtocolEnum.Socks] gives 11803. A new enum member
            /// with no entry here would make that indexer throw KeyNotFoundException.
            /// </summary>
            public static Dictionary<InboundProtocolEnum, int> InboundPorts = new()
            {
                { InboundProtocolEnum.DokodemoDoor, 11800 },
                { InboundProtocolEnum.Http, 11801 },
                { InboundProtocolEnum.Shadowsocks, 11802 },
                { InboundProtocolEnum.Socks, 11803 },
                { InboundProtocolEnum.Trojan, 11804 },
                { InboundProtocolEnum.Vless, 11805 },
                { InboundProtocolEnum.Vmess, 11806 },
                { InboundProtocolEnum.Wireguard, 11807 }
            };

            public const int SpeedTestStartingPort = 11830;
        }

        public static class Urls
        {
            /// <summary>
            /// The bytes query parameter asks for 102,400,000 bytes, about 97.7 MiB of download.
            /// </summary>
            public const string CloudflareSpeedTest = "https://speed.cloudflare.com/__down?bytes=102400000";
            /// <summary>
            /// A generate_204 endpoint replies with an empty 204 response, so the round trip
            /// measures delay without a body.
            /// </summary>
            public const string DelayTest = "https://www.google.com/generate_204";
            public const string Loopback = "127.0.0.1";
            public const string Host = "api-v2.service.example";
            public const string UserAgent = "ZALVAVIALite";

            /// <summary>
            /// The production base addresses are literal IPs that share one port. The staging set
            /// below keeps the same List shape, so either set fits the same code.
            /// </summary>
            public static readonly List<string> ProductionUrls = new()
            {
                "https://203.0.113.10:60442",
                "https://203.0.113.11:60442",
                "https://203.0.113.12:60442",
            };

            public static readonly List<string> StagingUrl = new()
            {
                "https://lite-api-v2.stg.service.example"
            };
        }

        public static class FileData
        {
            public static ConfigFile GeoIp { get; set; } = new ConfigFile("geoip.dat", "https://download.service.example/ixmeza/geosite/geoip.dat");
            public static ConfigFile GeoSite { get; set; } = new ConfigFile("geosite.dat", "https://download.service.example/ixmeza/geosite/geosite.dat");
            public static ConfigFile GeoSiteCN { get; set; } = new ConfigFile("geosite-cn.srs", "https://download.service.example/ixmeza/geosite/geosite-cn.srs");
            public static ConfigFile GeoSitePrivate { get; set; } = new ConfigFile("geosite-private.srs", "https://download.service.example/ixmeza/geosite/geosite-private.srs");
            public static ConfigFile GeoIpCN { get; set; } = new ConfigFile("geoip-cn.srs", "https://download.service.example/ixmeza/geosite/geoip-cn.srs");
            public static ConfigFile GeoIpPrivate { get; set; } = new ConfigFile("geoip-private.srs", "https://download.service.example/ixmeza/geosite/geoip-private.srs");
            public static ConfigFile GeoSiteAds { get; set; } = new ConfigFile("geosite-category-ads-all.srs", "https://download.service.example/ixmeza/geosite/geosite-category-ads-all.srs");
            public static ConfigFile GeoSiteGoogle { get; set; } = new ConfigFile("geosite-google.srs", "https://download.service.example/ixmeza/geosite/geosite-google.srs");
        };

        public class ConfigFile
        {
            public ConfigFile(string name, string url)
            {
                Name = name;
                Url = url;
            }

            public string Name { get; set; }
            public string Url { get; set; }

            /// <summary>
            /// Joins the binary folder with Name and creates that folder first if it is missing.
            /// For example, geoip.dat resolves to &lt;base&gt;/bin/&lt;folder from
            /// GetZalvaviaBinaryPath&gt;/geoip.dat.
            /// </summary>
            public string GetFilePath() => Path.Combine(Folder.GetZalvaviaBinaryPath(), Name);
        }

        public static class ExternalApp
        {
            public const string TunIpAddress = "172.18.0.1/30";

            /// <summary>
            /// The name is worked out on every read. Windows gets the .exe name whatever the CPU.
            /// Any other OS gets the plain name only on Arm64, and the -x64 name on every other
            /// architecture, including x86 and 32-bit Arm.
            /// </summary>
            public static string ProxyConnectorExe
            {
                get
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        return "vpn-service.exe";
                    }
                    return RuntimeInformation.OSArchitecture switch
                    {
                        Architecture.Arm64 => "vpn-service",
                        _ => "vpn-service-x64"
                    };
                }
            }

            public static string ProxyConnectorTunExe
            {
                get
                {
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        return "tun-service.exe";
                    }
                    return RuntimeInformation.OSArchitecture switch
                    {
                        Architecture.Arm64 => "tun-service",
                        _ => "tun-service-x64"
                    };
                }
            }

            /// <summary>
            /// Only Windows gets a fixed interface name; elsewhere the value is null, so callers
            /// must handle null.
            /// </summary>
            public static string? TunInterFaceName => OperatingSystem.IsWindows() ? "utun99" : null;
        }

        public static class Folder
        {
            /// <summary>
            /// On macOS the base is AppContext.BaseDirectory; elsewhere it is the current working
            /// directory, so on other systems the result follows wherever the process was started.
            /// CreateDirectory does nothing if the folder exists, and FullName is absolute.
            /// </summary>
            public static string GetWatcherPath() => Directory.CreateDirectory(Path.Combine(RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? AppContext.BaseDirectory : Directory.GetCurrentDirectory(), "watcher")).FullName;

            public static string GetZalvaviaBinaryPath() => GetBinaryPath("Zalvavia");

            public static string GetBinaryPath(string folderName) => Directory.CreateDirectory(Path.Combine(RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? AppContext.BaseDirectory : Directory.GetCurrentDirectory(), "bin", folderName)).FullName;

            public static string GetConfigPath() => GetFolderPath("configs");
            public static string GetLogPath() => GetFolderPath("logs");

            public static string GetFolderPath(string folder)
            {
                // Takes the entry assembly name up to the first dot, removes every "Lite", then
                // appends " Lite". "AppLite.Desktop" becomes "AppLite", then "App", then "App
                // Lite". "App.Desktop" also ends as "App Lite", so both name forms share one
                // folder under the per-user application data folder.
                var appFolder = (Assembly.GetEntryAssembly()?.GetName().Name ?? string.Empty).Split(".")[0].Replace("Lite", "") + " Lite";
                var roamingPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                return Directory.CreateDirectory(Path.Combine(roamingPath, appFolder, folder)).FullName;
            }
        }

        public static class Protocols
        {
            /// <summary>
            /// Keys are lowercase and compared case-sensitively. System.Uri lowercases Scheme, so
            /// uri.Scheme matches. Any scheme not listed here, such as vmess, makes TryGetValue
            /// return false and the indexer throw.
            /// </summary>
            public static Dictionary<string, SchemeTypeEnum> SchemeDictionary = new()
            {
                { "ss", SchemeTypeEnum.Shadowsocks },
                { "trojan", SchemeTypeEnum.Trojan },
                { "vless", SchemeTypeEnum.Vless },
                { "https", SchemeTypeEnum.Https },
                { "http", SchemeTypeEnum.Http },
            };
        }

        public static class Brand
        {
            /// <summary>
            /// Numeric brand codes are kept as strings. Only "0" and "3" exist, so any other code
            /// misses.
            /// </summary>
            public static Dictionary<string, string> BrandMap = new()
            {
                { "0", "Zalvavia" },
                { "3", "Pure" },
            };
        }

        /// <summary>
        /// For brand "B", Windows yields "B/Access-Token" while macOS yields "B.AccessToken". The
        /// key sets also differ: Email exists only on Windows and ExternalId only on macOS.
        /// </summary>
        public static class Credentials
        {
            public static class Windows
            {
                public static string AccessToken(string brand) => $"{brand}/Access-Token";
                public static string ExternalToken(string brand) => $"{brand}/External-Token";
                public static string Email(string brand) => $"{brand}/Email";
            }

            public static class MacOS
            {
                public static string AccessToken(string brand) => $"{brand}.AccessToken";
                public static string ExternalToken(string brand) => $"{brand}.ExternalToken";
                public static string ExternalId(string brand) => $"{brand}.ExternalId";
            }
        }

        public enum EnvironmentTypeEnum
        {
            Development,
            Staging,
            Production
        }

        public static class Tags
        {
            public static class Outbound
            {
                /// <summary>
                /// These match the Description text of OutboundProtocolEnum.Direct and Block.
                /// </summary>
                public const string Proxy = "proxy";
                public const string Direct = "direct";
                public const string Block = "block";
            }
        }
    }
}
