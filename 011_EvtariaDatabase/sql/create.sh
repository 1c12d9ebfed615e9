#!/usr/bin/env bash
# Starts MariaDB (installed: Debian's mariadb-server) on 127.0.0.1:3306 with sql_mode=MSSQL set
# globally, unless it already answers, and creates the MMEA database `dbo` anew from MMEA.sql,
# with the user the programs and the tests sign in with (MMEA_DB_USER / MMEA_DB_PASSWORD,
# mmea / mmea unless set). The programs reach it through their ODBC connection setting, e.g.
#   Driver={MariaDB Unicode};Server=127.0.0.1;Port=3306;Database=dbo;Uid=mmea;Pwd=mmea
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
user=${MMEA_DB_USER:-mmea}
password=${MMEA_DB_PASSWORD:-mmea}

if ! mariadb-admin ping --silent >/dev/null 2>&1; then
  mkdir -p /run/mysqld
  chown mysql:mysql /run/mysqld
  [ -d /var/lib/mysql/mysql ] || mariadb-install-db --user=mysql --datadir=/var/lib/mysql >/dev/null
  (mariadbd --user=mysql --bind-address=127.0.0.1 --port=3306 --sql-mode=MSSQL >/tmp/mariadb.log 2>&1 &)
  for _ in $(seq 60); do
    mariadb-admin ping --silent >/dev/null 2>&1 && break
    sleep 1
  done
fi

mariadb -uroot <<SQL
SET GLOBAL sql_mode = 'MSSQL';
DROP DATABASE IF EXISTS dbo;
CREATE DATABASE dbo CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS '$user'@'localhost' IDENTIFIED BY '$password';
CREATE USER IF NOT EXISTS '$user'@'127.0.0.1' IDENTIFIED BY '$password';
GRANT ALL ON dbo.* TO '$user'@'localhost';
GRANT ALL ON dbo.* TO '$user'@'127.0.0.1';
SQL
mariadb -uroot --database=dbo < "$here/MMEA.sql"
