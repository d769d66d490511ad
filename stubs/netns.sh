#!/usr/bin/env bash
# Makes the network namespace "tr" (as root) when it is missing: loopback up and a veth pair with
# 10.77.0.1 on ct0, so MiniTrack datagrams sent inside it never leave this machine.
if ! ip netns exec tr true 2>/dev/null; then
    ip netns add tr
    ip -n tr link set lo up
    ip -n tr link add ct0 type veth peer name ct1
    ip -n tr addr add 10.77.0.1/24 dev ct0
    ip -n tr link set ct0 up
    ip -n tr link set ct1 up
fi
