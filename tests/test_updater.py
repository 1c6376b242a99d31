import os
import shutil
import subprocess
import sys
import time

import pytest

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
BUILD = os.path.join(ROOT, "src", "bin", "Release", "net48")
STARTED = "Anwendung.exe wurde gestartet"
DAY = 24 * 3600


@pytest.fixture
def server(tmp_path):
    """The stand-in update server on a fresh root; yields the folder it serves
    as /ACCOUNT_FOLDER/Anwendung/."""
    folder = tmp_path / "server" / "ACCOUNT_FOLDER" / "Anwendung"
    folder.mkdir(parents=True)
    proc = subprocess.Popen([sys.executable, "-W", "ignore", os.path.join(ROOT, "stubs", "sftp_server.py"),
                             str(tmp_path / "server")], stdout=subprocess.PIPE, text=True)
    assert "listens" in proc.stdout.readline()
    yield folder
    os.kill(proc.pid, 9)
    proc.wait()


def make_app(tmp_path, *mains):
    """A fresh folder holding the build output and the stand-in main application under each name."""
    app = tmp_path / "app"
    shutil.copytree(BUILD, app)
    for name in mains:
        shutil.copy(os.path.join(ROOT, "stubs", "bin", "Anwendung.exe"), app / name)
    return app


def write(path, data, age_days):
    path.write_bytes(data)
    stamp = time.time() - age_days * DAY
    os.utime(path, (stamp, stamp))


def snapshot(folder):
    return {p: (p.read_bytes(), p.stat().st_mtime) for p in folder.rglob("*") if p.is_file()}


def run(app, close_box=False, command=("mono", "SFTP.exe")):
    """Runs the updater in app; with close_box, waits for the error box's OK button and presses it.
    Returns its output."""
    proc = subprocess.Popen(command, cwd=app, env=dict(os.environ, MONO_IOMAP="all"),
                            stdout=subprocess.PIPE, text=True)
    try:
        if close_box:
            deadline = time.time() + 60
            while True:
                windows = subprocess.run(["xdotool", "search", "--name", "^OK$"],
                                         capture_output=True, text=True).stdout.split()
                if windows:
                    break
                if proc.poll() is not None or time.time() > deadline:
                    pytest.fail("no error box came")
                time.sleep(0.5)
            time.sleep(1)
            subprocess.run(["xdotool", "key", "--window", windows[0], "Return"], check=True)
        return proc.communicate(timeout=60)[0]
    finally:
        proc.kill()


def test_update_downloads_changed_files_creates_folders_and_starts(server, tmp_path):
    app = make_app(tmp_path, "Anwendung.exe")
    write(server / "neu.txt", b"neue Datei", 0)
    write(server / "groesse.txt", b"laenger auf dem Server", 2)
    write(app / "groesse.txt", b"kurz", 1)
    write(server / "neuer.txt", b"Server", 0)
    write(app / "neuer.txt", b"lokal!", 1)
    write(server / "aelter.txt", b"Server", 2)
    write(app / "aelter.txt", b"lokal!", 1)
    write(server / "SFTP.exe", b"neues Programm", 0)
    (server / ".einstellungen").mkdir()
    for old in ("Updater.exe", "DLUpdater.exe", "DLFTP.exe"):
        write(app / old, b"alt", 1)
    own = (app / "SFTP.exe").read_bytes()

    out = run(app)

    for name in ("neu.txt", "groesse.txt", "neuer.txt"):
        assert (app / name).read_bytes() == (server / name).read_bytes()
    assert (app / "aelter.txt").read_bytes() == b"lokal!"
    assert (app / "DLSFTP.exe").read_bytes() == b"neues Programm"
    assert (app / "SFTP.exe").read_bytes() == own
    assert (app / "Daten" / ".einstellungen").is_dir()
    for old in ("Updater.exe", "DLUpdater.exe", "DLFTP.exe"):
        assert not (app / old).exists()
    assert out.count(STARTED) == 1


def test_nothing_to_do_changes_nothing_and_starts(server, tmp_path):
    app = make_app(tmp_path, "Anwendung.exe")
    for name, data in (("a.txt", b"eins"), ("b.txt", b"zwei")):
        write(server / name, data, 2)
        write(app / name, data, 1)
    before = snapshot(app)

    out = run(app)

    assert snapshot(app) == before
    assert STARTED in out


@pytest.mark.parametrize("mains", [(), ("Anwendung.exe", "Zweite.exe")], ids=["none", "two"])
def test_no_or_two_main_applications_show_error_and_end(server, tmp_path, mains):
    app = make_app(tmp_path, *mains)
    write(server / "neu.txt", b"neue Datei", 0)

    out = run(app, close_box=True)

    assert not (app / "neu.txt").exists()
    assert STARTED not in out


def test_update_server_not_answering_shows_error_and_ends(server, tmp_path):
    app = make_app(tmp_path, "Anwendung.exe")
    write(server / "neu.txt", b"neue Datei", 0)

    out = run(app, close_box=True, command=(
        "unshare", "-n", "sh", "-c",
        "ip link set lo up; sysctl -qw net.ipv4.icmp_echo_ignore_all=1; exec mono SFTP.exe"))

    assert not (app / "neu.txt").exists()
    assert STARTED not in out


def test_sftp_not_answering_shows_error_and_ends(tmp_path):
    app = make_app(tmp_path, "Anwendung.exe")

    out = run(app, close_box=True)

    assert STARTED not in out


def test_failed_download_shows_error_and_ends(server, tmp_path):
    app = make_app(tmp_path, "Anwendung.exe")
    (server / "fehlt.txt").symlink_to("nirgends")

    out = run(app, close_box=True)

    assert STARTED not in out
