#!/usr/bin/env bash
# Builds the whole solution and runs every test under Mono; ends with "N passed, N failed".
set -eo pipefail
cd "$(dirname "$0")"
dotnet build TView.sln -nologo -v q
export MONO_IOMAP=all
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
set +e
# the WinForms client's tests need a display: without one they run under Xvfb
xvfb=""
[ -n "$DISPLAY" ] || xvfb="xvfb-run -a"
$xvfb mono "$runner" tests/TViewService.Tests/bin/Debug/net48/TViewService.Tests.dll -parallel none | tee /tmp/tview-test-output.txt
status=${PIPESTATUS[0]}
set -e
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' /tmp/tview-test-output.txt | tail -1 | tr -dc '0-9 ' )
read -r total errors failed skipped <<< "$summary"
echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, ${skipped} skipped"
exit "$status"
