#!/bin/bash
# Builds the program, its stand-ins and its tests, then runs the tests under Mono in a virtual display.
# The classes that run the main window each get a process of their own: Mono's WinForms sends every
# background worker's completion to the first thread of the process that made a control.
# A test marked [Trait("Run", "Alone")] (it passes alone, but not after the others of its class) runs in a process of its own.
set -e -o pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
OUT=$(mktemp)
WINDOWS="Tests.StartTests Tests.ScanScreensTests Tests.QuarantineScreenTests Tests.SettingsScreenTests Tests.ShieldScreensTests Tests.RegistrationScreensTests Tests.CleanScreensTests"
dotnet build tests/Tests.csproj -c Release -nologo -v q
# Each process starts with the signature archive beside the tests (the program deletes it once unpacked).
# A process that Mono itself ends with a native crash (seen in its X11 drawing) gives no verdict: it runs once more.
run() {
  LOG=$(mktemp)
  for TRY in 1 2; do
    cp src/Database/Database.zip tests/bin/Release/net48/Database.rar
    xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Release/net48/Tests.dll -parallel none -noshadow "$@" 2>&1 | tee "$LOG" && RC=0 || RC=1
    [ $TRY = 1 ] && grep -aq "Got a SIGSEGV while executing native code" "$LOG" || break
  done
  cat "$LOG" >> "$OUT"; rm -f "$LOG"; [ $RC = 0 ] || FAILED=1
}
ALONE=$(awk '/Trait\("Run", "Alone"\)/{a=1} a && /public void /{match($0,/void [A-Za-z0-9_]+/); print substr($0,RSTART+5,RLENGTH-5); a=0}' tests/*.cs)
run -notrait Run=Alone $(for c in $WINDOWS; do echo -noclass $c; done)
for c in $WINDOWS; do run -notrait Run=Alone -class $c; done
for m in $ALONE; do run -method "*.$m"; done
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$OUT" | awk '{t+=$1; f+=$2+$3; s+=$4} END {print t-f-s " passed, " f " failed, " s " skipped"}'
grep -a '\[FAIL\]' "$OUT" || true
[ -z "$FAILED" ]
