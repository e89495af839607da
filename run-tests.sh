#!/usr/bin/env bash
# Builds the editor, the stand-ins, the example host and the tests, then runs the tests under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build example/ExampleHost.csproj -nologo -v q
dotnet build tests/FFBlockModeEditor.Tests.csproj -nologo -v q
out=tests/bin/Debug/net48
set +e
xvfb-run -a mono "$out/xunit.console.exe" "$out/FFBlockModeEditor.Tests.dll" -parallel none -noshadow \
  | grep -v -e '^Creating string representation' -e '^DrawHeadline' -e '^DrawInstanceNumber' | tee /tmp/xunit.$$
status=${PIPESTATUS[0]}
set -e
# The plain closing line: N passed, N failed.
awk -F'[:,]' '/Total:/ { printf "%d passed, %d failed\n", $2 - $4 - $6 - $8, $4 + $6 }' /tmp/xunit.$$
rm -f /tmp/xunit.$$
exit "$status"
