#!/usr/bin/env bash
# Builds both programs, the tests and the Updater stand-in, then runs the tests with a display, the
# stub server on 127.0.0.1 and HOME pointed at a fresh folder (Storm.UI's and the tray's settings).
set -euo pipefail
cd "$(dirname "$0")"
source stubs/common.sh
dotnet build Storm.sln -nologo -v q
start_display
start_stub
home=$(mktemp -d)
HOME="$home" DOTNET_CLI_HOME="$HOME" MONO_IOMAP=all dotnet test tests/Storm.UI.Tests --no-build -nologo
