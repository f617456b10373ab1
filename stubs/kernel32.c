/*
 * kernel32.c - a stand-in for the Win32 serial calls of kernel32.dll that
 * src/linka.cs declares, and for the EPIS unit behind them.  Linux only: Mono
 * loads this library (libkernel32.so) instead of kernel32.dll through a dllmap.
 * It is not the real unit: a port named "COM..." opens a plain simulated unit
 * that answers the commands Ebios sends from its own state, which lives in
 * static variables while the process runs.  EPIS_TYP=236 selects a type 236
 * unit; anything else, or nothing, a type 245.
 *
 * Build: gcc -shared -fPIC -O2 -o libkernel32.so stubs/kernel32.c
 */
#include <stdlib.h>
#include <string.h>

/* The unit's sensors and fixed texts: the only values not written by the host. */
#define TEMPERATURE        23       /* thermometer reading, degrees C */
#define LOWER_LIMIT_START  5        /* thermometer lower limit at start */
#define AD_VALUE           0x0800   /* A/D converter reading */
#define IBIS_VERSION       "EPIS-T 1.0"
/* Content of the Modbus file records (function 20), the same on every slave. */
#define MODBUS_FILE_WORD(file, rec) ((file) * 0x100 + ((rec) & 0xFF))

/* Link characters, as in Linka. */
enum { SYN = 22, DLE = 16, ETX = 3, ACK = 48, PACK = 0xA5 };

#define HANDLE          1
#define INVALID_HANDLE  0xFFFFFFFFu
#define CTS_ON          0x10
#define SETRTS          3
#define MAXPAY          8292     /* Linka's buffer: the longest payload either way */

#define CHIPS245        128
#define CHIP245         (128 * 1024L)
#define PAGES236        256
#define PAGE236         (16 * 1024L)
#define PAGES_PER_CHIP236 16     /* a 236 chip is 256 KiB */
#define EEPROM_SIZE     512
#define MONITOR_SIZE    65536
#define DISPLAY_CELLS   1024
#define MB_SLAVES       3        /* Modbus addresses 1, 2 and 7 */
#define MB_REGS         1024
#define MB_FILES        4
#define MB_RECORDS      512

/* ---- the unit's state ---- */

/* Type 245: 128 chips of 128 KiB.  Type 236 uses the first 4 MiB as 256 pages of 16 KiB. */
static unsigned char chips[CHIPS245 * CHIP245];
static unsigned char eeprom[EEPROM_SIZE];
static unsigned char monitor[MONITOR_SIZE];
static int memory_ready;                 /* chips, EEPROM and monitor erased once */
static int type236;

static unsigned short io_ports[65536];
static unsigned char program_memory[65536][3];
static struct { unsigned page, addr, value; } display[DISPLAY_CELLS];
static int display_used, display_next;
static unsigned char pot_register[256][4], pot_channel[256][16];
static signed char lower_limit = LOWER_LIMIT_START;
static unsigned char shift_register;
static struct { int on; unsigned char source, target; } route;
static struct { int on; unsigned char freq; } sine;
static unsigned char announcer[7];
static unsigned short modbus_regs[MB_SLAVES][MB_REGS];
static int ibis_line = -1, ibis_dest = -1;  /* -1: not received since the port opened */

/* ---- the link: frame parser and reply queue ---- */

enum { WAIT_SYN, HEAD_DLE, HEAD_CMD, DATA, DATA_DLE, CRC_HI, CRC_LO };

static int port_open;
static int state = WAIT_SYN;
static unsigned char frame[MAXPAY + 8];  /* 8 zero bytes follow a frame, see execute() */
static int frame_len;
static unsigned short crc, crc_received;
static unsigned char outq[2 * MAXPAY + 16];
static int out_head, out_tail;

static long least(long a, long b)        /* the smaller of a and b, never below 0 */
{
	long m = a < b ? a : b;
	return m < 0 ? 0 : m;
}

/* One step of Linka's CRC-16: poly 0x8005, high bit first. */
static unsigned short crc_step(unsigned short c, unsigned char b)
{
	c ^= (unsigned short)(b << 8);
	for (int i = 0; i < 8; i++)
		c = (c & 0x8000) ? (unsigned short)((c << 1) ^ 0x8005) : (unsigned short)(c << 1);
	return c;
}

static void put(unsigned char b)
{
	if (out_tail < (int)sizeof outq)
		outq[out_tail++] = b;
}

static unsigned short put_crc(unsigned short c, unsigned char b)
{
	put(b);
	return crc_step(c, b);
}

