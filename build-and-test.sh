#!/bin/bash
# Builds the program, its stand-ins and its tests, then runs the tests under Mono in a virtual display.
set -e -o pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
OUT=$(mktemp)
dotnet build tests/Tests.csproj -c Release -nologo -v q
xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Release/net48/Tests.dll -parallel none -noshadow | tee "$OUT"
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$OUT" | tail -1 | { read t e f s; echo "$((t-e-f-s)) passed, $((e+f)) failed, $s skipped"; }
