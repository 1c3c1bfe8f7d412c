#!/usr/bin/env bash
# Stops what stubs/start.sh started.
run=$(cd "$(dirname "$0")" && pwd)/run
for p in proxy registry; do [ -f "$run/$p.pid" ] && kill "$(cat "$run/$p.pid")" 2>/dev/null; rm -f "$run/$p.pid"; done
if [ -f "$run/mysqld.pid" ]; then
  pid=$(cat "$run/mysqld.pid"); kill "$pid" 2>/dev/null
  for i in $(seq 30); do kill -0 "$pid" 2>/dev/null || break; sleep 1; done
fi
exit 0
