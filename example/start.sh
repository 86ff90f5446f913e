#!/usr/bin/env bash
# Builds DayPilot.dll, copies it into example/bin and serves the example site with
# fastcgi-mono-server4 behind nginx on 127.0.0.1. Ctrl+C (or SIGTERM) stops both.
#   PORT       nginx port (default 8080)
#   FCGI_PORT  fastcgi-mono-server4 port (default 9000)
# Needs Debian's mono-devel, mono-fastcgi-server4, nginx-light, libgdiplus and a font (see README).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
PORT="${PORT:-8080}"
FCGI_PORT="${FCGI_PORT:-9000}"

dotnet build "$here/../DayPilot.csproj" -c Release -nologo -v q
mkdir -p "$here/bin"
cp "$here/../bin/Release/net48/DayPilot.dll" "$here/bin/"

run="$(mktemp -d)"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
  access_log off;
  client_body_temp_path $run;
  fastcgi_temp_path $run;
  server {
    listen 127.0.0.1:$PORT;
    location / {
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF

export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$here" /socket=tcp:127.0.0.1:"$FCGI_PORT" /printlog=false > "$run/fastcgi.log" 2>&1 &
fcgi=$!
nginx -c "$run/nginx.conf" -p "$run" &
web=$!
trap 'kill $web $fcgi 2>/dev/null; wait 2>/dev/null; rm -rf "$run"' EXIT INT TERM

echo "Serving the example at http://127.0.0.1:$PORT/Default.aspx (Ctrl+C stops)"
wait $web