/* Reply frame: SYN, DLE, ACK, data with DLE doubled, DLE, ETX, CRC high, CRC low. */
static void send_reply(const unsigned char *d, int n)
{
	unsigned short c = 0;

	memmove(outq, outq + out_head, (size_t)(out_tail - out_head));
	out_tail -= out_head;
	out_head = 0;
	put(SYN);
	c = put_crc(c, DLE);
	c = put_crc(c, ACK);
	for (int i = 0; i < n; i++) {
		if (d[i] == DLE)
			c = put_crc(c, DLE);
		c = put_crc(c, d[i]);
	}
	c = put_crc(c, DLE);
	c = put_crc(c, ETX);
	put((unsigned char)(c >> 8));
	put((unsigned char)c);
}

/* ---- chip memory ---- */

/* Index into chips[] for a page and offset argument, with the bytes left in that
 * chip (245) or page (236) in *room; -1 when the chip does not exist. */
static long mem_at(unsigned page, unsigned offs, long *room)
{
	if (type236) {
		unsigned o = offs & 0x3FFF;
		*room = PAGE236 - o;
		return (long)(page >> 8) * PAGE236 + o;
	}
	if (page >= CHIPS245)
		return -1;
	*room = CHIP245 - 2L * offs;
	return (long)page * CHIP245 + 2L * offs;
}

static void erase_chip(unsigned chip)
{
	long size = type236 ? PAGES_PER_CHIP236 * PAGE236 : CHIP245;
	long first = (long)chip * size;

	if (first + size <= (type236 ? PAGES236 * PAGE236 : CHIPS245 * CHIP245))
		memset(chips + first, 0xFF, (size_t)size);
}

/* Command 39: 236 sums count bytes; 245 sums count big-endian words.  Wraps at 16 bits. */
static unsigned checksum(unsigned page, unsigned offs, long count)
{
	long room, at = mem_at(page, offs, &room);
	unsigned sum = 0;

	if (at < 0)
		return 0;
	if (type236) {
		count = least(count, room);
		for (long i = 0; i < count; i++)
			sum += chips[at + i];
	} else {
		count = least(count, room / 2);
		for (long i = 0; i < count; i++)
			sum += (unsigned)(chips[at + 2 * i] << 8 | chips[at + 2 * i + 1]);
	}
	return sum & 0xFFFF;
}

/* Display memory cell for (page, addr); created when asked, the oldest reused when full. */
static unsigned *display_cell(unsigned page, unsigned addr, int create)
{
	int i;

	for (i = 0; i < display_used; i++)
		if (display[i].page == page && display[i].addr == addr)
			return &display[i].value;
	if (!create)
		return NULL;
	if (display_used < DISPLAY_CELLS)
		i = display_used++;
	else
		i = display_next++ % DISPLAY_CELLS;
	display[i].page = page;
	display[i].addr = addr;
	return &display[i].value;
}

static unsigned display_read(unsigned page, unsigned addr)
{
	unsigned *v = display_cell(page, addr, 0);
	return v ? *v : 0;
}

/* ---- devices on the unit's UARTs (command 46), see uart_contract.md ---- */

/* IBIS parity: 0x7F xor every byte. */
static unsigned char ibis_parity(const unsigned char *d, int n)
{
	unsigned char p = 0x7F;
	for (int i = 0; i < n; i++)
		p ^= d[i];
	return p;
}

static int ibis_number(const unsigned char *d)   /* three digits, or -1 */
{
	for (int i = 0; i < 3; i++)
		if (d[i] < '0' || d[i] > '9')
			return -1;
	return (d[0] - '0') * 100 + (d[1] - '0') * 10 + (d[2] - '0');
}

static int ibis_panel(unsigned char c)
{
	return c >= '0' && c <= '?';
}

/* Telegram text s of t characters (CR and parity already checked); answer in a. */
static int ibis(const unsigned char *s, int t, unsigned char *a)
{
	int n = 0;

	if (t == 4 && s[0] == 'l' && ibis_number(s + 1) >= 0)
		ibis_line = ibis_number(s + 1);
	else if (t == 4 && s[0] == 'z' && ibis_number(s + 1) >= 0)
		ibis_dest = ibis_number(s + 1);
	else if (t == 2 && s[0] == 'a' && ibis_panel(s[1])) {
		a[n++] = 'a';
		a[n++] = (ibis_line >= 0 && ibis_dest >= 0) ? '0' : '1';
	} else if (t == 3 && s[0] == 'a' && s[1] == 'V' && ibis_panel(s[2])) {
		a[n++] = 'a';
		a[n++] = 'V';
		memcpy(a + n, IBIS_VERSION, strlen(IBIS_VERSION));
		n += (int)strlen(IBIS_VERSION);
	}
	if (n == 0)
		return 0;
	a[n] = '\r';
	a[n + 1] = ibis_parity(a, n + 1);
	return n + 2;
}

