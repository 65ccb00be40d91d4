#!/usr/bin/env python3
"""Stand-in for the product's web site (app.config WebSiteUrl, SampleProjectUrl, ClientDownloadUrl, VersionUrl).

Serves on this machine what the program asks of the site: the client version, the installer
download, the sample collection, collection upload / download / sync, and the account pages that
the home tab's browser reads ($$$UserLogin$$$ / $$$UserLogoff$$$ markers, the LogOn form, the
/download/ page).  Uploaded collections are kept in the store folder.

    python3 website.py [--port 8088] [--store ./store] [--version 1.0.0.0]
"""
import argparse, html, io, json, os, re, threading, zipfile
from datetime import datetime, timezone
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote, unquote, urlparse

MAX_UPLOAD_MB = 100
ARGS = None
LOCK = threading.Lock()


def store(*parts):
    return os.path.join(ARGS.store, *parts)


def load_index():
    try:
        with open(store('collections.json')) as f:
            return json.load(f)
    except (OSError, ValueError):
        return {}


def save_index(index):
    with open(store('collections.json'), 'w') as f:
        json.dump(index, f, indent=1)


def make_sample():
    """The sample collection: one section with one note, in the archive format of the program's export."""
    path = store('files', 'SampleCollection.zip')
    if os.path.exists(path):
        return
    now = datetime.now().strftime('%Y-%m-%dT%H:%M:%S')
    info = ('<Collection Name="Sample Collection" Description="A sample collection." Category="Undefined" CreatedDate="%s">'
            '<Section Name="Section 1" Index="0"><Record Name="Welcome" Type="Note" FileName="Welcome.htm" FileExtension=".htm"'
            ' CaptureDate="%s" Publishers="Myself" Link="Local" Notes="Collected content keeps its notes." /></Section></Collection>' % (now, now))
    with zipfile.ZipFile(path, 'w') as z:
        z.writestr('Collection.xml', info)
        z.writestr('Note/Welcome.htm', '<html><body><p>Welcome to your sample collection.</p></body></html>')


