#!/bin/sh
# Stand-in for the game's program: the game is a host that can't be had here. It records the
# arguments it was started with (e.g. -campaign "singlemissions" -mission "sp_test") in game.log.
echo "$@" >> "$(dirname "$0")/game.log"
