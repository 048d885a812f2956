#!/usr/bin/env bash
# Starts the back-office API stand-in on http://localhost:5080 and the app on http://localhost:5000;
# the stand-in stops when the app stops.
set -e
cd "$(dirname "$0")"
dotnet build stubs/BackofficeApi/BackofficeApi.csproj
dotnet stubs/BackofficeApi/bin/Debug/net10.0/BackofficeApi.dll &
API=$!
trap 'kill $API 2>/dev/null' EXIT
dotnet run --project src/TorneRix.csproj --urls http://localhost:5000
