#!/usr/bin/env bash
# Installiert, was fehlt, startet PostgreSQL mit der EDOKA-Datenbank, baut alles und führt die Tests aus.
set -euo pipefail
cd "$(dirname "$0")"

if ! dpkg -s libgdiplus postgresql >/dev/null 2>&1; then
    apt-get update -qq
    apt-get install -y -qq libgdiplus postgresql
fi

# PostgreSQL: Cluster starten, Benutzer und Datenbank edoka anlegen, wenn sie fehlen, Schema laden.
service postgresql start >/dev/null
sql() { su postgres -c "psql -qtAc \"$1\""; }
[ "$(sql "select 1 from pg_roles where rolname = 'edoka'")" = 1 ] || sql "create user edoka password 'edoka'"
[ "$(sql "select 1 from pg_database where datname = 'edoka'")" = 1 ] || sql "create database edoka owner edoka"
PGPASSWORD=edoka PGOPTIONS=--client-min-messages=warning psql -q -h localhost -U edoka -d edoka -v ON_ERROR_STOP=1 -f 001_DOCGEN/src/DOCGEN/Database/edoka.sql

dotnet test Edoka.slnx
