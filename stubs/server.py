#!/usr/bin/env python3
"""Stand-in web server (the maker's API server and the ads site can't be had): on 127.0.0.1, port
from argv. GET outside /api answers the ads site's list page; POST /api is the Obsalin API."""
import json, sys, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

ADS = [("in", "cars", "101", "+91 98765 43210", "Hatchback, one owner"),
       ("in", "cars", "102", "+91 91234 56789", "Sedan for sale"),
       ("in", "jobs", "103", "+91 99887 76655", "Driver wanted"),
       ("pk", "cars", "201", "+92 300 1234567", "SUV, low mileage")]
NOW = int(time.time() * 1000)
LISTS = [{"openId": "L%d" % i, "hzath": name, "ghztxm": "demo", "date": NOW - i * 86400000}
         for i, name in enumerate(["Cars leads", "Jobs leads", "Cars archive", "Export"], 1)]
SAVED = {}  # list id -> {ExtId: Phone}


class Handler(BaseHTTPRequestHandler):
    def answer(self, body, kind):
        data = body.encode()
        self.send_response(200)
        self.send_header("Content-Type", kind + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        url = urlparse(self.path)
        query = parse_qs(url.query)
        parts = [p for p in url.path.split("/") if p] + ["", ""]
        country = query.get("idCountry", [parts[0]])[0]
        category = query.get("idCategory", [parts[1]])[0]
        items = "\n".join('<li class="clearfix"><a href="/%s/%s/%s/">%s</a> %s</li>' % ad[:5]
                        for ad in ADS if country in ("", ad[0]) and category in ("", ad[1]))
        self.answer('<html><head><title>Ads</title></head><body><h1>Ads %s %s</h1>\n<ul class="list">'
                    '<li class="clearfix active">Phone / Title</li>\n%s</ul></body></html>' % (country, category, items), "text/html")

    def do_POST(self):
        form = {k: v[0] for k, v in parse_qs(self.rfile.read(int(self.headers["Content-Length"])).decode()).items()}
        if not form.get("token"):
            return self.answer(json.dumps({"ms": "token required"}), "application/json")
        if "lists" in form:
            counts = {"ms": "ok", "insert": 0, "update": 0, "ignored": 0}
            for list_id in form["lists"].split(","):
                kept = SAVED.setdefault(list_id, {})
                for lead in json.loads(form.get("data", "[]")):
                    old = kept.get(lead["ExtId"])
                    counts["insert" if old is None else "update" if old != lead["Phone"] else "ignored"] += 1
                    kept[lead["ExtId"]] = lead["Phone"]
            return self.answer(json.dumps(counts), "application/json")
        found = [l for l in LISTS if form.get("keyword", "") in l["hzath"]]
        skip, page = int(form.get("skip", 0)), int(form.get("page", 1))
        self.answer(json.dumps({"ms": "ok", "data": found[skip:skip + page * 10], "total": len(found)}), "application/json")

    def log_message(self, *args):
        pass


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8765), Handler).serve_forever()
