#!/usr/bin/env bash
# Builds the program and runs its tests under Mono in a virtual display.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build src/LanviTec/LanviTec.csproj -c Release
export MONO_IOMAP=all MONO_BROWSER_ENGINE=webkit
xvfb-run -a dotnet test tests/LanviTec.Tests/LanviTec.Tests.csproj -c Release "$@"
