#!/usr/bin/env bash
# Builds IxmeZa and starts the desktop against the stand-ins: the account API stand-in on 127.0.0.1, the settings row
# of gui.db (with gui_check.txt) pointing the app at it, the proxy-core stand-in and the watcher where ProcessManager
# looks for them, and the desktop itself (under Xvfb where there is no display).
# Usage: ./start.sh [api port, default 5080]
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
port=${1:-5080}
api="http://127.0.0.1:$port"
run_dir="$root/003_IxmeZaDesktop/bin/Debug/net10.0"

dotnet build "$root/IxmeZa.sln" -v q -nologo
"$root/stubs/install-proxycore.sh" "$run_dir"
dotnet build "$root/001_IxmeZaWatcher/IxmeZa.Watcher.csproj" -o "$run_dir/watcher" -v q -nologo

dotnet "$root/stubs/ApiServer/bin/Debug/net10.0/ApiServer.dll" --urls "$api" &
api_pid=$!
trap 'kill $api_pid ${xvfb_pid:-} 2>/dev/null || true' EXIT
until curl -sf "$api/health" >/dev/null; do sleep 0.5; done

# the settings row that points the app at the stand-in, with gui_check.txt beside gui.db so InitApp keeps it
config_dir="${XDG_CONFIG_HOME:-$HOME/.config}/IxmeZa Lite/configs"
mkdir -p "$config_dir"
python3 - "$config_dir" "$api" <<'PY'
import datetime, json, sqlite3, sys, time
config_dir, api = sys.argv[1], sys.argv[2]
db = sqlite3.connect(f"{config_dir}/gui.db")
db.execute('create table if not exists "Settings"("Id" integer primary key autoincrement not null, "CreatedAt" datetime not null, '
           '"UpdatedAt" datetime, "Routing" integer not null, "Language" integer not null, "Region" integer not null, '
           '"primaryUrl" varchar, "productionbaseurls" varchar, "stagingbaseurls" varchar)')
if db.execute('select count(*) from "Settings"').fetchone()[0] == 0:
    db.execute('insert into "Settings"("CreatedAt", "Routing", "Language", "Region") values (?, 0, 0, 0)', (datetime.datetime.now().isoformat(timespec='milliseconds'),))
db.execute('update "Settings" set "primaryUrl" = ?, "productionbaseurls" = ?', (api, json.dumps([api])))
db.commit()
open(f"{config_dir}/gui_check.txt", "w").write(time.ctime())
PY

if [ -z "${DISPLAY:-}" ]; then
  command -v Xvfb >/dev/null || { apt-get update -qq && apt-get install -y -qq xvfb >/dev/null; }
  Xvfb :99 -screen 0 1280x900x24 &
  xvfb_pid=$!
  export DISPLAY=:99
  sleep 1
fi

cd "$run_dir"
./IxmeZa.Desktop
