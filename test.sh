#!/usr/bin/env bash
# Installiert, was fehlt, baut alles und führt die Tests aus.
set -euo pipefail
cd "$(dirname "$0")"

if ! dpkg -s libgdiplus >/dev/null 2>&1; then
    apt-get update -qq
    apt-get install -y -qq libgdiplus
fi

dotnet test Edoka.slnx
