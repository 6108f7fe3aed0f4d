#!/usr/bin/env bash
# Starts the Northwind MonoRail application on http://127.0.0.1:8080/ (MariaDB, fastcgi-mono-server4
# behind nginx). "./run.sh test" starts it in the background, runs tests/http.sh and stops it again.
set -e
cd "$(dirname "$0")"
missing=""
for package in mono-devel mono-fastcgi-server4 nginx-light mariadb-server curl; do
    dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $missing
fi
service mariadb start
mariadb < db/northwind.sql
dotnet build Northwind_Monorail
fastcgi-mono-server4 /applications=/:"$PWD/Northwind_Monorail" /socket=tcp:127.0.0.1:9000 &
nginx -p "$PWD/" -c nginx.conf &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
if [ "$1" != test ]; then
    wait
    exit
fi
for i in $(seq 60); do
    curl -sf -o /dev/null http://127.0.0.1:8080/home/index.rails && break
    sleep 1
done
bash tests/http.sh
