#!/usr/bin/env python3
"""Stand-in for an Android phone, which can't be had here.

It speaks adb's device protocol over TCP on 127.0.0.1, so that Debian's adb attaches it with
`adb connect 127.0.0.1:PORT` and `adb devices` and `adb install` work against it. Pushed files are
kept under FOLDER. `pm install` accepts a zip holding AndroidManifest.xml by copying it to
FOLDER/data/app/ and answering "Success"; anything else gets "Failure [INSTALL_PARSE_FAILED_NOT_APK]".

Usage: adbdevice.py PORT FOLDER
"""
import os
import shlex
import shutil
import socket
import socketserver
import struct
import sys
import zipfile

CNXN, OPEN, OKAY, WRTE, CLSE = (struct.unpack("<I", c)[0] for c in (b"CNXN", b"OPEN", b"OKAY", b"WRTE", b"CLSE"))
BANNER = b"device::ro.product.name=x;ro.product.model=x;ro.product.device=x;features=shell_v2"
MAX_DATA = 256 * 1024
FOLDER = None


def local_path(device_path):
    return os.path.join(FOLDER, device_path.lstrip("/"))


def run_shell(command):
    """Runs the few commands adb install needs; gives (output, exit code)."""
    words = [w for w in shlex.split(command) if not w.startswith("<")]
    if words[:2] == ["pm", "install"]:
        apk = local_path(words[-1])
        try:
            ok = zipfile.is_zipfile(apk) and "AndroidManifest.xml" in zipfile.ZipFile(apk).namelist()
        except OSError:
            ok = False
        if not ok:
            return b"Failure [INSTALL_PARSE_FAILED_NOT_APK]\n", 1
        os.makedirs(local_path("/data/app"), exist_ok=True)
        shutil.copy(apk, local_path("/data/app/" + os.path.basename(apk)))
        return b"Success\n", 0
    if words[:1] == ["rm"]:
        for word in words[1:]:
            if not word.startswith("-") and os.path.isfile(local_path(word)):
                os.remove(local_path(word))
        return b"", 0
    return ("/system/bin/sh: %s: not found\n" % words[0]).encode(), 127


class Stream:
    """One service the host opened. Each WRTE of ours waits for the host's OKAY before the next."""

    def __init__(self, device, own_id, host_id, sync):
        self.device, self.own_id, self.host_id, self.sync = device, own_id, host_id, sync
        self.queue, self.ready, self.buffer, self.file = [], True, b"", None

    def put(self, data):
        """Queues data to send; None closes the stream."""
        self.queue.append(data)
        self.flush()

    def flush(self):
        while self.ready and self.queue:
            data = self.queue.pop(0)
            if data is None:
                self.device.send(CLSE, self.own_id, self.host_id)
                self.device.streams.pop(self.own_id, None)
                return
            self.device.send(WRTE, self.own_id, self.host_id, data)
            self.ready = False

    def acknowledged(self):
        self.ready = True
        self.flush()

    def receive(self, data):
        """sync: requests, each a 4-byte id and a 4-byte length; the host's shell input is ignored."""
        if not self.sync:
            return
        self.buffer += data
        while len(self.buffer) >= 8:
            request, length = self.buffer[:4], struct.unpack("<I", self.buffer[4:8])[0]
            size = 8 if request in (b"DONE", b"QUIT") else 8 + length
            if len(self.buffer) < size:
                return
            body, self.buffer = self.buffer[8:size], self.buffer[size:]
            if request == b"STAT":
                path = local_path(body.decode())
                st = os.stat(path) if os.path.exists(path) else None
                self.put(b"STAT" + struct.pack("<3I", *((st.st_mode, st.st_size, int(st.st_mtime)) if st else (0, 0, 0))))
            elif request == b"SEND":
                path = local_path(body.decode().rsplit(",", 1)[0])
                os.makedirs(os.path.dirname(path), exist_ok=True)
                self.file = open(path, "wb")
            elif request == b"DATA":
                self.file.write(body)
            elif request == b"DONE":
                self.file.close()
                self.put(b"OKAY" + struct.pack("<I", 0))
            elif request == b"QUIT":
                self.put(None)


class Device(socketserver.BaseRequestHandler):
    def setup(self):
        self.request.setsockopt(socket.IPPROTO_TCP, socket.TCP_NODELAY, 1)
        self.streams, self.next_id = {}, 1

    def send(self, command, arg0, arg1, data=b""):
        header = struct.pack("<6I", command, arg0, arg1, len(data), sum(data) & 0xFFFFFFFF, command ^ 0xFFFFFFFF)
        self.request.sendall(header + data)

    def read(self, size):
        data = b""
        while len(data) < size:
            chunk = self.request.recv(size - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def handle(self):
        while True:
            header = self.read(24)
            if header is None:
                return
            command, arg0, arg1, length = struct.unpack("<4I", header[:16])
            data = self.read(length) if length else b""
            if data is None:
                return
            if command == CNXN:
                self.send(CNXN, 0x01000001, MAX_DATA, BANNER)
            elif command == OPEN:
                self.open(arg0, data.rstrip(b"\0").decode())
            elif command == WRTE and arg1 in self.streams:
                self.send(OKAY, arg1, arg0)
                self.streams[arg1].receive(data)
            elif command == OKAY and arg1 in self.streams:
                self.streams[arg1].acknowledged()
            elif command == CLSE:
                self.streams.pop(arg1, None)

    def open(self, host_id, service):
        own_id, self.next_id = self.next_id, self.next_id + 1
        if not service.startswith(("sync:", "shell")):
            self.send(CLSE, 0, host_id)
            return
        stream = self.streams[own_id] = Stream(self, own_id, host_id, service.startswith("sync:"))
        self.send(OKAY, own_id, host_id)
        if service.startswith("shell"):
            options, command = service.split(":", 1)
            output, code = run_shell(command)
            if "v2" in options.split(","):
                # shell v2 packets: id 1 carries output, id 3 the exit code.
                stream.put(b"\x01" + struct.pack("<I", len(output)) + output + b"\x03" + struct.pack("<I", 1) + bytes([code]))
            elif output:
                stream.put(output)
            stream.put(None)


if __name__ == "__main__":
    FOLDER = os.path.abspath(sys.argv[2])
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    socketserver.ThreadingTCPServer(("127.0.0.1", int(sys.argv[1])), Device).serve_forever()
