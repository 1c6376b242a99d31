#!/bin/bash
# Install and build steps of the start command and the tests: installs the
# Debian packages that are missing (the arguments name extra ones), builds
# SFTP.exe and the stand-in Anwendung.exe, and points the update server's
# host names at this machine.
set -e
cd "$(dirname "$0")/.."
packages="mono-devel libmono-system-windows-forms4.0-cil libgdiplus xvfb xauth python3-asyncssh $*"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $packages
fi
dotnet build src -c Release
mkdir -p stubs/bin
mcs -out:stubs/bin/Anwendung.exe stubs/Anwendung.cs
hosts="127.0.0.1 www.update-server.example ftp.update-server.example"
grep -qxF "$hosts" /etc/hosts || echo "$hosts" >> /etc/hosts
