#!/usr/bin/python3
"""Stand-in for the mail servers that the site's code names (smtp.gmail.com, smtp.mail.ru), which these
machines cannot reach: an SMTP server on 127.0.0.1 with STARTTLS that saves each message it receives
as a .eml file in a folder. Usage: smtp_server.py PORT FOLDER CERT KEY"""
import pathlib, ssl, sys, threading, time, warnings

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult


class SaveToFolder:
    def __init__(self, folder):
        self.folder = pathlib.Path(folder)
        self.folder.mkdir(parents=True, exist_ok=True)

    async def handle_DATA(self, server, session, envelope):
        (self.folder / f'{time.time_ns()}.eml').write_bytes(envelope.original_content)
        return '250 Message accepted'


# The site logs in with the credentials in its code; a local catcher takes any.
def accept_any_login(server, session, envelope, mechanism, auth_data):
    return AuthResult(success=True)


def main():
    port, folder, cert, key = sys.argv[1:5]
    context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
    context.load_cert_chain(cert, key)
    # Mono's SmtpClient speaks TLS 1.0 only, which OpenSSL 3 refuses at its default security level
    warnings.simplefilter('ignore', DeprecationWarning)
    context.minimum_version = ssl.TLSVersion.TLSv1
    context.set_ciphers('DEFAULT:@SECLEVEL=0')
    controller = Controller(SaveToFolder(folder), hostname='127.0.0.1', port=int(port), tls_context=context,
                            authenticator=accept_any_login)
    controller.start()
    threading.Event().wait()


if __name__ == '__main__':
    main()
