#!/usr/bin/env bash
# Starts what the app needs from stubs/: PostgreSQL (with its role and database), parse-server
# (seeded) and the booking and map services stand-in, all on 127.0.0.1; runs the given command
# with the settings pointing the app at them; stops what it started when the command ends.
#   bash stubs/run.sh dotnet test Travel.slnx
#   bash stubs/run.sh dotnet run --project TravelDroid
# TRAVEL_RUN_DIR (default /tmp/travel-run) keeps the data, the logs and the device folder.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
run=${TRAVEL_RUN_DIR:-/tmp/travel-run}
pg_port=${TRAVEL_PG_PORT:-54329}
parse_port=${TRAVEL_PARSE_PORT:-13370}
server_port=${TRAVEL_SERVER_PORT:-15080}
mkdir -p "$run" && run=$(cd "$run" && pwd)
pids=()
stop() {
  for pid in "${pids[@]}"; do kill "$pid" 2>/dev/null || true; done
  as_pg pg_ctl -D "$run/pg" -m fast stop >/dev/null 2>&1 || true
}
trap stop EXIT

# PostgreSQL refuses to run as root: there it runs as the postgres user.
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
wait_for() { for _ in $(seq 1 120); do if eval "$1" >/dev/null 2>&1; then return 0; fi; sleep 0.5; done; echo "$2 did not start" >&2; exit 1; }

if [ ! -s "$run/pg/PG_VERSION" ]; then
  mkdir -p "$run/pg"
  [ "$(id -u)" = 0 ] && chown postgres "$run" "$run/pg"
  as_pg initdb -D "$run/pg" -U postgres --auth=trust >/dev/null
fi
as_pg pg_ctl -D "$run/pg" -o "-p $pg_port -k /tmp -c listen_addresses=127.0.0.1" -l "$run/pg.log" -w start >/dev/null
psql="psql -h 127.0.0.1 -p $pg_port -U postgres -tAc"
[ "$($psql "select 1 from pg_roles where rolname='travel'")" = 1 ] || $psql "create role travel login password 'travel'" >/dev/null
[ "$($psql "select 1 from pg_database where datname='travel'")" = 1 ] || $psql "create database travel owner travel" >/dev/null

[ -d "$here/parse/node_modules/parse-server" ] || (cd "$here/parse" && npm ci --no-audit --no-fund >/dev/null)
cat > "$run/parse-config.json" <<JSON
{"appId":"YOUR_PARSE_APPLICATION_ID","masterKey":"travel-master-key","dotNetKey":"YOUR_PARSE_CLIENT_KEY",
 "allowClientClassCreation":true,"databaseURI":"postgres://travel:travel@127.0.0.1:$pg_port/travel",
 "port":$parse_port,"mountPath":"/parse","host":"127.0.0.1","logLevel":"error","logsFolder":"$run/logs"}
JSON
# Started from the run folder: parse-server writes its first log lines to ./logs before it reads logsFolder.
(cd "$run" && exec "$here/parse/node_modules/.bin/parse-server" "$run/parse-config.json") >"$run/parse.log" 2>&1 &
pids+=($!)

dotnet build "$here/Server/Travel.Stubs.Server.csproj" -v q -nologo >/dev/null
TRAVEL_UPLOADS="$run" TRAVEL_SERVER_STORE="$run/server-store.json" dotnet "$here/Server/bin/Debug/net10.0/Travel.Stubs.Server.dll" \
  --urls "http://127.0.0.1:$server_port" >"$run/server.log" 2>&1 &
pids+=($!)

wait_for "curl -sf http://127.0.0.1:$parse_port/parse/health" parse-server
wait_for "curl -sf http://127.0.0.1:$server_port/state" "the server stand-in"
PARSE_URL="http://127.0.0.1:$parse_port/parse/" PARSE_APP_ID=YOUR_PARSE_APPLICATION_ID PARSE_MASTER_KEY=travel-master-key node "$here/parse/seed.js"

export TRAVEL_BOOKING_URL="http://127.0.0.1:$server_port/"
export TRAVEL_GEOAPIFY_URL="http://127.0.0.1:$server_port/"
export TRAVEL_GOOGLE_URL="http://127.0.0.1:$server_port/"
export TRAVEL_PARSE_URL="http://127.0.0.1:$parse_port/parse/"
export TRAVEL_SERVER_LOG="$run/server.log"
export TRAVEL_DEVICE_DIR="${TRAVEL_DEVICE_DIR:-$run/device}"
"$@"
