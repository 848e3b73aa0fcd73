#!/usr/bin/env bash
# Builds the program, its tests and the stand-ins, starts the stand-ins the tests need
# (SQL Server stand-in on 127.0.0.1:1433, web stand-in on 127.0.0.1:18088), runs the tests under Xvfb.
set -u
cd "$(dirname "$0")/.."
# One run at a time holds the stand-ins' ports.
exec 9>/tmp/elvedor-tests.lock && flock 9
dotnet build stubs/SqlServer/SqlServer.csproj -v q -nologo || exit 1
dotnet build stubs/WebServer/WebServer.csproj -v q -nologo || exit 1
dotnet build tests/ElveDor.Tests/ElveDor.Tests.csproj -v q -nologo || exit 1
RUN=$(mktemp -d)
cp -r stubs/WebServer/data "$RUN/webdata"
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll --port 1433 --data "$RUN/sql" \
  --seed GiamDinh4750=src/Database/ElveDor.sql --seed HIS=stubs/SqlServer/seed/HIS.sql > "$RUN/sql.log" 2>&1 &
SQL_PID=$!
dotnet stubs/WebServer/bin/Debug/net10.0/WebServer.dll --port 18088 --data "$RUN/webdata" --runtime "$RUN/web" > "$RUN/web.log" 2>&1 &
WEB_PID=$!
trap 'kill $SQL_PID $WEB_PID 2>/dev/null' EXIT
for i in $(seq 1 100); do
  (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null && (exec 3<>/dev/tcp/127.0.0.1/18088) 2>/dev/null && break
  sleep 0.2
done
RUNNER="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
MONO_IOMAP=all xvfb-run -a mono "$RUNNER" tests/ElveDor.Tests/bin/Debug/net48/ElveDor.Tests.dll -noshadow
