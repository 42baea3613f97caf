#!/usr/bin/env bash
# Builds Security.sln and runs the tests under Mono; installs what a new machine lacks.
set -euo pipefail
cd "$(dirname "$0")"

APT_PACKAGES="mono-complete xvfb gcc make libopencore-amrnb-dev"
missing=""
for p in $APT_PACKAGES; do
    dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi

dotnet restore Security.sln
dotnet build Security.sln --no-restore -c Debug -m:1 -nologo -v:q
# The native AMR codec stand-in (stubs/ACPVoiceCompressionLib) into bin/libACPVoiceCompressionLib.so.
make -s -C stubs/ACPVoiceCompressionLib

RUNNER="$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -name xunit.console.exe -path '*net48*' | head -1)"
cd bin
set +e
xvfb-run -a mono "$RUNNER" Security.Tests.dll -noshadow -noappdomain -parallel none | tee ../test-output.txt
rc=${PIPESTATUS[0]}
set -e
# The plain closing line: N passed, N failed.
awk -F'[:,]' '/Total:/ { t=$2; f=$6; e=$4; k=$8 } END { if (t != "") printf "%d passed, %d failed, %d skipped\n", t-f-e-k, f+e, k }' ../test-output.txt
exit $rc
