#!/usr/bin/env bash
# Builds and starts the frame stand-in; it reads the frame's commands from standard input (type "help").
# Without a display it runs in a virtual X display, as the DTM's dialogs and screens are windows.
set -e
cd "$(dirname "$0")/.."
dotnet build example/Frame.csproj -nologo -v q >&2
if [ -n "${DISPLAY:-}" ]; then
	exec mono example/bin/Debug/net48/FrameStandIn.exe "$@"
fi
exec xvfb-run -a mono example/bin/Debug/net48/FrameStandIn.exe "$@"
