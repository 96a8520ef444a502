#!/usr/bin/env bash
# 用法: bash scripts/run.sh test    安装缺少的包、建库、编译三个部分、运行客户端和全部测试
#       bash scripts/run.sh start   安装缺少的包、建库、编译，在 http://127.0.0.1:8088/ 提供网站，直到停止
set -e
cd "$(dirname "$0")/.."
TOP=$(pwd)
SITE=$TOP/002_DataEntityWebUI

# 安装缺少的 Debian 包
missing=""
for p in mono-complete mono-fastcgi-server4 nginx-light postgresql unixodbc odbc-postgresql curl; do
	dpkg -s $p >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
	apt-get update -q
	DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
fi

# 启动 PostgreSQL，建登录角色 sol 和库 sol，载入 db/sol.sql
pg_ctlcluster 15 main status >/dev/null 2>&1 || pg_ctlcluster 15 main start
psql_pg() { su postgres -c "psql -v ON_ERROR_STOP=1 -tAc \"$1\""; }
[ "$(psql_pg "SELECT 1 FROM pg_roles WHERE rolname='sol'")" = 1 ] || psql_pg "CREATE ROLE sol LOGIN PASSWORD 'sol'"
[ "$(psql_pg "SELECT 1 FROM pg_database WHERE datname='sol'")" = 1 ] || psql_pg "CREATE DATABASE sol OWNER sol"
PGPASSWORD=sol psql -q -v ON_ERROR_STOP=1 -h localhost -U sol -d sol -f db/sol.sql

dotnet build DataEntity.sln

# 网站: fastcgi-mono-server4 在 9088 端口，nginx 在 8088 端口转发给它
serve() {
	mkdir -p /tmp/dataentity-web
	fastcgi-mono-server4 /applications=/:$SITE /socket=tcp:127.0.0.1:9088 &
	nginx -p "$SITE/" -c "$SITE/nginx.conf" &
	trap 'kill $(jobs -p) 2>/dev/null' EXIT
}

case "$1" in
start)
	serve
	wait
	;;
test)
	mono 003_DataEntityClient/bin/Debug/net48/DataEntityClient.exe
	serve
	for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8088/default.aspx && break; sleep 1; done
	dotnet test tests/DataEntity.Tests.csproj --no-build
	;;
esac
