#!/usr/bin/env python3
"""Stand-in for the vendor cloud (its https API and its file host), one small HTTP server:
- POST .../authorize/getToken: a token for a request signed as the programs sign it, else 401;
- GET .../hardwarePlusInfo/hotelInfo?registerCode=: the licence server; it refuses every code;
- POST .../hardwarePlusInfo/addPlusLog: keeps each log line sent with a token it gave (--log);
- GET .../cloudpms_driver/mq_config.json: the broker settings (--mq-*), AES-encrypted with the
  programs' Encryption.Key as MqListener decrypts them (AES-256-ECB, PKCS7, base64);
- GET any other path: the file of that name under --files (the file host).
Usage: cloud.py --port N [--log FILE] [--files DIR] [--parent PID] [--mq-host H] [--mq-port N]
                [--mq-user U] [--mq-password P] [--mq-vhost V]"""
import argparse, base64, hashlib, hmac, json, os, secrets, subprocess, threading, time
from http.server import ThreadingHTTPServer, BaseHTTPRequestHandler
from urllib.parse import urlparse

SECRET_KEY = "YOUR_SECRET_KEY"  # the programs' HttpRequest.secretKey and .method
METHOD = "getToken"
AES_KEY = b"REPLACE_WITH_32_CHAR_AES_KEY_000"  # the programs' Encryption.Key
tokens = set()
args = None


def signature(body):
    plain = SECRET_KEY + body["trackingId"] + METHOD + body["timestamp"] + body["version"]
    md5 = base64.b64encode(hashlib.md5(plain.encode()).digest()).decode()
    data = "/authorize/getToken\npost\n" + md5
    return base64.b64encode(hmac.new(SECRET_KEY.encode(), data.encode(), hashlib.sha256).digest()).decode()


class Handler(BaseHTTPRequestHandler):
    def answer(self, obj, status=200, raw=None):
        data = raw if raw is not None else json.dumps(obj, ensure_ascii=False).encode()
        self.send_response(status)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(data)

    def do_POST(self):
        path = urlparse(self.path).path
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8", "replace")
        if path.endswith("/authorize/getToken"):
            try:
                ok = hmac.compare_digest(signature(json.loads(body)), json.loads(body)["signature"])
            except (ValueError, KeyError):
                ok = False
            if not ok:
                return self.answer({"code": "401", "message": "签名错误"})
            token = secrets.token_hex(16)
            tokens.add(token)
            return self.answer({"code": "200", "data": {"accessToken": token}})
        if path.endswith("/hardwarePlusInfo/addPlusLog"):
            if self.headers.get("accessToken") not in tokens:
                return self.answer({"code": "401", "message": "token无效"})
            if args.log:
                with open(args.log, "a", encoding="utf-8") as log:
                    log.write(body + "\n")
            return self.answer({"code": "200", "message": "ok"})
        self.answer({"code": "404", "message": "not found"}, 404)

    def do_GET(self):
        path = urlparse(self.path).path
        if path.endswith("/hardwarePlusInfo/hotelInfo"):
            return self.answer({"code": "1", "message": "授权码无效"})
        if path.endswith("/cloudpms_driver/mq_config.json"):
            config = json.dumps({"hostName": args.mq_host, "port": str(args.mq_port), "userName": args.mq_user,
                                 "password": args.mq_password, "virtualHost": args.mq_vhost})
            return self.answer(None, raw=subprocess.run(
                ["openssl", "enc", "-aes-256-ecb", "-K", AES_KEY.hex(), "-base64", "-A"],
                input=config.encode(), capture_output=True, check=True).stdout)
        file = os.path.join(args.files or ".", os.path.basename(path))
        if not args.files or not os.path.isfile(file):
            return self.answer({"code": "404", "message": "not found"}, 404)
        with open(file, "rb") as fh:
            self.answer(None, raw=fh.read())

    do_HEAD = do_GET

    def log_message(self, *a):
        pass


def watch_parent(pid):
    while True:
        time.sleep(1)
        try:
            os.kill(pid, 0)
        except OSError:
            os._exit(0)


if __name__ == "__main__":
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, required=True)
    p.add_argument("--log")
    p.add_argument("--files")
    p.add_argument("--parent", type=int)
    p.add_argument("--mq-host", default="127.0.0.1")
    p.add_argument("--mq-port", type=int, default=5672)
    p.add_argument("--mq-user", default="guest")
    p.add_argument("--mq-password", default="guest")
    p.add_argument("--mq-vhost", default="/")
    args = p.parse_args()
    if args.parent:
        threading.Thread(target=watch_parent, args=(args.parent,), daemon=True).start()
    ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
