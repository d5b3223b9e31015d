/*
 * Stand-in for the sensor evaluation board (a device). It opens a pseudo-terminal in raw mode,
 * prints the path to hand to the sensor program, keeps the 14 register values and answers the
 * Board protocol over it, one report (report ID 0, the frame, zero padding) at a time:
 *   F1 09 (read specific register): F1 09 05 id value[4, most significant first] CRC
 *   F1 0A / F1 0B (write specific register / MTP): stores the value and sends the frame back
 *   anything else: no reply.
 * Every answer is computed from the frame it got, with the Modbus CRC16 (low byte first).
 * Usage: kthboard [14 initial register values]; after each write it prints "reg ID = VALUE".
 */
#define _XOPEN_SOURCE 600
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <unistd.h>

#define REPORT_LENGTH 65
#define REG_COUNT 14

static unsigned regs[REG_COUNT] = { 0, 0, 0, 0, 0, 0, 1023, 0, 0, 7, 0, 0, 24, 136 };

static unsigned crc16(const unsigned char *data, int len)
{
    unsigned crc = 0xFFFF;
    for (int i = 0; i < len; i++) {
        crc ^= data[i];
        for (int b = 0; b < 8; b++)
            crc = (crc & 1) ? (crc >> 1) ^ 0xA001 : crc >> 1;
    }
    return crc;
}

static int read_full(int fd, unsigned char *buf, int len)
{
    int got = 0;
    while (got < len) {
        int n = read(fd, buf + got, len - got);
        if (n <= 0) return 0;
        got += n;
    }
    return 1;
}

static void reply(int fd, const unsigned char *frame, int len)
{
    unsigned char report[REPORT_LENGTH] = { 0 };
    memcpy(report + 1, frame, len);
    unsigned crc = crc16(frame, len);
    report[1 + len] = crc & 0xFF;
    report[2 + len] = crc >> 8;
    if (write(fd, report, sizeof report) != sizeof report) perror("write");
}

int main(int argc, char **argv)
{
    for (int i = 1; i < argc && i <= REG_COUNT; i++) regs[i - 1] = strtoul(argv[i], NULL, 0);
    int master = posix_openpt(O_RDWR | O_NOCTTY);
    if (master < 0 || grantpt(master) || unlockpt(master)) { perror("pty"); return 1; }
    const char *path = ptsname(master);
    /* The slave stays open here too, so its raw settings hold while the program opens it. */
    int slave = open(path, O_RDWR | O_NOCTTY);
    struct termios tio;
    tcgetattr(slave, &tio);
    cfmakeraw(&tio);
    tio.c_cc[VMIN] = REPORT_LENGTH; /* a read returns whole reports */
    tio.c_cc[VTIME] = 0;
    tcsetattr(slave, TCSANOW, &tio);
    printf("%s\n", path);
    fflush(stdout);

    unsigned char report[REPORT_LENGTH];
    while (read_full(master, report, REPORT_LENGTH)) {
        unsigned char *frame = report + 1;
        int len = frame[2];
        if (len + 5 > REPORT_LENGTH - 1) continue;
        unsigned crc = crc16(frame, 3 + len);
        if (frame[3 + len] != (crc & 0xFF) || frame[4 + len] != (crc >> 8)) continue;
        if (frame[0] != 0xF1 || len < 1 || frame[3] >= REG_COUNT) continue;
        int id = frame[3];
        if (frame[1] == 0x09) {
            unsigned char out[8] = { 0xF1, 0x09, 0x05, (unsigned char)id,
                (unsigned char)(regs[id] >> 24), (unsigned char)(regs[id] >> 16),
                (unsigned char)(regs[id] >> 8), (unsigned char)regs[id] };
            reply(master, out, sizeof out);
        } else if ((frame[1] == 0x0A || frame[1] == 0x0B) && len == 5) {
            regs[id] = ((unsigned)frame[4] << 24) | ((unsigned)frame[5] << 16) | ((unsigned)frame[6] << 8) | frame[7];
            unsigned char out[8] = { 0xF1, frame[1], 0x05, (unsigned char)id,
                frame[4], frame[5], frame[6], frame[7] };
            reply(master, out, sizeof out);
            printf("reg %d = %u\n", id, regs[id]);
            fflush(stdout);
        }
    }
    close(slave);
    return 0;
}
