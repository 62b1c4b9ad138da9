#!/usr/bin/env bash
# Sets up what the program needs on this machine: MariaDB with a fresh database (src/db/schema.sql)
# and the API server stand-in (stubs/ApiServer) on the port of ApiAppBaseUrl in src/App.config,
# with a fresh copy of its seed files in .api-storage. Run from anywhere; re-running starts afresh.
set -euo pipefail
cd "$(dirname "$0")/.."

service mariadb start >/dev/null
for i in $(seq 1 30); do mysqladmin -uroot ping >/dev/null 2>&1 && break; sleep 1; done
mysql -uroot < src/db/schema.sql

if [ -f .api-server.pid ]; then
  pid=$(cat .api-server.pid)
  kill "$pid" 2>/dev/null || true
  while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
  rm -f .api-server.pid
fi
dotnet build stubs/ApiServer/ApiServer.csproj -c Release -nologo -v q
rm -rf .api-storage && cp -r stubs/ApiServer/seed .api-storage
nohup dotnet stubs/ApiServer/bin/Release/net10.0/ApiServer.dll src/App.config .api-storage > .api-server.log 2>&1 &
echo $! > .api-server.pid
url=$(sed -n 's/.*key="ApiAppBaseUrl" value="\([^"]*\)".*/\1/p' src/App.config)
for i in $(seq 1 100); do curl -s -o /dev/null "${url}foto/4" && break; sleep 0.2; done
echo "setup: MariaDB database khebat loaded, API stand-in running (pid $(cat .api-server.pid))"
