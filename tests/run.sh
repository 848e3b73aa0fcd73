#!/usr/bin/env bash
# Builds the program and its tests, starts the stand-ins the tests need, runs the tests under Xvfb.
set -u
cd "$(dirname "$0")/.."
dotnet build tests/ElveDor.Tests/ElveDor.Tests.csproj -v q -nologo || exit 1
RUNNER="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
MONO_IOMAP=all xvfb-run -a mono "$RUNNER" tests/ElveDor.Tests/bin/Debug/net48/ElveDor.Tests.dll
