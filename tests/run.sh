#!/bin/bash
# Build-and-test command: installs what is missing and builds.
set -e
cd "$(dirname "$0")/.."
stubs/setup.sh
