#!/bin/bash
# 构建并运行测试：启动 MariaDB，重建测试库 ixbevex_test，启动本机 SMTP 服务器（127.0.0.1:2525）
set -e
cd "$(dirname "$0")"
db/setup.sh ixbevex_test --fresh
pgrep -f 'aiosmtpd -n -l 127.0.0.1:2525' >/dev/null || setsid /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 > /tmp/ixbevex-test-mail.log 2>&1 < /dev/null &
dotnet test tests/IxbeVex.Tests
