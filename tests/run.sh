#!/bin/bash
# Build-and-test command: installs what is missing, builds, and runs the tests
# against the real build and the stand-in update server.
set -e
cd "$(dirname "$0")/.."
stubs/setup.sh python3-pytest xdotool iproute2
# -noreset: a client that connects while the last one leaves would find no display.
xvfb-run -a -s "-noreset -screen 0 1280x1024x24" /usr/bin/python3 -m pytest tests
