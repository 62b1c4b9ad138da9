#!/usr/bin/env bash
# Starts the program signed in as the user that src/App.config names. MariaDB and the API
# stand-in are set up first (fresh seed data) unless the stand-in is already running.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! { [ -f .api-server.pid ] && kill -0 "$(cat .api-server.pid)" 2>/dev/null; }; then bash scripts/setup.sh; fi
dotnet build src/Khebat.csproj -nologo -v q
export MONO_IOMAP=all
if [ -n "${DISPLAY:-}" ]; then exec mono src/bin/Debug/net48/Khebat.exe; fi
exec xvfb-run -a -s "-screen 0 1280x800x24" mono src/bin/Debug/net48/Khebat.exe
