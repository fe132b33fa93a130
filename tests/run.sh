#!/usr/bin/env bash
# Builds, then runs each test class in a test process of its own: a class starts many app processes on the one
# phone stand-in, and a fresh test process keeps what they leave behind from reaching the next class.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build AldaLin.slnx -nologo -v q
status=0
for class in $(grep -ho "public class [A-Za-z]*Tests\b" tests/AldaLin.Tests/*.cs | awk '{print $3}' | sort -u); do
    dotnet test tests/AldaLin.Tests/AldaLin.Tests.csproj --no-build --filter "FullyQualifiedName~AldaLin.Tests.$class." || status=1
done
exit $status
