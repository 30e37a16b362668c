#!/usr/bin/env bash
# Sets up this machine for DataAccessBlock, as root on Debian; safe to run again.
# Installs Mono, unixODBC with the PostgreSQL driver and PostgreSQL, starts the cluster,
# creates the role and database that src/ConnConfig.config names and the ProdExp table.
set -eu
cd "$(dirname "$0")/.."
packages="mono-devel libmono-system-web4.0-cil unixodbc odbc-postgresql postgresql"
if ! dpkg -s $packages >/dev/null 2>&1; then
	apt-get update -q
	DEBIAN_FRONTEND=noninteractive apt-get install -y -q $packages
fi
read -r version cluster <<< "$(pg_lsclusters -h | awk 'NR==1 {print $1, $2}')"
pg_ctlcluster "$version" "$cluster" start >/dev/null 2>&1 || pg_lsclusters -h | grep -q online
as_postgres() { su postgres -c "psql -v ON_ERROR_STOP=1 -tAc \"$1\""; }
[ "$(as_postgres "SELECT 1 FROM pg_roles WHERE rolname='dab'")" = 1 ] || as_postgres "CREATE ROLE dab LOGIN PASSWORD 'dab'"
[ "$(as_postgres "SELECT 1 FROM pg_database WHERE datname='dab'")" = 1 ] || as_postgres "CREATE DATABASE dab OWNER dab"
export PGPASSWORD=dab
as_dab() { psql -h 127.0.0.1 -U dab -d dab -v ON_ERROR_STOP=1 -tA "$@"; }
[ "$(as_dab -c "SELECT to_regclass('prodexp') IS NOT NULL")" = t ] || as_dab -f src/ProdExp.sql
