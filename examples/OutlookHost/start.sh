#!/usr/bin/env bash
# Starts the example host, which plays Outlook's part for the add-in, with the rooms file given
# (default: stubs/Outlook/rooms.txt), on the current display or under xvfb-run when there is none.
set -e
rooms="$(realpath "${1:-$(dirname "$0")/../../stubs/Outlook/rooms.txt}")"
cd "$(dirname "$0")/../.."
built="$(dotnet build examples/OutlookHost/OutlookHost.csproj -nologo -v q 2>&1)" || { echo "$built"; exit 1; }
host=examples/OutlookHost/bin/Debug/net48/OutlookHost.exe
display=()
[ -n "$DISPLAY" ] || display=(xvfb-run -a)
# The browser and activation server stand-ins are in place while the host runs.
stubs/with-stand-ins "${display[@]}" mono "$host" "$rooms"
