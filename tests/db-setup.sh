# Database for the repository tests: installs PostgreSQL if missing, starts it, creates the role and
# database webminer (the "WebMiner" connection string of the test project) and loads the schema.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! dpkg -s postgresql >/dev/null 2>&1; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get install -y -q postgresql </dev/null || { apt-get update -q && apt-get install -y -q postgresql </dev/null; }
fi
service postgresql start
su postgres -c "psql -X -q -v ON_ERROR_STOP=1" <<'SQL'
SELECT 'CREATE ROLE webminer LOGIN PASSWORD ''webminer''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'webminer')\gexec
SELECT 'CREATE DATABASE webminer OWNER webminer' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'webminer')\gexec
SQL
PGPASSWORD=webminer psql -X -q -v ON_ERROR_STOP=1 -h localhost -U webminer -d webminer \
    -f QuaviTro.WebBandit.Repository/sql/schema.sql </dev/null
