#!/usr/bin/env bash
# Starts the outside servers' stand-ins on 127.0.0.1 over the given files and keeps them up until
# stopped (Ctrl+C): scripts/servers.sh FILE...  Height grids (ESRI ASCII grid, .asc) go to the DTM
# server (8086) and the terrain servers (remoting 8085, SOAP 8083); pictures with their world file
# to the WMS (8081) and the SOAP raster map service (8082). See stubs/Servers/.
set -u
exe="$(dirname "$0")/../bin/Servers.exe"
[ -f "$exe" ] || { echo "no $exe (build with: dotnet build LORVETEC.sln)"; exit 2; }
exec mono "$exe" "$@"
