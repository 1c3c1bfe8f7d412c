#!/usr/bin/env bash
# Starts the stand-ins the program needs on this machine (see README):
#  - MariaDB, standing in for the ERP's SQL Server, with its own data folder under stubs/run/,
#    the schema of db/ for the companies 0001 and 0002 and the demo rows;
#  - SqlProxy (stubs/SqlProxy), the T-SQL proxy between the ODBC driver and MariaDB;
#  - Registry (stubs/Registry), the waste registry's REST API on 127.0.0.1:$REGISTRY_PORT, with the seed
#    data of stubs/Registry/seed.json (the address is the program's RentriEndPoint setting);
#  - the ODBC data source GECOEVOLUTION (user sa) in /etc/odbc.ini;
#  - the demo certificates (0001 RSA, 0002 EC P-256) and the remote-signing credentials' certificates,
#    placed in the program's output folders.
# Each run starts from a fresh database. Stop everything with stubs/stop.sh.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
root=$(dirname "$here")
run=$here/run
DB_PORT=${DB_PORT:-3316}
PROXY_PORT=${PROXY_PORT:-3317}
REGISTRY_PORT=${REGISTRY_PORT:-8318}
bash "$here/stop.sh" > /dev/null 2>&1 || true
rm -rf "$run/pdf"
mkdir -p "$run/pdf/0001" "$run/pdf/0002" "$run/cert"
# The scanned paper copy that the demo row of RENTRIFIR_GENERATI0001 names.
printf '%%PDF-1.4\n%% FIR PQRST 000001 AB, copia cartacea\n%%%%EOF\n' > "$run/pdf/0001/scan_PQRST_000001.pdf"

# MariaDB
if [ ! -d "$run/db/mysql" ]; then
  mkdir -p "$run/db"
  mariadb-install-db --no-defaults --datadir="$run/db" --user=root --auth-root-authentication-method=normal > "$run/install.log" 2>&1
fi
mariadbd --no-defaults --datadir="$run/db" --socket="$run/mysqld.sock" --port=$DB_PORT --bind-address=127.0.0.1 \
  --pid-file="$run/mysqld.pid" --lower-case-table-names=1 --sql-mode=MSSQL,NO_BACKSLASH_ESCAPES --skip-ssl \
  --skip-name-resolve --user=root --log-error="$run/mysqld.err" > /dev/null 2>&1 &
for i in $(seq 60); do [ -S "$run/mysqld.sock" ] && mariadb -S "$run/mysqld.sock" -u root -e "select 1" > /dev/null 2>&1 && break; sleep 1; done
sql() { mariadb -S "$run/mysqld.sock" -u root "$@"; }
sql -e "DROP DATABASE IF EXISTS gecoevolution; CREATE DATABASE gecoevolution;
  CREATE USER IF NOT EXISTS 'sa'@'%' IDENTIFIED BY '<password>'; GRANT ALL ON *.* TO 'sa'@'%';"
{
  cat "$root/db/schema.sql"
  for d in 0001 0002; do sed "s/{DITTA}/$d/g" "$root/db/ditta.sql"; done
  sed -e "s|{PDF}|$run/pdf/|g" -e "s|{EDOK}|http://127.0.0.1:$REGISTRY_PORT/edok|g" "$root/db/demo.sql"
  echo "CREATE FUNCTION int32(x BIGINT) RETURNS INT DETERMINISTIC RETURN x;"
} | sql gecoevolution
bits=$(sql -N -e "SELECT GROUP_CONCAT(DISTINCT COLUMN_NAME) FROM information_schema.COLUMNS WHERE TABLE_SCHEMA='gecoevolution' AND DATA_TYPE='bit'")

# T-SQL proxy
dotnet build -c Release -v q -nologo "$here/SqlProxy/SqlProxy.csproj" > "$run/build.log"
dotnet "$here/SqlProxy/bin/Release/net10.0/SqlProxy.dll" $PROXY_PORT 127.0.0.1 $DB_PORT "$bits" > "$run/proxy.log" 2>&1 &
echo $! > "$run/proxy.pid"

# ODBC data source
driver=$(grep -q '^\[MariaDB Unicode\]' /etc/odbcinst.ini 2>/dev/null && echo "MariaDB Unicode" || echo "$(find /usr/lib -name libmaodbc.so | head -1)")
touch /etc/odbc.ini
sed -i '/^\[GECOEVOLUTION\]/,/^$/d' /etc/odbc.ini
printf '[GECOEVOLUTION]\nDriver = %s\nServer = 127.0.0.1\nPort = %s\nDatabase = gecoevolution\n\n' "$driver" $PROXY_PORT >> /etc/odbc.ini

# Demo certificates: <VAT number>.P12 (password in DITTA_RIFI.RENTRI_PASSWORD) and, beside it,
# <VAT number>.CER, the certificate of the company's remote-signing credential, whose EC key the
# registry stand-in holds (0002 signs with the key of its P12; 0001's P12 has an RSA key, so its
# credential has an EC key of its own).
cert() { # company VAT password key-options
  local f="$run/cert/$2"
  if [ ! -f "$f.P12" ]; then
    openssl req -x509 -newkey $4 -nodes -days 3650 -keyout "$f.key" -out "$f.pem" \
      -subj "/C=IT/O=Demo $1/serialNumber=$2/CN=$2" > /dev/null 2>&1
    openssl pkcs12 -export -inkey "$f.key" -in "$f.pem" -out "$f.P12" -passout "pass:$3" \
      -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
    if [ "$4" = "${4#ec}" ]; then
      openssl req -x509 -newkey ec -pkeyopt ec_paramgen_curve:P-256 -nodes -days 3650 -keyout "${f}_firma.key" -out "${f}_firma.pem" \
        -subj "/C=IT/O=Demo $1/serialNumber=$2/CN=$2" > /dev/null 2>&1
      openssl x509 -in "${f}_firma.pem" -outform DER -out "$f.CER"
    else
      openssl x509 -in "$f.pem" -outform DER -out "$f.CER"
    fi
  fi
  for out in "$root/src/bin/Release/net48" "$root/src/bin/Release/net10.0"; do
    mkdir -p "$out"; cp "$f.P12" "$f.CER" "$out/"
  done
}
cert 0001 12345678901 demo0001 rsa:2048
cert 0002 10987654321 demo0002 "ec -pkeyopt ec_paramgen_curve:P-256"

# Registry stand-in
dotnet build -c Release -v q -nologo "$here/Registry/Registry.csproj" >> "$run/build.log"
dotnet "$here/Registry/bin/Release/net10.0/Registry.dll" --seed "$here/Registry/seed.json" --urls "http://127.0.0.1:$REGISTRY_PORT" --Logging:LogLevel:Default=Warning > "$run/registry.log" 2>&1 &
echo $! > "$run/registry.pid"

for p in $PROXY_PORT $REGISTRY_PORT; do
  for i in $(seq 31); do (echo > /dev/tcp/127.0.0.1/$p) 2>/dev/null && break; [ $i = 31 ] && { echo "stand-in on port $p did not start (see $run)"; exit 1; }; sleep 1; done
done
echo "stand-ins started"
