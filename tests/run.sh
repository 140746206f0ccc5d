#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono and Xvfb with a fresh home
# folder, since the program keeps its settings, monitors and credentials there.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/WmiMonitor.Tests/WmiMonitor.Tests.csproj -nologo -v q
runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
export HOME=$(mktemp -d)
# Mono's registry lacks the Run key every Windows host has; the main window reads it at start.
mkdir -p "$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"
set +e
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1024x768x24" mono "$runner" \
    tests/WmiMonitor.Tests/bin/Debug/net48/WmiMonitor.Tests.dll -parallel none "$@" | tee "$HOME/xunit.log"
status=${PIPESTATUS[0]}
# The plain closing line: N passed, N failed.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$HOME/xunit.log" |
    { read total errors failed skipped && echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"; }
exit $status
