/* Stand-in for the host terminal Jallazo.App.v2 that pushes condition sets to CombCondApp.
 * Build it into the program's output folder under that exact name and start it from there, so
 * that CombCondApp (started from the same folder) finds it by process name:
 *   gcc -O2 -o <out>/Jallazo.App.v2 stubs/HostTerminal/host.c; cd <out>; ./Jallazo.App.v2 <sets.json>
 * It maps SMMessage_<pid>.dat (1 MiB, four 256 KiB regions of [int32 seq][int32 len][UTF-8 JSON]),
 * writes the JSON array of condition sets read from the file into region 0, then prints every
 * result CombCondApp writes back to region 1 (stock set) and region 2 (futures set) until
 * interrupted, when it removes the file. */
#include <fcntl.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <unistd.h>

#define CAPACITY (1 << 20)
#define REGION (CAPACITY / 4)

static volatile sig_atomic_t running = 1;
static void stop(int sig) { (void)sig; running = 0; }

int main(int argc, char **argv)
{
    if (argc < 2) { fprintf(stderr, "usage: %s <condition sets .json>\n", argv[0]); return 2; }
    FILE *in = fopen(argv[1], "rb");
    if (!in) { perror(argv[1]); return 1; }
    char *sets = malloc(REGION);
    size_t len = fread(sets, 1, REGION - 8, in);
    fclose(in);

    char path[64];
    snprintf(path, sizeof path, "SMMessage_%d.dat", (int)getpid());
    int fd = open(path, O_RDWR | O_CREAT | O_TRUNC, 0644);
    if (fd < 0 || ftruncate(fd, CAPACITY) != 0) { perror(path); return 1; }
    char *mem = mmap(NULL, CAPACITY, PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
    if (mem == MAP_FAILED) { perror("mmap"); return 1; }

    int32_t n = (int32_t)len;
    memcpy(mem + 4, &n, 4);
    memcpy(mem + 8, sets, len);
    __sync_synchronize();
    int32_t seq = 1;
    memcpy(mem, &seq, 4);
    printf("Jallazo.App.v2 pid %d: wrote %d bytes of condition sets from %s to %s\n", (int)getpid(), n, argv[1], path);
    fflush(stdout);

    signal(SIGINT, stop);
    signal(SIGTERM, stop);
    signal(SIGHUP, stop);
    int32_t seen[3] = {0, 0, 0};
    const char *names[3] = {"", "stock", "futures"};
    while (running) {
        for (int r = 1; r <= 2; r++) {
            char *at = mem + (size_t)r * REGION;
            int32_t s, l;
            memcpy(&s, at, 4);
            if (s == seen[r]) continue;
            seen[r] = s;
            memcpy(&l, at + 4, 4);
            if (l < 0 || l > REGION - 8) continue;
            printf("result %s #%d: %.*s\n", names[r], s, (int)l, at + 8);
            fflush(stdout);
        }
        usleep(200000);
    }
    munmap(mem, CAPACITY);
    close(fd);
    unlink(path);
    return 0;
}
