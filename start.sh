#!/usr/bin/env bash
# Builds and starts Storm.UI under Mono with the stub server (stubs/server) on 127.0.0.1.
set -euo pipefail
cd "$(dirname "$0")"
source stubs/common.sh
dotnet build 001_StormUI/src/Storm.UI.csproj -v q -nologo
start_display
start_stub
MONO_IOMAP=all mono 001_StormUI/src/bin/Debug/net48/Storm.UI.exe || true
# Storm.UI starts itself again when another server link is chosen: keep the stub while one runs.
while pgrep -f "Storm.UI.exe" >/dev/null; do sleep 1; done
