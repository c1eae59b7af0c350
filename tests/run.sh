#!/bin/sh
# Installs what is missing (mono-complete, mariadb-server), starts MariaDB on 127.0.0.1,
# builds the database $PVENTA_DB (pventa_test) from db/schema.sql, builds and runs the tests.
set -e
cd "$(dirname "$0")/.."
DB=${PVENTA_DB:-pventa_test}
if ! command -v mono >/dev/null || ! command -v mariadbd >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mariadb-server >/dev/null
fi
if ! mariadb-admin ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (mariadbd-safe --bind-address=127.0.0.1 >/dev/null 2>&1 &)
  for i in $(seq 60); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mariadb -e "DROP DATABASE IF EXISTS $DB; CREATE DATABASE $DB CHARACTER SET utf8mb4;
  CREATE USER IF NOT EXISTS 'pventa'@'127.0.0.1' IDENTIFIED BY 'pventa';
  CREATE USER IF NOT EXISTS 'pventa'@'localhost' IDENTIFIED BY 'pventa';
  GRANT ALL ON *.* TO 'pventa'@'127.0.0.1'; GRANT ALL ON *.* TO 'pventa'@'localhost';"
mariadb "$DB" < db/schema.sql
dotnet test tests/DataAccess.Tests.csproj -p:TestDatabase="$DB" "$@"