/* CRC-16/Modbus: start 0xFFFF, reflected poly 0xA001. */
static unsigned short modbus_crc(const unsigned char *d, int n)
{
	unsigned short c = 0xFFFF;
	for (int i = 0; i < n; i++) {
		c ^= d[i];
		for (int k = 0; k < 8; k++)
			c = (c & 1) ? (unsigned short)((c >> 1) ^ 0xA001) : (unsigned short)(c >> 1);
	}
	return c;
}

static int modbus_done(unsigned char *a, int n)   /* append the CRC, low byte first */
{
	unsigned short c = modbus_crc(a, n);
	a[n] = (unsigned char)c;
	a[n + 1] = (unsigned char)(c >> 8);
	return n + 2;
}

static int modbus_error(unsigned char *a, int code)
{
	a[1] |= 0x80;
	a[2] = (unsigned char)code;
	return modbus_done(a, 3);
}

static int modbus(const unsigned char *q, int n, unsigned char *a)
{
	int s = q[0] == 1 ? 0 : q[0] == 2 ? 1 : q[0] == 7 ? 2 : -1;
	unsigned short *reg;
	unsigned start, count, file, w;

	/* A good CRC over the whole request, its own CRC included, leaves 0. */
	if (n < 4 || s < 0 || modbus_crc(q, n) != 0)
		return 0;
	reg = modbus_regs[s];
	start = (unsigned)(q[2] << 8 | q[3]);
	count = (unsigned)(q[4] << 8 | q[5]);
	a[0] = q[0];
	a[1] = q[1];
	switch (q[1]) {
	case 3:             /* read holding registers */
		if (n != 8 || count < 1 || count > 125 || start + count > MB_REGS)
			return modbus_error(a, 2);
		a[2] = (unsigned char)(2 * count);
		for (unsigned i = 0; i < count; i++) {
			a[3 + 2 * i] = (unsigned char)(reg[start + i] >> 8);
			a[4 + 2 * i] = (unsigned char)reg[start + i];
		}
		return modbus_done(a, 3 + 2 * (int)count);
	case 6:             /* write single register: echo */
		if (n != 8 || start >= MB_REGS)
			return modbus_error(a, 2);
		reg[start] = (unsigned short)count;
		memcpy(a, q, 6);
		return modbus_done(a, 6);
	case 16:            /* write multiple registers */
		if (count < 1 || count > 123 || q[6] != 2 * count || n != 9 + 2 * (int)count
		    || start + count > MB_REGS)
			return modbus_error(a, 2);
		for (unsigned i = 0; i < count; i++)
			reg[start + i] = (unsigned short)(q[7 + 2 * i] << 8 | q[8 + 2 * i]);
		memcpy(a, q, 6);
		return modbus_done(a, 6);
	case 20:            /* read file record: one sub-request */
		file = (unsigned)(q[4] << 8 | q[5]);
		start = (unsigned)(q[6] << 8 | q[7]);
		count = (unsigned)(q[8] << 8 | q[9]);
		if (n != 12 || q[2] != 7 || q[3] != 6 || file < 1 || file > MB_FILES
		    || count < 1 || count > 125 || start + count > MB_RECORDS)
			return modbus_error(a, 2);
		a[2] = (unsigned char)(2 + 2 * count);
		a[3] = (unsigned char)(1 + 2 * count);
		a[4] = 6;
		for (unsigned i = 0; i < count; i++) {
			w = MODBUS_FILE_WORD(file, start + i);
			a[5 + 2 * i] = (unsigned char)(w >> 8);
			a[6 + 2 * i] = (unsigned char)w;
		}
		return modbus_done(a, 5 + 2 * (int)count);
	default:
		return modbus_error(a, 1);
	}
}

/* The device is told by the request: text, CR and a good parity is IBIS, the rest Modbus. */
static int uart(const unsigned char *q, int n, unsigned char *a)
{
	if (n >= 2 && q[n - 2] == '\r' && ibis_parity(q, n - 1) == q[n - 1])
		return ibis(q, n - 2, a);
	return modbus(q, n, a);
}

/* ---- unit commands ---- */

/* Runs one request payload p of n bytes; r gets the reply, whose length is returned
 * (0: no reply).  p is followed by at least 8 zero bytes, so p[1..7] can be read
 * whatever n is. */
