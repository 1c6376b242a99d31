#!/bin/bash
# Start command: stubs/start.sh [APP_DIR] [SERVER_DIR]
# Builds, starts the stand-in update server on SERVER_DIR and runs SFTP.exe in
# APP_DIR. Without SERVER_DIR a fresh one with sample files is made; without
# APP_DIR a fresh one holding the stand-in Anwendung.exe.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
"$root/stubs/setup.sh"
app=${1:-$(mktemp -d)}
server=${2:-}
if [ -z "$1" ]; then
    cp "$root/stubs/bin/Anwendung.exe" "$app/"
fi
if [ -z "$server" ]; then
    server=$(mktemp -d)
    mkdir -p "$server/ACCOUNT_FOLDER/Anwendung/.einstellungen"
    echo "Liesmich der Anwendung" > "$server/ACCOUNT_FOLDER/Anwendung/liesmich.txt"
    echo "Version 2" > "$server/ACCOUNT_FOLDER/Anwendung/version.txt"
fi
/usr/bin/python3 -W ignore "$root/stubs/sftp_server.py" "$server" &
server_pid=$!
trap 'kill $server_pid' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/22) 2>/dev/null; do
    kill -0 $server_pid
    sleep 0.2
done
cp -r "$root/src/bin/Release/net48/." "$app/"
cd "$app"
echo "App folder: $app, server folder: $server"
if [ -n "$DISPLAY" ]; then
    MONO_IOMAP=all mono SFTP.exe
else
    MONO_IOMAP=all xvfb-run -a mono SFTP.exe
fi
