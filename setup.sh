#!/usr/bin/env bash
# Installs what the game, its content build and its tests need on Debian (Arm or x86).
set -euo pipefail
SUDO=""
[ "$(id -u)" -eq 0 ] || SUDO="sudo"
export DEBIAN_FRONTEND=noninteractive
$SUDO apt-get update -q
# SDL2 and OpenAL for the game on Arm (MonoGame ships them for x64 only); FreeImage and FreeType for
# the content builder's textures and fonts; ffmpeg for its audio; DejaVu for the fonts; Xvfb to run
# without a display; xdotool for the tests' mouse presses.
$SUDO apt-get install -y -q libsdl2-2.0-0 libopenal-dev libfreeimage-dev libfreetype-dev ffmpeg \
    fonts-dejavu-core xvfb xauth xdotool
# The content builder looks for its audio tools under these names.
$SUDO ln -sf "$(command -v ffmpeg)" /usr/local/bin/mgcb-ffmpeg
$SUDO ln -sf "$(command -v ffprobe)" /usr/local/bin/mgcb-ffprobe