static int command(const unsigned char *p, int n, unsigned char *r)
{
	unsigned a = (unsigned)(p[1] | p[2] << 8);   /* the usual little-endian argument */
	unsigned offs = (unsigned)(p[3] | p[4] << 8);
	unsigned count = (unsigned)(p[5] | p[6] << 8);
	unsigned d = (unsigned)(p[2] | p[3] << 8);   /* display address after a 245 page */
	unsigned m = (unsigned)(p[1] << 8 | p[3]);  /* monitor address, commands 50 and 51 */
	unsigned v;
	long at, room, k;
	int len = 1;

	r[0] = PACK;
	switch (p[0]) {
	case 1:
		if (n == 6) {           /* PmWrite: address high, low, 3 bytes */
			memcpy(program_memory[p[1] << 8 | p[2]], p + 3, 3);
		} else {                /* IORead */
			r[1] = (unsigned char)io_ports[a];
			r[2] = (unsigned char)(io_ports[a] >> 8);
			len = 3;
		}
		break;
	case 2:                         /* IOWrite (DmWrite1 looks the same) */
		io_ports[a] = (unsigned short)(p[3] | p[4] << 8);
		break;
	case 3:
		erase_chip(p[1]);
		break;
	case 4:
		if (n == 3)             /* Go: the unit runs its program and does not answer */
			return 0;
		at = mem_at(a, offs, &room);
		if (at >= 0)
			memcpy(chips + at, p + 7, (size_t)least(least(count, n - 7), room));
		break;
	case 5:
		at = mem_at(a, offs, &room);
		if (at >= 0) {
			k = least(least(count, MAXPAY - 1), room);
			memcpy(r + 1, chips + at, (size_t)k);
			len += (int)k;
		}
		break;
	case 6:                         /* Propoj: source, target */
		route.on = 1;
		route.source = p[1];
		route.target = p[2];
		break;
	case 7:                         /* Rozpoj */
		route.on = 0;
		break;
	case 8:                         /* SinusOn: frequency index */
		sine.on = 1;
		sine.freq = p[1];
		break;
	case 9:                         /* SinusOff */
		sine.on = 0;
		break;
	case 14:                        /* value register into channel */
		pot_channel[p[1]][p[2] & 0x0F] = pot_register[p[1]][(p[2] & 0x0F) >> 2];
		break;
	case 15:
		pot_register[p[1]][(p[2] >> 2) & 3] = p[3];
		break;
	case 16:
		r[len++] = pot_channel[p[1]][p[2] & 0x0F];
		break;
	case 19:
		r[len++] = TEMPERATURE;
		break;
	case 21:
		r[len++] = (unsigned char)lower_limit;
		break;
	case 23:
		lower_limit = (signed char)p[1];
		break;
	case 26:                        /* WriteSR: no reply */
		shift_register = p[1];
		return 0;
	case 28:
		eeprom[a % EEPROM_SIZE] = p[3];
		break;
	case 29:
		r[len++] = eeprom[a % EEPROM_SIZE];
		break;
	case 30:                        /* 236: address; 245: page, address */
		v = n == 3 ? display_read(0, a) : display_read(p[1], d);
		r[len++] = (unsigned char)v;
		r[len++] = (unsigned char)(v >> 8);
		break;
	case 31:
		if (n == 5)             /* data low, high in p[3], p[4] */
			*display_cell(0, a, 1) = offs;
		else
			*display_cell(p[1], d, 1) = (unsigned)(p[4] | p[5] << 8);
		break;
	case 34:                        /* MemIdent: type 0x8917 */
		r[len++] = 0x89;
		r[len++] = 0x17;
		break;
	case 39:
		v = checksum(a, offs, count);
		r[len++] = (unsigned char)v;
		r[len++] = (unsigned char)(v >> 8);
		break;
	case 43:
		r[len++] = AD_VALUE & 0xFF;
		r[len++] = AD_VALUE >> 8;
		break;
	case 46:                        /* [46, com, timer, n, n bytes] -> PACK, len lo, hi, data */
		k = uart(p + 4, (int)least(p[3], n - 4), r + 3);
		r[1] = (unsigned char)k;
		r[2] = (unsigned char)(k >> 8);
		len = 3 + (int)k;
		break;
	case 50:
		memcpy(monitor + m, p + 7, (size_t)least(least(p[5], n - 7), MONITOR_SIZE - m));
		break;
	case 51:
		k = least(p[5], MONITOR_SIZE - m);
		memcpy(r + 1, monitor + m, (size_t)k);
		len += (int)k;
		break;
	case 0x65:                      /* what the last 0x66 sent */
		memcpy(r + 1, announcer, sizeof announcer);
		len += (int)sizeof announcer;
		break;
	case 0x66:                      /* [0x66, 3, 6 bytes]: kept, no reply */
		memcpy(announcer, p + 1, sizeof announcer);
		return 0;
	default:                        /* 0 alive, 24, 25, 35, 45 and unknown: PACK */
		break;
	}
	return len;
}

