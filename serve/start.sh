#!/usr/bin/env bash
# Builds MaxReports, loads the sample database and serves src/ (the web root) with
# fastcgi-mono-server4 behind nginx, both on 127.0.0.1. Ctrl-C stops both.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build src/MaxReports.csproj
bash db/setup.sh
mkdir -p serve/logs
fastcgi-mono-server4 --applications=/:"$PWD/src" --socket=tcp:127.0.0.1:9000 &
fastcgi=$!
trap 'kill $fastcgi' EXIT
echo "MaxReports sample page: http://127.0.0.1:8080/Webform1.aspx"
nginx -p "$PWD/serve" -c nginx.conf
