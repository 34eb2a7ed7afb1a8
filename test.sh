#!/usr/bin/env bash
# Installs what the site and its tests need, builds everything and runs the tests (tests/ start the site through start.sh).
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
missing=()
for tool in mcs:mono-devel fastcgi-mono-server4:mono-fastcgi-server4 tesseract:tesseract-ocr giftopnm:netpbm; do
    command -v "${tool%%:*}" >/dev/null || missing+=("${tool#*:}")
done
command -v nginx >/dev/null || [ -x /usr/sbin/nginx ] || missing+=(nginx)
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${missing[@]}" libgdiplus libsqlite3-0
fi
dotnet build "$root/dangan.csproj" -nologo -v q
dotnet build "$root/stubs/SqlServer/SqlServer.csproj" -nologo -v q
dotnet test "$root/tests/Dangan.Tests.csproj" -nologo --logger "console;verbosity=normal"
