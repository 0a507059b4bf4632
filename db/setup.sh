#!/usr/bin/env bash
# Starts the local PostgreSQL cluster if it is down, creates the role and database named by
# src/MaxReports.config's DbConnectionString, and loads db/maxreports.sql. Safe to run again.
set -euo pipefail
cd "$(dirname "$0")"
connection=$(sed -n 's:.*<DbConnectionString>\(.*\)</DbConnectionString>.*:\1:p' ../src/MaxReports.config)
setting() { tr ';' '\n' <<<"$connection" | sed -n "s/^$1=//p"; }
user=$(setting Username) password=$(setting Password) database=$(setting Database)

read -r version cluster port status _ < <(pg_lsclusters -h | head -n 1)
if [ "$status" != online ]; then
	# a socket lock left by a server that no longer runs keeps the cluster from starting
	lock=/var/run/postgresql/.s.PGSQL.$port.lock
	[ ! -f "$lock" ] || [ "$(cat "/proc/$(head -n 1 "$lock")/comm" 2>/dev/null)" = postgres ] || rm -f "$lock"
	pg_ctlcluster "$version" "$cluster" start
fi
as_postgres() { su postgres -c "psql -p $port -tAq $*"; }
[ -n "$(as_postgres "-c \"select 1 from pg_roles where rolname = '$user'\"")" ] ||
	as_postgres "-c \"create role $user login password '$password'\""
[ -n "$(as_postgres "-c \"select 1 from pg_database where datname = '$database'\"")" ] ||
	as_postgres "-c \"create database $database owner $user\""
PGPASSWORD=$password PGOPTIONS="-c client_min_messages=warning" psql -h "$(setting Host)" -p "$(setting Port)" -U "$user" -d "$database" -q -v ON_ERROR_STOP=1 -f maxreports.sql
