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

url="http://127.0.0.1:$PORT/Default.aspx"
html=""
for _ in $(seq 1 120); do
  html=$(curl -sf "$url") && break
  sleep 1
done
# Under Mono, the first LosFormatter(true, key) call (the month's VsUpdate) replaces the
# application's validation key, which breaks pages rendered before it; one month callback at
# start does that before any user's page is rendered.
field() { printf '%s' "$html" | grep -o "id=\"$1\" value=\"[^\"]*\"" | sed 's/.*value="//;s/"$//'; }
curl -sf -o /dev/null "$url" --data-urlencode "__VIEWSTATE=$(field __VIEWSTATE)" \
  --data-urlencode "__EVENTVALIDATION=$(field __EVENTVALIDATION)" --data-urlencode "__CALLBACKID=DayPilotMonth1" \
  --data-urlencode '__CALLBACKPARAM=JSON{"action":"Command","parameters":{"command":"refresh"},"data":null,"header":{"startDate":"2000-01-01T00:00:00","selected":[],"clientState":{},"hashes":{}}}' || true

echo "Serving the example at $url (Ctrl+C stops)"
wait $web
