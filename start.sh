#!/bin/bash
# 启动整个站点：MariaDB（库不存在时载入结构）、本机 SMTP 服务器、fastcgi-mono-server4、nginx（127.0.0.1:8080）
set -e
cd "$(dirname "$0")"
site=$PWD/src/IxbeVex run=/tmp/ixbevex
mkdir -p $run
db/setup.sh ixbevex
dotnet build src/IxbeVex -v q -nologo
pkill -f 'aiosmtpd -n -l 127.0.0.1:2525' || true
pkill -f fastcgi-mono-server4 || true
[ -f $run/nginx.pid ] && nginx -c $run/nginx.conf -s quit 2>/dev/null && sleep 1
setsid /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 > $run/mail.log 2>&1 < /dev/null &
setsid fastcgi-mono-server4 /applications=/:$site /socket=tcp:127.0.0.1:9000 > $run/mono.log 2>&1 < /dev/null &
cat > $run/nginx.conf <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  access_log off;
  client_body_temp_path $run;
  fastcgi_temp_path $run;
  server {
    listen 127.0.0.1:8080;
    root $site;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:9000;
    }
  }
}
CONF
nginx -c $run/nginx.conf
echo "IxbeVex: http://127.0.0.1:8080/  (mail: $run/mail.log)"
