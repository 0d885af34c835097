#!/usr/bin/env bash
# Builds the solution and runs every test on a clean checkout: installs what is missing with apt-get,
# starts what the tests need, then runs `dotnet test` on the solution under Mono.
set -euo pipefail
cd "$(dirname "$0")"

missing=()
command -v mono >/dev/null 2>&1 || missing+=(mono-complete)
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}" >/dev/null
fi

bash tests/db-setup.sh
bash stubs/services/start.sh

export MONO_IOMAP=all
dotnet test WebMiner.sln
