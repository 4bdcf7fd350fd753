#!/usr/bin/env bash
# The start: builds, starts the game server stand-in (unless one already listens on the port), and
# runs the game against it. Each line on standard input is a tap, a text or a key (see README).
set -e
cd "$(dirname "$0")"
port="${GAME_SERVER_PORT:-8642}"
dotnet build WordGame.slnx -nologo -v q > /dev/null
if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
	dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" > "${GAME_SERVER_LOG:-/dev/null}" &
	server=$!
	trap 'kill $server' EXIT
	until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
fi
http_proxy="http://127.0.0.1:$port" dotnet host/bin/Debug/net10.0/Host.dll
