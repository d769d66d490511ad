#!/usr/bin/env bash
# Starts the stand-ins and then the program under Xvfb with Mono, all inside the network namespace
# "tr" (as root; see stubs/netns.sh), with the program's settings pointing at the stand-ins on
# 127.0.0.1. The program's data and the stand-ins' output go to run/. Closing the program stops
# the stand-ins. Extra arguments are chips the Emit unit stand-in sends.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build src
dotnet build stubs/Servers
stubs/netns.sh
exe="$PWD/src/bin/Debug/net48/TimeRecorder.exe"
settings="${XDG_DATA_HOME:-$HOME/.local/share}/TimeRecorder/TimeRecorder.exe_Url_$(printf 'file://%s' "$exe" | sha1sum | cut -c1-40)"
[ -f "$settings/user.config" ] || { mkdir -p "$settings"; cp stubs/user.config "$settings/"; }
mkdir -p run
[ -f run/eventapi.json ] || cp stubs/Library/eventapi.json run/
servers="ip netns exec tr dotnet stubs/Servers/bin/Debug/net10.0/StubServers.dll"
$servers streammanager 4000 '<stream-manager-id>' '<stream-manager-password>' > run/streammanager.log 2>&1 &
$servers registry 5050 stubs/Servers/controllers.json > run/registry.log 2>&1 &
$servers emit 7000 "$@" > run/emit.log 2>&1 &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
export XENVIRONMENT="$PWD/stubs/Xresources"
cd run
ip netns exec tr xvfb-run -a mono "$exe"