class Site(BaseHTTPRequestHandler):
    def user(self):
        m = re.search(r'(?:^|;\s*)user=([^;]*)', self.headers.get('Cookie', ''))
        return unquote(m.group(1)) if m and m.group(1) else None

    def send(self, body, status=200, ctype='text/html; charset=utf-8', headers=()):
        data = body.encode('utf-8') if isinstance(body, str) else body
        self.send_response(status)
        self.send_header('Content-Type', ctype)
        self.send_header('Content-Length', str(len(data)))
        for k, v in headers:
            self.send_header(k, v)
        self.end_headers()
        if self.command != 'HEAD':
            self.wfile.write(data)

    def page(self, title, body, status=200, headers=()):
        user = self.user()
        marker = ('$$$UserLogin$$$ $$$UserNameStart$$$ %s $$$UserNameEnd$$$ <a href="/Account/LogOff">Log off</a>' % html.escape(user)
                  if user else '$$$UserLogoff$$$ <a href="/Account/LogOn">Log on</a>')
        self.send('<html><head><title>%s</title></head><body><p>%s</p><h1>%s</h1>%s</body></html>'
                  % (html.escape(title), marker, html.escape(title), body), status, headers=headers)

    def collections_list(self, owner=None):
        items = ['<li><a href="/collect/%s/%s/%s/%s">%s</a></li>' % (quote(c['user'] or 'anonymous'), quote(c['category'] or '-'),
                 quote(c['folder'] or '-'), i, html.escape(c['name'])) for i, c in sorted(load_index().items(), key=lambda x: int(x[0]))
                 if owner is None or c['user'] == owner]
        return '<ul>%s</ul>' % ''.join(items)

    def file(self, path):
        if not os.path.isfile(path):
            return self.page('Not found', '', 404)
        with open(path, 'rb') as f:
            self.send(f.read(), ctype='application/octet-stream')

    def do_HEAD(self):
        self.do_GET()

    def do_GET(self):
        url = urlparse(self.path)
        parts = [p for p in url.path.split('/') if p]
        low = [p.lower() for p in parts]
        if low == ['api', 'clientversion']:
            return self.send(ARGS.version, ctype='text/plain')
        if low == ['api', 'versions.xml']:
            return self.send('<versions><version><name>CollectSearch</name><number>%s</number><url>http://localhost:%d/clientsoftware/'
                             'CollectSearchSetup_%s.exe</url><date>%s</date></version></versions>' % (ARGS.version.split('.')[-1],
                             ARGS.port, ARGS.version, datetime.now().strftime('%Y-%m-%d')), ctype='text/xml')
        if len(parts) == 2 and low[0] in ('clientsoftware', 'files'):
            return self.file(store(low[0], os.path.basename(parts[1])))
        if len(parts) in (3, 4) and low[:2] == ['api', 'collection']:
            c = load_index().get(parts[2])
            if c is None:
                return self.send('no such collection', 404, 'text/plain')
            if len(parts) == 4:
                return self.send(c['modified'], ctype='text/plain')
            return self.file(store('files', 'collection_%s.zip' % parts[2]))
        if low == ['account', 'logon']:
            if self.user():
                return self.page('Log on', '<p>Logged on. <a href="/Account/LogOff">Log off</a></p>')
            return self.page('Log on', '<form method="post" action="/Account/LogOn"><input name="UserName" id="UserName" />'
                             '<input type="hidden" name="UserInfo" id="UserInfo" /><input type="hidden" name="RememberMe" id="RememberMe" />'
                             '<input type="submit" name="Submit" id="Submit" value="Log on" /></form>')
        if low == ['account', 'register']:
            return self.page('Register', '<form method="post" action="/Account/LogOn"><input name="UserName" id="UserName" />'
                             '<input type="submit" name="Submit" id="Submit" value="Register" /></form>')
        if low == ['account', 'logoff']:
            return self.send('<html><body>$$$UserLogoff$$$ <a href="/Account/LogOn">Log on</a></body></html>',
                             headers=[('Set-Cookie', 'user=; Path=/; Max-Age=0')])
        if len(parts) == 2 and low[0] == 'user':
            return self.page(parts[1], self.collections_list(parts[1]))
        if len(parts) in (4, 5) and low[0] == 'collect':
            c = load_index().get(parts[-1])
            if c is None:
                return self.page('Not found', '', 404)
            return self.page(c['name'], '<p>%s, by %s, uploaded %s</p><a href="/download/%s">Download</a> <a href="/edit/%s">Edit</a>'
                             % (html.escape(c['category']), html.escape(c['user']), c['modified'], parts[-1], parts[-1]))
        if len(parts) == 2 and low[0] == 'download':
            return self.page('Download', '<input type="hidden" id="downloadCollectionFile" value="/files/collection_%s.zip" />'
                             % html.escape(parts[1]))
        if len(parts) == 2 and low[0] == 'edit':
            return self.page('Edit', '<p>Collection %s</p>' % html.escape(parts[1]))
        if len(parts) == 1 and low[0] in ('upgrade', 'about', 'onlinetutorial', 'help'):
            return self.page(parts[0], '<p>%s page of the local stand-in site.</p>' % html.escape(parts[0]))
        if not parts:
            return self.page('Shared collections', self.collections_list())
        self.page('Not found', '', 404)

    def do_POST(self):
        url = urlparse(self.path)
        low = url.path.strip('/').lower()
        length = int(self.headers.get('Content-Length', 0))
        if low == 'api/collection':
            if length > MAX_UPLOAD_MB * 1024 * 1024:
                while length > 0:
                    length -= len(self.rfile.read(min(length, 1 << 20)) or b'x' * length)
                return self.send(str(MAX_UPLOAD_MB), 413, 'text/plain')
            data = self.rfile.read(length)
            try:
                zipfile.ZipFile(io.BytesIO(data)).getinfo('Collection.xml')
            except (zipfile.BadZipFile, KeyError):
                return self.send('not a collection archive', 400, 'text/plain')
            q = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
            with LOCK:
                index = load_index()
                cid = q.get('id') if q.get('id') in index else str(max([int(i) for i in index] + [0]) + 1)
                with open(store('files', 'collection_%s.zip' % cid), 'wb') as f:
                    f.write(data)
                index[cid] = {'user': q.get('user', ''), 'name': q.get('name', ''), 'category': q.get('category', ''),
                              'folder': q.get('folder', ''),
                              'modified': datetime.now(timezone.utc).strftime('%Y-%m-%dT%H:%M:%SZ')}
                save_index(index)
            return self.send(cid, ctype='text/plain')
        if low == 'account/logon':
            form = {k: v[0] for k, v in parse_qs(self.rfile.read(length).decode('utf-8')).items()}
            name = form.get('UserName', '').strip()
            if not name:
                return self.page('Log on', '<p>A user name is needed.</p>', 400)
            self.send_response(302)
            self.send_header('Set-Cookie', 'user=%s; Path=/' % quote(name))
            self.send_header('Location', '/user/' + quote(name))
            self.send_header('Content-Length', '0')
            return self.end_headers()
        self.page('Not found', '', 404)


def main():
    global ARGS
    parser = argparse.ArgumentParser(description='Local stand-in for the product web site.')
    parser.add_argument('--port', type=int, default=8088)
    parser.add_argument('--store', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), 'store'))
    parser.add_argument('--version', default='1.0.0.0', help='client version answered at /api/clientversion')
    ARGS = parser.parse_args()
    for folder in ('files', 'clientsoftware'):
        os.makedirs(store(folder), exist_ok=True)
    make_sample()
    server = ThreadingHTTPServer(('localhost', ARGS.port), Site)
    print('Serving http://localhost:%d/ from %s' % (ARGS.port, ARGS.store))
    server.serve_forever()


if __name__ == '__main__':
    main()
