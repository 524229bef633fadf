#!/usr/bin/env bash
# Stand-in for a weighing indicator, which this machine does not have.
# Usage: bash stubs/indikator.sh PORT WEIGHT [WEIGHT ...]
# Writes to PORT (one end of a socat pty pair) one line per weight in the format of
# src/IndikatorCozumleyici/protokol.xml: "ST", the Kimlik (KIMLIK, default 01), the weight
# right-aligned in 7 characters, "kg", the "Yeni" checksum in two hex digits (the byte that brings
# the sum of the bytes before it to 0 modulo 256) and CR LF; then exits.
set -e
port=$1
shift
for agirlik in "$@"; do
    satir=$(printf 'ST%s%7skg' "${KIMLIK:-01}" "$agirlik")
    toplam=0
    for ((i = 0; i < ${#satir}; i++)); do
        toplam=$((toplam + $(printf '%d' "'${satir:i:1}")))
    done
    printf '%s%02X\r\n' "$satir" $(((256 - toplam % 256) % 256)) > "$port"
    sleep 0.3
done
