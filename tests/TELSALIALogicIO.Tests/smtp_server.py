# SMTP server for the tests (Debian package python3-aiosmtpd): python3 smtp_server.py PORT FOLDER.
# It accepts any login without TLS and writes each message to FOLDER as N.eml, with the envelope
# recipients and the login in X- headers before the message. It runs until its input closes.
import os
import sys
from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult


class Store:
    count = 0

    async def handle_DATA(self, server, session, envelope):
        auth = session.auth_data
        login = '' if auth is None else (auth.login + b':' + auth.password).decode('utf-8')
        Store.count += 1
        with open(os.path.join(sys.argv[2], '%d.eml' % Store.count), 'wb') as f:
            f.write(('X-RcptTo: %s\r\nX-Auth: %s\r\n' % (', '.join(envelope.rcpt_tos), login)).encode('utf-8'))
            f.write(envelope.original_content)
        return '250 OK'


controller = Controller(Store(), hostname='127.0.0.1', port=int(sys.argv[1]),
                        authenticator=lambda server, session, envelope, mechanism, data: AuthResult(success=True, auth_data=data), auth_require_tls=False)
controller.start()
print('ready', flush=True)
sys.stdin.read()
controller.stop()
