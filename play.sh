#!/usr/bin/env bash
# Starts the web-service stand-ins on loopback, runs Play against them with the given steps, then stops them.
set -e
cd "$(dirname "$0")"
PORT=5180
LOG=$(mktemp)
if ! { dotnet build -v q -nologo stubs/Services/Services.csproj && dotnet build -v q -nologo Play/Play.csproj; } >"$LOG" 2>&1
then
    cat "$LOG"; rm -f "$LOG"; exit 1
fi
rm -f "$LOG"
dotnet stubs/Services/bin/Debug/net10.0/Services.dll "$PORT" &
SERVICES=$!
trap 'kill $SERVICES 2>/dev/null; wait $SERVICES 2>/dev/null || true' EXIT
for i in $(seq 1 100)
do
    (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break
    sleep 0.1
done
STUBS_WEB_BASE="http://127.0.0.1:$PORT" dotnet Play/bin/Debug/net10.0/Play.dll "$@"
