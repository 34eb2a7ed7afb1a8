#!/usr/bin/env bash
# Starts the site: installs what is missing, builds, starts the SQL Server stand-in (stubs/SqlServer),
# fastcgi-mono-server4 and nginx, prints the address and runs until stopped (Ctrl-C).
# Settings: PORT web port (8080), RUN folder for the database, logs and temp files (run/),
# DB database file (RUN/dangan.db; made from db/dangan.sql when it does not exist).
# The SQL Server stand-in listens on the port that web/Web.config's connection string names.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
RUN=$(mkdir -p "${RUN:-$root/run}" && cd "${RUN:-$root/run}" && pwd)
DB=${DB:-$RUN/dangan.db}
FCGI=$((PORT + 1))
SQLPORT=$(grep -o 'Data Source=127.0.0.1,[0-9]*' "$root/web/Web.config" | grep -o '[0-9]*$')

missing=()
command -v mcs >/dev/null || missing+=(mono-devel)
command -v fastcgi-mono-server4 >/dev/null || missing+=(mono-fastcgi-server4)
command -v nginx >/dev/null || [ -x /usr/sbin/nginx ] || missing+=(nginx)
[ -e /usr/lib/libgdiplus.so ] || [ -e /usr/lib/x86_64-linux-gnu/libgdiplus.so.0 ] || missing+=(libgdiplus)
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${missing[@]}" libsqlite3-0
fi

dotnet build "$root/dangan.csproj" -nologo -v q
dotnet build "$root/stubs/SqlServer/SqlServer.csproj" -nologo -v q

pids=()
stop() { kill "${pids[@]}" 2>/dev/null || true; wait 2>/dev/null || true; }
trap stop EXIT
trap 'exit 0' INT TERM

mono "$root/stubs/SqlServer/bin/SqlServer.exe" "$SQLPORT" "$DB" "$root/db/dangan.sql" > "$RUN/sqlserver.log" 2>&1 &
pids+=($!)
for i in $(seq 1 100); do grep -q listening "$RUN/sqlserver.log" && break; sleep 0.2; done
grep -q listening "$RUN/sqlserver.log" || { cat "$RUN/sqlserver.log"; exit 1; }

export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$root/web" /socket=tcp:127.0.0.1:$FCGI > "$RUN/fastcgi.log" 2>&1 &
pids+=($!)

mkdir -p "$RUN/tmp"
user=""; [ "$(id -u)" = 0 ] && user="user root;"
sed -e "s|__USER__|$user|" -e "s|__RUN__|$RUN|g" -e "s|__WEB__|$root/web|" -e "s|__PORT__|$PORT|" -e "s|__FCGI__|$FCGI|" \
    "$root/nginx.conf" > "$RUN/nginx.conf"
"$(command -v nginx || echo /usr/sbin/nginx)" -c "$RUN/nginx.conf" -p "$RUN" &
pids+=($!)

echo "The site is at http://127.0.0.1:$PORT/Default.aspx"
wait
