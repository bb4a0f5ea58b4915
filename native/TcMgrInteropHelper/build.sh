#!/usr/bin/env bash
# Builds the native helper into $1/libTcMgrInteropHelper.so (Mono maps TcMgrInteropHelper.dll to it).
# Needs gcc and the -dev packages of PROJ, GEOS and GDAL. libgdal must stay a needed library
# (--no-as-needed): several DGN* entry points are its own functions, found through it.
set -e
out=${1:?usage: build.sh OUTPUT_FOLDER}
here=$(dirname "$0")
mkdir -p "$out"
gcc -shared -fPIC -O2 -Wall -Wl,--no-undefined -Wl,--no-as-needed -o "$out/libTcMgrInteropHelper.so" \
  "$here"/prj.c "$here"/gpc.c "$here"/dgn.c "$here"/mem.c -lproj -lgeos_c -lgdal -ldl -lpthread -lm
