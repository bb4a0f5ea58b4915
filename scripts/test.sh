#!/usr/bin/env bash
# Installs what is missing, builds the suite into bin/ and the native helper, runs the tests under
# Xvfb with Mono, and prints the closing line "N passed, N failed".
set -u
cd "$(dirname "$0")/.."
root=$(pwd)

need=()
command -v mono >/dev/null || need+=(mono-devel)
[ -d /usr/lib/mono/4.5/System.Windows.Forms.dll ] || [ -f /usr/lib/mono/4.5/System.Windows.Forms.dll ] || need+=(libmono-system-windows-forms4.0-cil)
[ -e /usr/lib/libgdiplus.so ] || ls /usr/lib/*/libgdiplus.so* >/dev/null 2>&1 || need+=(libgdiplus)
command -v xvfb-run >/dev/null || need+=(xvfb)
command -v xauth >/dev/null || need+=(xauth)
command -v gcc >/dev/null || need+=(gcc)
[ -f /usr/include/proj.h ] || need+=(libproj-dev)
[ -f /usr/include/geos_c.h ] || need+=(libgeos-dev)
[ -f /usr/include/gdal/gdal.h ] || need+=(libgdal-dev)
command -v mariadbd >/dev/null || need+=(mariadb-server)
ls /usr/lib/*/libodbc.so.2 >/dev/null 2>&1 || need+=(unixodbc)
odbcinst -q -d -n "MariaDB Unicode" >/dev/null 2>&1 || need+=(odbc-mariadb)
command -v cupsd >/dev/null || need+=(cups)
[ -e /usr/lib/cups/backend/cups-pdf ] || need+=(printer-driver-cups-pdf)
if [ ${#need[@]} -gt 0 ]; then
  echo "installing: ${need[*]}"
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null || exit 1
fi

. scripts/database.sh

. scripts/printer.sh

export MONO_IOMAP=all
# Each run keeps the user files the programs write (bookmarks, recent files...) in its own folders:
# a run that died while writing one, or another run beside it, must not leave this one a broken file.
export XDG_CONFIG_HOME=$(mktemp -d) XDG_DATA_HOME=$(mktemp -d)
export LD_LIBRARY_PATH="$root/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
dotnet build LORVETEC.sln -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }
if [ -f native/TcMgrInteropHelper/build.sh ]; then
  bash native/TcMgrInteropHelper/build.sh "$root/bin" || { echo "0 passed, 1 failed"; exit 1; }
fi

trx="$root/tests/LORVETEC.Tests/TestResults/results.trx"
for try in 1 2 3; do
  rm -f "$trx"
  xvfb-run -a dotnet test tests/LORVETEC.Tests/LORVETEC.Tests.csproj --no-build -nologo --blame-hang-timeout 5m --blame-hang-dump-type none \
    --logger "trx;LogFileName=$trx" --logger "console;verbosity=normal" 2>&1 | tee /tmp/lorvetec-test.log
  rc=${PIPESTATUS[0]}
  # Mono's Windows Forms and libgdiplus now and then crash the test host natively (seen: a
  # SIGSEGV inside calloc); such a run is run again, up to three times. A test that fails is not.
  grep -q "Test host process crashed\|Native Crash Reporting" /tmp/lorvetec-test.log || break
  echo "the test host crashed; running the tests again"
done
if [ -f "$trx" ]; then
  passed=$(grep -o 'passed="[0-9]*"' "$trx" | head -1 | grep -o '[0-9]*')
  failed=$(grep -o 'failed="[0-9]*"' "$trx" | head -1 | grep -o '[0-9]*')
  failed=${failed:-0}
  # A test host that died leaves a partial results file: count the run as failed.
  [ $rc -ne 0 ] && [ "$failed" -eq 0 ] && failed=1
  echo "${passed:-0} passed, $failed failed"
else
  echo "0 passed, 1 failed"
  exit 1
fi
exit $rc
