#!/usr/bin/env bash
# Builds the example site and serves it on http://127.0.0.1:8080/ until Ctrl-C.
set -e
cd "$(dirname "$0")"
dotnet build Example.csproj
redis-cli ping >/dev/null 2>&1 || redis-server --daemonize yes --bind 127.0.0.1 --port 6379 --save ''
fastcgi-mono-server4 /applications=/:"$PWD" /socket=tcp:127.0.0.1:9000 &
fastcgi=$!
trap 'kill $fastcgi' EXIT
echo "Serving http://127.0.0.1:8080/Data/Clock/Now; Ctrl-C stops it."
nginx -p "$PWD/" -c nginx.conf
