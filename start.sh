#!/usr/bin/env bash
# Starts the game server stand-in on 127.0.0.1 (port GAME_SERVER_PORT, 5080 by default), runs an
# example against it (Loader by default, or Battle), then stops the server.
set -euo pipefail
cd "$(dirname "$0")"
export GAME_SERVER_PORT="${GAME_SERVER_PORT:-5080}"
export GAME_SERVER_URL="http://127.0.0.1:${GAME_SERVER_PORT}"
dotnet build -v q -nologo stubs/GameServer/GameServer.csproj >/dev/null
example="${1:-Loader}"
dotnet build -v q -nologo "examples/${example}/${example}.csproj" >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do
  (exec 3<>"/dev/tcp/127.0.0.1/${GAME_SERVER_PORT}") 2>/dev/null && break
  sleep 0.1
done
dotnet "examples/${example}/bin/Debug/net10.0/${example}.dll"
