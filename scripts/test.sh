#!/usr/bin/env bash
# Starts the site as scripts/start.sh does, then runs the tests against it.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
bash "$root/scripts/start.sh"
dotnet test "$root/tests/LoseAndFind.Tests/LoseAndFind.Tests.csproj" -nologo
