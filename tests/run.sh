#!/bin/bash
# Build-and-test command: installs what is missing, builds, and runs the tests
# against the real build and the stand-in update server.
set -e
cd "$(dirname "$0")/.."
stubs/setup.sh python3-pytest xdotool iproute2
xvfb-run -a /usr/bin/python3 -m pytest tests
