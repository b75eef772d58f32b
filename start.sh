#!/usr/bin/env bash
# Starts the Trading Economics API stand-in on 127.0.0.1 and the Excel stand-in with the add-in
# loaded, pointed at it. Needs a display: where there is none, run it as `xvfb-run -a bash start.sh`.
set -e
cd "$(dirname "$0")"
dotnet build src -c Release
dotnet build stubs/TEApi -c Release
port=${TE_API_PORT:-8719}
mono stubs/TEApi/bin/Release/net48/TEApi.exe "$port" &
api=$!
trap 'kill $api' EXIT
TE_API_HOST="http://127.0.0.1:$port/" mono src/bin/Release/net48/Excel.exe src/bin/Release/net48/CYBERO.dll
