#!/bin/bash
# 启动 MariaDB；数据库 $1（默认 ixbevex）不存在时建库、建用户 ixbevex 并载入 schema.sql；第二个参数 --fresh 则先删库重建
set -e
db=${1:-ixbevex}
cd "$(dirname "$0")"
pgrep -x mariadbd >/dev/null || service mariadb start >/dev/null
[ "$2" = --fresh ] && mysql -e "DROP DATABASE IF EXISTS $db"
if ! mysql -e "USE $db" 2>/dev/null; then
  mysql -e "CREATE DATABASE $db CHARACTER SET utf8mb4; CREATE USER IF NOT EXISTS 'ixbevex'@'localhost' IDENTIFIED BY 'ixbevex'; GRANT ALL ON $db.* TO 'ixbevex'@'localhost';"
  mysql $db < schema.sql
fi
