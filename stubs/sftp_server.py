# Stand-in for the update server ftp.update-server.example: an SSH/SFTP server
# (asyncssh) on 127.0.0.1 port 22 that serves the folder given on its command
# line as its root and lets in only the account written in src/Start.cs.
# Usage: /usr/bin/python3 stubs/sftp_server.py SERVER_DIR
import asyncio
import sys

import asyncssh

USER, PASSWORD = "SFTP_USER", "SFTP_PASSWORD"


class Server(asyncssh.SSHServer):
    def begin_auth(self, username):
        return True

    def password_auth_supported(self):
        return True

    def validate_password(self, username, password):
        return username == USER and password == PASSWORD


class RootedSFTPServer(asyncssh.SFTPServer):
    def __init__(self, chan):
        super().__init__(chan, chroot=sys.argv[1].encode())


async def main():
    await asyncssh.listen("127.0.0.1", 22, server_factory=Server, reuse_address=True,
                          server_host_keys=[asyncssh.generate_private_key("ssh-ed25519")],
                          sftp_factory=RootedSFTPServer)
    print("SFTP stand-in listens on 127.0.0.1:22, root " + sys.argv[1], flush=True)
    await asyncio.Future()


asyncio.run(main())
