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
# A second instance serves the program's own version (1.0.0.0), for the "no update" case.
WEBMINER_VERSION_INFO="$PWD/tests/data/version-info-current.json" bash stubs/services/start.sh 5081

export MONO_IOMAP=all
# Mono keeps the registry in files: each run starts with an empty one, so no trial was used before.
export MONO_REGISTRY_PATH="$(mktemp -d)"
dotnet test WebMiner.sln
