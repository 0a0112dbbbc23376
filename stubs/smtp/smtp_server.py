#!/usr/bin/python3
"""Stand-in for the mail servers that the site's code names (smtp.gmail.com, smtp.mail.ru), which these
machines cannot reach: an SMTP server on 127.0.0.1 with STARTTLS that saves each message it receives
as a .eml file in a folder. Usage: smtp_server.py PORT FOLDER CERT KEY"""
import pathlib, ssl, sys, threading, time

from aiosmtpd.controller import Controller


class SaveToFolder:
    def __init__(self, folder):
        self.folder = pathlib.Path(folder)
        self.folder.mkdir(parents=True, exist_ok=True)

    async def handle_DATA(self, server, session, envelope):
        (self.folder / f'{time.time_ns()}.eml').write_bytes(envelope.original_content)
        return '250 Message accepted'


def main():
    port, folder, cert, key = sys.argv[1:5]
    context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
    context.load_cert_chain(cert, key)
    controller = Controller(SaveToFolder(folder), hostname='127.0.0.1', port=int(port), tls_context=context)
    controller.start()
    threading.Event().wait()


if __name__ == '__main__':
    main()
