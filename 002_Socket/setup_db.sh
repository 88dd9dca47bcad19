#!/bin/bash
# Starts Debian's MariaDB, creates the database user FWMySQL logs in as (bbs_velvivik_fun, with
# the password in FW_MYSQL_PASSWORD) and loads the schema.
set -euo pipefail
cd "$(dirname "$0")"
: "${FW_MYSQL_PASSWORD:?set FW_MYSQL_PASSWORD to the password the user is to have}"
service mariadb start >/dev/null
mysql < schema.sql
for host in localhost 127.0.0.1; do
  mysql -e "CREATE USER IF NOT EXISTS 'bbs_velvivik_fun'@'$host' IDENTIFIED BY '$FW_MYSQL_PASSWORD';
            ALTER USER 'bbs_velvivik_fun'@'$host' IDENTIFIED BY '$FW_MYSQL_PASSWORD';
            GRANT ALL ON bbs_velvivik_fun.* TO 'bbs_velvivik_fun'@'$host';"
done
