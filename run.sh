#!/usr/bin/env bash
# ./run.sh start | stop | test
# start: MariaDB with the schema, the build, and the site at http://127.0.0.1:8080/Print.aspx?id=N
# stop:  ends what start started
# test:  start, every test, stop
set -eu
cd "$(dirname "$0")"
ROOT=$PWD RUN=$PWD/.run
mkdir -p "$RUN"

db_start() {
  if [ ! -d "$RUN/db/mysql" ]; then
    mariadb-install-db --no-defaults --datadir="$RUN/db" --user=root > "$RUN/db-install.log"
  fi
  mariadbd --no-defaults --datadir="$RUN/db" --user=root --bind-address=127.0.0.1 --port=3306 \
    --socket="$RUN/mysqld.sock" --pid-file="$RUN/mysqld.pid" --skip-name-resolve \
    --lower-case-table-names=1 > "$RUN/mysqld.log" 2>&1 &
  for _ in $(seq 60); do
    mariadb-admin --socket="$RUN/mysqld.sock" ping > /dev/null 2>&1 && break
    sleep 1
  done
  mariadb --socket="$RUN/mysqld.sock" -u root <<SQL
CREATE DATABASE IF NOT EXISTS kbvault;
CREATE USER IF NOT EXISTS 'kbvault'@'127.0.0.1' IDENTIFIED BY 'kbvault';
GRANT ALL ON kbvault.* TO 'kbvault'@'127.0.0.1';
USE kbvault;
SOURCE $ROOT/KBVault.DAL/schema.sql;
SQL
}

site_start() {
  fastcgi-mono-server4 /applications=/:"$ROOT/KBVault.Web.Public/src" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
  echo $! > "$RUN/fastcgi.pid"
  for _ in $(seq 30); do
    (echo > /dev/tcp/127.0.0.1/9000) 2> /dev/null && break
    sleep 1
  done
  nginx -p "$ROOT" -c KBVault.Web.Public/nginx.conf -e .run/nginx-error.log
}

start() {
  db_start
  dotnet build BackEnd.slnx
  site_start
}

stop() {
  for name in nginx fastcgi mysqld; do
    [ -f "$RUN/$name.pid" ] || continue
    pid=$(cat "$RUN/$name.pid")
    kill "$pid" 2> /dev/null || true
    while kill -0 "$pid" 2> /dev/null; do sleep 1; done
    rm -f "$RUN/$name.pid"
  done
}

case "${1:-}" in
  start) start ;;
  stop) stop ;;
  test) trap stop EXIT; start; dotnet test BackEnd.slnx ;;
  *) echo "usage: $0 start|stop|test" >&2; exit 2 ;;
esac
