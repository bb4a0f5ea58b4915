#!/usr/bin/env bash
# Starts a program of the suite from bin/ with Mono: scripts/run.sh NAME [args...]
set -u
cd "$(dirname "$0")/.."
name=${1:?usage: scripts/run.sh NAME [args...]}
shift
. scripts/database.sh
. scripts/printer.sh
export MONO_IOMAP=all
export LD_LIBRARY_PATH="$(pwd)/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
exe="bin/$name.exe"
[ -f "$exe" ] || { echo "no such program: $exe (build with: dotnet build LORVETEC.sln)"; exit 2; }
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a mono "$exe" "$@"
fi
exec mono "$exe" "$@"
