#!/usr/bin/env python3
"""Stand-in for the maker's licence server, which can't be had: a small HTTP server on 127.0.0.1
that answers every POST to /SVR/initlog.php with "2" (账号密码不符 in AuthObj.MSG), a refusal.
It never answers "1", so no account is ever licensed through it.

Usage: python3 stubs/licence_server.py [PORT]   (PORT 0 or none: a free port)
It prints "listening on http://127.0.0.1:PORT"; point the program at it with
FW_AUTH_SERVER=http://127.0.0.1:PORT.
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        self.rfile.read(int(self.headers.get('Content-Length') or 0))
        if self.path != '/SVR/initlog.php':
            self.send_error(404)
            return
        body = b'2'
        self.send_response(200)
        self.send_header('Content-Type', 'text/plain; charset=utf-8')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        sys.stderr.write('licence server: ' + format % args + '\n')


if __name__ == '__main__':
    server = HTTPServer(('127.0.0.1', int(sys.argv[1]) if len(sys.argv) > 1 else 0), Handler)
    print('listening on http://127.0.0.1:%d' % server.server_port, flush=True)
    server.serve_forever()
