#!/usr/bin/env bash
# The start: builds the game, starts the game server stand-in on this machine and runs the Player
# with the game's hosts pointed at it. Extra arguments go to the server (e.g. --mode test).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build stubs/Player -v q -nologo >&2
dotnet build stubs/GameServer -v q -nologo >&2
port=${GAME_SERVER_PORT:-7003}
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port "$port" "$@" >"${TMPDIR:-/tmp}/gameserver.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do grep -q listening "${TMPDIR:-/tmp}/gameserver.log" 2>/dev/null && break; sleep 0.1; done
export PLAYER_HOSTS="${PLAYER_HOSTS:-game-server.example=127.0.0.1:$port,raw.githubusercontent.com=127.0.0.1:$port}"
dotnet stubs/Player/bin/Debug/net10.0/Player.dll
