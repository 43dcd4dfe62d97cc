#!/usr/bin/env python3
"""Stand-in for the lock device WindowsFormsApp1 talks to over TCP (a device): answers each command
line it gets with "OK;" and that line, and keeps the lines in --log.
Usage: lockdevice.py [--host 127.0.0.1] [--port 4000] [--log FILE]"""
import argparse, socketserver


class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        for raw in self.rfile:
            line = raw.decode("ascii", "replace").rstrip("\r\n")
            if args.log:
                with open(args.log, "a") as log:
                    log.write(line + "\n")
            self.wfile.write(("OK;" + line + "\r\n").encode("ascii", "replace"))


if __name__ == "__main__":
    p = argparse.ArgumentParser()
    p.add_argument("--host", default="127.0.0.1")
    p.add_argument("--port", type=int, default=4000)
    p.add_argument("--log")
    args = p.parse_args()
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer((args.host, args.port), Handler).serve_forever()
