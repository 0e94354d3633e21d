#!/bin/bash
# Builds the program, its stand-ins and its tests, then runs the tests under Mono in a virtual display.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build tests/Tests.csproj -c Release -nologo -v q
xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Release/net48/Tests.dll -parallel none