static void execute(void)
{
	static unsigned char reply[MAXPAY];
	int n;

	memset(frame + frame_len, 0, 8);
	n = command(frame, frame_len, reply);
	if (n > 0)
		send_reply(reply, n);
}

static void keep(unsigned char b)
{
	if (frame_len < MAXPAY)
		frame[frame_len++] = b;
	else
		state = WAIT_SYN;       /* too long: dropped */
}

/* Request frame: SYN, DLE, 0, data with DLE doubled, DLE, ETX, CRC high, CRC low. */
static void unit_byte(unsigned char b)
{
	switch (state) {
	case WAIT_SYN:
		if (b == SYN) {
			state = HEAD_DLE;
			crc = 0;
			frame_len = 0;
		}
		return;
	case HEAD_DLE:
		state = b == DLE ? HEAD_CMD : WAIT_SYN;
		break;
	case HEAD_CMD:
		state = DATA;
		break;
	case DATA:
		if (b == DLE)
			state = DATA_DLE;
		else
			keep(b);
		break;
	case DATA_DLE:
		if (b == DLE) {
			state = DATA;
			keep(b);
		} else {
			state = b == ETX ? CRC_HI : WAIT_SYN;
		}
		break;
	case CRC_HI:
		crc_received = (unsigned short)(b << 8);
		state = CRC_LO;
		return;
	case CRC_LO:
		state = WAIT_SYN;
		if ((crc_received | b) == crc && frame_len > 0)
			execute();
		return;
	}
	crc = crc_step(crc, b);
}

/* ---- the exported Win32 calls ---- */

static int is_open(int h)
{
	return port_open && h == HANDLE;
}

unsigned int CreateFile(const char *name, unsigned a, unsigned b, unsigned c,
			unsigned d, unsigned e, unsigned f)
{
	const char *typ = getenv("EPIS_TYP");

	(void)a; (void)b; (void)c; (void)d; (void)e; (void)f;
	if (name == NULL || strncmp(name, "COM", 3) != 0)
		return INVALID_HANDLE;
	if (!memory_ready) {
		memset(chips, 0xFF, sizeof chips);
		memset(eeprom, 0xFF, sizeof eeprom);
		memset(monitor, 0xFF, sizeof monitor);
		memory_ready = 1;
	}
	type236 = typ != NULL && strcmp(typ, "236") == 0;
	port_open = 1;
	state = WAIT_SYN;
	out_head = out_tail = 0;
	ibis_line = ibis_dest = -1;
	return HANDLE;
}

int CloseHandle(int h)
{
	if (!is_open(h))
		return 0;
	port_open = 0;
	return 1;
}

int ReadFile(int h, unsigned char *buf, int n, int *read, void *overlapped)
{
	int k = 0;

	(void)overlapped;
	if (is_open(h))
		while (k < n && out_head < out_tail)
			buf[k++] = outq[out_head++];
	if (out_head == out_tail)
		out_head = out_tail = 0;
	if (read != NULL)
		*read = k;
	return is_open(h);
}

int WriteFile(int h, const unsigned char *buf, int n, int *written, void *overlapped)
{
	(void)overlapped;
	if (!is_open(h))
		return 0;
	for (int i = 0; i < n; i++)
		unit_byte(buf[i]);
	if (written != NULL)
		*written = n;
	return 1;
}

int GetCommState(int h, void *dcb) { (void)dcb; return is_open(h); }
int SetCommState(int h, void *dcb) { (void)dcb; return is_open(h); }
int SetCommTimeouts(int h, void *timeouts) { (void)h; (void)timeouts; return 1; }
unsigned BuildCommDCB(const char *def, void *dcb) { (void)def; (void)dcb; return 1; }
int GetLastError(void) { return 0; }

int GetCommModemStatus(int h, int *status)
{
	(void)h;
	if (status != NULL)
		*status = CTS_ON;
	return 1;
}

/* Raising RTS is the connect request: the unit answers one bare ACK. */
int EscapeCommFunction(int h, unsigned int f)
{
	if (f == SETRTS && is_open(h))
		put(ACK);
	return 1;
}
