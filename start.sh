#!/usr/bin/env bash
# Starts the program with the stand-ins it needs: builds everything, starts the SQL Server stand-in
# (127.0.0.1:1433, databases GiamDinh4750 and HIS kept in stubs/SqlServer/runtime/) and the web stand-in
# (127.0.0.1:18088, on a copy of its data in the same folder, where both keep their logs), points the program at
# them (config.sys, stand-ins.config) and opens the main window (under Xvfb when there is no display).
set -u
cd "$(dirname "$0")"
dotnet build stubs/SqlServer/SqlServer.csproj -v q -nologo || exit 1
dotnet build stubs/WebServer/WebServer.csproj -v q -nologo || exit 1
dotnet build src/ElveDor.csproj -v q -nologo || exit 1
mkdir -p stubs/WinPaths/bin && gcc -shared -fPIC -O2 -o stubs/WinPaths/bin/libwinpaths.so stubs/WinPaths/winpaths.c -ldl || exit 1
DATA=stubs/SqlServer/runtime
SEED=""
[ -f "$DATA/GiamDinh4750.db" ] || SEED="--seed GiamDinh4750=src/Database/ElveDor.sql --seed HIS=stubs/SqlServer/seed/HIS.sql"
# The web stand-in works on its own copy of its data files (publishing a version rewrites them); logs stay here too.
[ -d "$DATA/webdata" ] || { mkdir -p "$DATA" && cp -r stubs/WebServer/data "$DATA/webdata"; } || exit 1
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll --port 1433 --data "$DATA" $SEED > "$DATA/sql.log" 2>&1 &
SQL_PID=$!
dotnet stubs/WebServer/bin/Debug/net10.0/WebServer.dll --port 18088 --data "$DATA/webdata" --runtime "$DATA/web" > "$DATA/web.log" 2>&1 &
WEB_PID=$!
trap 'kill $SQL_PID $WEB_PID 2>/dev/null' EXIT
EXE=src/bin/Debug/net48
cp stubs/stand-ins.config "$EXE/stand-ins.config"
if [ ! -f "$EXE/config.sys" ]; then
  # The settings file as the "Lưu Config" button writes it: server, user, password, database.
  n=1; for v in 127.0.0.1 sa sa GiamDinh4750; do echo "$n:$(printf %s "$v" | base64)"; n=$((n+1)); done > "$EXE/config.sys"
fi
sleep 2
export LD_PRELOAD="$PWD/stubs/WinPaths/bin/libwinpaths.so"
cd "$EXE"
if [ -n "${DISPLAY:-}" ]; then MONO_IOMAP=all mono ElveDor.exe; else MONO_IOMAP=all xvfb-run -a env LD_PRELOAD="$LD_PRELOAD" mono ElveDor.exe; fi
