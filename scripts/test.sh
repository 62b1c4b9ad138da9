#!/usr/bin/env bash
# Sets up MariaDB and the API stand-in (scripts/setup.sh), builds everything and runs all the
# tests under Xvfb; prints the runner's summary and "N passed, N failed"; exits non-zero on failure.
set -uo pipefail
cd "$(dirname "$0")/.."
bash scripts/setup.sh || exit 1
export MONO_IOMAP=all
xvfb-run -a dotnet test tests/Khebat.Tests 2>&1 | tee .test.log
rc=${PIPESTATUS[0]}
summary=$(grep -E "(Passed|Failed)!" .test.log | tail -1)
passed=$(echo "$summary" | sed -n 's/.*Passed: *\([0-9]*\).*/\1/p')
failed=$(echo "$summary" | sed -n 's/.*Failed: *\([0-9]*\).*/\1/p')
echo "${passed:-0} passed, ${failed:-0} failed"
exit "$rc"
