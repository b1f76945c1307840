#!/usr/bin/env bash
# Starts the house-ad server stand-in on 127.0.0.1:${HOUSE_AD_PORT:-8085} and, beside it, the example host, which
# reaches the server through http_proxy. The host reads commands from standard input.
set -e
cd "$(dirname "$0")/.."
dotnet build example -nologo -v q >&2
dotnet build stubs/HouseAdServer -nologo -v q >&2
port=${HOUSE_AD_PORT:-8085}
dotnet stubs/HouseAdServer/bin/Debug/net10.0/HouseAdServer.dll "$port" >&2 &
trap 'kill $!' EXIT
sleep 1
http_proxy=http://127.0.0.1:$port dotnet example/bin/Debug/net10.0/Example.dll
