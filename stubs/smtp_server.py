#!/usr/bin/python3
"""Stand-in for the mail server that TheDarkOwlLogger sends bug reports to (an SMTP server with
STARTTLS and AUTH). Not part of the library: tests and the example start it on this machine.

It runs Debian's python3-aiosmtpd on 127.0.0.1 at the given port, offers STARTTLS with a
self-signed certificate for localhost that it makes with openssl at start (and adds to Mono's
trusted certificates with `cert-sync --user`), accepts AUTH only for the given user and password,
and writes each message it accepts, attachments included, as a .eml file into the given folder.

    /usr/bin/python3 stubs/smtp_server.py PORT USER PASSWORD MAIL_FOLDER
"""
import os
import ssl
import subprocess
import sys
import tempfile
import time

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult, LoginPassword


class SaveMessages:
    def __init__(self, folder):
        self.folder = folder
        self.count = 0

    async def handle_DATA(self, server, session, envelope):
        self.count += 1
        name = os.path.join(self.folder, "%d-%d.eml" % (os.getpid(), self.count))
        with open(name + ".part", "wb") as part:
            part.write(envelope.original_content or envelope.content)
        os.replace(name + ".part", name)
        return "250 Message accepted"


def main():
    port, user, password, folder = int(sys.argv[1]), sys.argv[2], sys.argv[3], sys.argv[4]
    os.makedirs(folder, exist_ok=True)
    certdir = tempfile.mkdtemp(prefix="smtp-stub-")
    cert, key = os.path.join(certdir, "cert.pem"), os.path.join(certdir, "key.pem")
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "2",
                    # cert-sync replaces the user's certificates with the one given, and one of the
                    # same subject would be removed again: the subject names this process.
                    "-subj", "/CN=localhost/O=smtp-stub-%d" % os.getpid(), "-addext", "subjectAltName=DNS:localhost",
                    "-keyout", key, "-out", cert], check=True, capture_output=True)
    subprocess.run(["cert-sync", "--quiet", "--user", cert], check=True, capture_output=True)

    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    # Mono's TLS offers only old signature algorithms, which security level 0 still accepts.
    context.set_ciphers("DEFAULT:@SECLEVEL=0")
    context.load_cert_chain(cert, key)

    def authenticate(server, session, envelope, mechanism, auth_data):
        ok = (isinstance(auth_data, LoginPassword)
              and auth_data.login == user.encode() and auth_data.password == password.encode())
        return AuthResult(success=ok, handled=False)

    controller = Controller(SaveMessages(folder), hostname="127.0.0.1", port=port,
                            tls_context=context, require_starttls=True,
                            authenticator=authenticate, auth_required=True)
    controller.start()
    print("listening on 127.0.0.1:%d" % port, flush=True)
    try:
        while True:
            time.sleep(3600)
    finally:
        controller.stop()


if __name__ == "__main__":
    main()
