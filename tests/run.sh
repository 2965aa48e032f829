#!/usr/bin/env bash
# Builds the DTM, its stand-ins and its tests, then runs the tests with xunit's console runner under Mono,
# in a virtual X display because some tests open windows. Extra arguments go to the runner.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/Tests.csproj -c Release -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a mono "$runner" tests/bin/Release/net48/RenvaTia.Tests.dll -noshadow "$@"
