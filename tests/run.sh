#!/usr/bin/env bash
# Builds the add-in, the stand-ins and the tests, then runs the tests with xunit's console runner
# under mono, inside a virtual display.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/CYBERO.Tests -c Release
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
xvfb-run -a mono "${packages%/}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/CYBERO.Tests/bin/Release/net48/CYBERO.Tests.dll -noshadow
