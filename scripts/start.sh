#!/usr/bin/env bash
# Builds and starts the site: MariaDB with the schema, the SMTP stand-in, Mono's FastCGI server and nginx.
# Installs the Debian packages it needs when they are missing. Serves http://127.0.0.1:8080/Pages/Ads
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
web="$root/src/LoseAndFind"
run="$root/.run"
mkdir -p "$run/mail" "$run/nginx"
# stops what an earlier start left running
stop() { pkill -f "$1" || return 0; while pgrep -f "$1" >/dev/null; do sleep 0.2; done; }

packages="mono-devel mono-fastcgi-server4 nginx-light mariadb-server ca-certificates-mono python3-aiosmtpd openssl curl"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi

dotnet build "$web/LoseAndFind.csproj" -nologo -v q

# Database: settings from Web.config
setting() { sed -n "s/.*key=\"$1\" value=\"\([^\"]*\)\".*/\1/p" "$web/Web.config"; }
db=$(setting DbName); user=$(setting DbUser); password=$(setting DbPassword)
if ! mysqladmin ping >/dev/null 2>&1; then
    service mariadb start >/dev/null
fi
mysql -uroot <<SQL
CREATE DATABASE IF NOT EXISTS \`$db\` CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci;
CREATE USER IF NOT EXISTS '$user'@'localhost' IDENTIFIED BY '$password';
CREATE USER IF NOT EXISTS '$user'@'127.0.0.1' IDENTIFIED BY '$password';
GRANT ALL ON \`$db\`.* TO '$user'@'localhost';
GRANT ALL ON \`$db\`.* TO '$user'@'127.0.0.1';
SQL
mysql -uroot "$db" < "$web/App_Data/LoseAndFind.sql"

# Mail: the SMTP stand-in, with one self-signed certificate for localhost a machine, which Mono then trusts
crt=/usr/local/share/ca-certificates/loseandfind-smtp.crt key=/etc/ssl/private/loseandfind-smtp.key
if [ ! -f "$crt" ] || [ ! -f "$key" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost -addext subjectAltName=DNS:localhost \
        -keyout "$key" -out "$crt" 2>/dev/null
    update-ca-certificates --fresh >/dev/null 2>&1
fi
stop stubs/smtp/smtp_server.py
nohup /usr/bin/python3 "$root/stubs/smtp/smtp_server.py" 2525 "$run/mail" "$crt" "$key" >"$run/smtp.log" 2>&1 &

# Web: Mono's FastCGI server behind nginx
stop fastcgi-mono-server4
rm -f "$run/fastcgi.sock"
nohup fastcgi-mono-server4 /applications=/:"$web" /socket=unix:"$run/fastcgi.sock" >"$run/fastcgi.log" 2>&1 &
cat > "$run/nginx.conf" <<CONF
user root;
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 256; }
http {
    access_log off;
    client_body_temp_path $run/nginx;
    fastcgi_temp_path $run/nginx;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:8080;
        root $web;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass unix:$run/fastcgi.sock;
        }
    }
}
CONF
stop '\.run/nginx\.conf'
nginx -c "$run/nginx.conf"

# The first request compiles the pages
for i in $(seq 1 60); do
    if curl -sf -o /dev/null http://127.0.0.1:8080/Pages/Ads; then
        echo "Lose and Find: http://127.0.0.1:8080/Pages/Ads (mail lands in .run/mail/)"
        exit 0
    fi
    sleep 2
done
echo "the site did not answer; see .run/fastcgi.log" >&2
exit 1
