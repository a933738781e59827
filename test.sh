#!/usr/bin/env bash
# Builds the whole solution and runs every test under Mono; ends with "N passed, N failed".
set -eo pipefail
cd "$(dirname "$0")"
dotnet build TView.sln -nologo -v q
export MONO_IOMAP=all
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
set +e
# the WinForms client's tests need a display: without one they get an Xvfb of their own
if [ -z "$DISPLAY" ]; then
    display=99
    while :; do
        if [ ! -e /tmp/.X11-unix/X$display ] && [ ! -e /tmp/.X$display-lock ]; then
            Xvfb :$display -screen 0 1280x1024x24 -nolisten tcp >/dev/null 2>&1 &
            xvfb=$!
            for i in $(seq 50); do
                [ -e /tmp/.X11-unix/X$display ] || ! kill -0 $xvfb 2>/dev/null && break
                sleep 0.2
            done
            [ -e /tmp/.X11-unix/X$display ] && kill -0 $xvfb 2>/dev/null && break
        fi
        display=$((display + 1))
    done
    trap "kill $xvfb 2>/dev/null" EXIT
    export DISPLAY=:$display
    sleep 1
fi
mono "$runner" tests/TViewService.Tests/bin/Debug/net48/TViewService.Tests.dll -parallel none | tee /tmp/tview-test-output.txt
status=${PIPESTATUS[0]}
set -e
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' /tmp/tview-test-output.txt | tail -1 | tr -dc '0-9 ' )
read -r total errors failed skipped <<< "$summary"
echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, ${skipped} skipped"
exit "$status"
