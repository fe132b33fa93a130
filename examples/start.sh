#!/usr/bin/env bash
# Starts AldaLin on the phone stand-in: builds, starts the stand-in backend (stubs/server) on this machine,
# points the app at it with ALDALIN_API_URL and hands standard input to the phone (one device command a line).
set -euo pipefail
cd "$(dirname "$0")/.."
port="${ALDALIN_SERVER_PORT:-5080}"
dotnet build AldaLin.slnx -nologo -v q >&2
dotnet run --no-build --project stubs/server -- --urls "http://127.0.0.1:$port" >&2 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
ALDALIN_API_URL="http://127.0.0.1:$port/api/" dotnet run --no-build --project examples/AldaLin.Phone
