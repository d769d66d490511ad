#!/usr/bin/env bash
# Builds, then runs the tests inside the network namespace "tr" (see stubs/netns.sh).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests
stubs/netns.sh
XDG_DATA_HOME=$(mktemp -d) ip netns exec tr xvfb-run -a dotnet test tests --no-build
