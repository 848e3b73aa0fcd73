#!/usr/bin/env bash
# Builds the program, its tests and the stand-ins, starts the stand-ins the tests need
# (SQL Server stand-in on 127.0.0.1:1433, web stand-in on 127.0.0.1:18088), runs the tests under Xvfb.
set -u
cd "$(dirname "$0")/.."
# One build at a time.
exec 9>/tmp/elvedor-build.lock && flock 9
dotnet build stubs/SqlServer/SqlServer.csproj -v q -nologo || exit 1
dotnet build stubs/WebServer/WebServer.csproj -v q -nologo || exit 1
dotnet build tests/ElveDor.Tests/ElveDor.Tests.csproj -v q -nologo || exit 1
mkdir -p stubs/WinPaths/bin && gcc -shared -fPIC -O2 -o stubs/WinPaths/bin/libwinpaths.so stubs/WinPaths/winpaths.c -ldl || exit 1
flock -u 9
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
# A copy of the runner per run: the main form writes Temp_XML beside the program that started it (here the runner).
cp -r "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472" "$RUN/runner"
RUNNER="$RUN/runner/xunit.console.exe"
# Tests run in the runner's own AppDomain (Mono can hang unloading a test AppDomain while a timer thread runs),
# so the runner takes the tests' configuration: binding redirects and the stand-ins' host settings.
cp tests/ElveDor.Tests/bin/Debug/net48/ElveDor.Tests.dll.config "$RUNNER.config"
cp stubs/stand-ins.config "$RUN/runner/"
run() {
  MONO_IOMAP=all timeout 900 xvfb-run -a env LD_PRELOAD="$PWD/stubs/WinPaths/bin/libwinpaths.so" \
    mono "$RUNNER" tests/ElveDor.Tests/bin/Debug/net48/ElveDor.Tests.dll -noshadow -appdomains denied "$@"
}
if [ $# -gt 0 ]; then run "$@"; exit $?; fi
# Each test class in a process of its own: the forms' timers, static state and message loops don't carry over.
total=0; errors=0; failed=0; skipped=0; rc=0
for class in $(grep -ho "public class [A-Za-z]*Tests\b" tests/ElveDor.Tests/*.cs | awk '{print $3}' | sort); do
  run -class "ElveDor.Tests.$class" > "$RUN/$class.log" 2>&1 || rc=1
  cat "$RUN/$class.log"
  line=$(grep -a "Total: " "$RUN/$class.log" | tail -1)
  [ -z "$line" ] && { rc=1; errors=$((errors + 1)); continue; }
  total=$((total + $(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/')))
  errors=$((errors + $(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')))
  failed=$((failed + $(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')))
  skipped=$((skipped + $(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')))
done
echo "=== ALL CLASSES === Total: $total, Errors: $errors, Failed: $failed, Skipped: $skipped"
exit $rc
