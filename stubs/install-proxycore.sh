#!/usr/bin/env bash
# Puts the proxy-core stand-in (stubs/ProxyCore) where ProcessManager looks for the real core:
# <folder>/bin/Zalvavia, under the names the Core starts (vpn-service, tun-service, with -x64 on x64).
# Usage: stubs/install-proxycore.sh <folder the program runs in>
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
target="$1/bin/Zalvavia"
mkdir -p "$target"
dotnet build "$here/ProxyCore/ProxyCore.csproj" -c Release -o "$here/ProxyCore/bin/out" -v q -nologo >/dev/null
cp "$here"/ProxyCore/bin/out/ProxyCore.{dll,runtimeconfig.json,deps.json} "$target/"
for name in vpn-service vpn-service-x64 tun-service tun-service-x64; do
  cp "$here/ProxyCore/bin/out/ProxyCore" "$target/$name"
done
echo "proxy-core stand-in in $target"
