/*
 * Stand-in for the native Steam client library "SteamNative" that Steam/SteamManaged.cs
 * calls through DllImport. It holds exactly the functions imported there.
 *
 * The program counts as launched by the client (no restart needed), the client and its user
 * statistics start, and the user is signed in. The game language is read from the environment
 * variable STEAM_GAME_LANGUAGE ("english" when unset or empty). Achievements are kept one
 * unlocked name a line in the file steam_achievements.txt in the working directory, and the
 * remote storage is the folder steam_remote_storage in the working directory.
 */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

/* DllImport marshals a bool return as a 4-byte BOOL. */
typedef int BOOL;
#define TRUE 1
#define FALSE 0

#define ACHIEVEMENT_FILE "steam_achievements.txt"
#define ACHIEVEMENT_TEMP "steam_achievements.txt.tmp"
#define REMOTE_FOLDER "steam_remote_storage"
#define LANGUAGE_VARIABLE "STEAM_GAME_LANGUAGE"
#define DEFAULT_LANGUAGE "english"

/* ---- API ---- */

BOOL SteamRestartAppIfNecessary(unsigned int appID)
{
	(void)appID;
	return FALSE;
}

BOOL SteamInit(void)
{
	return TRUE;
}

BOOL SteamShutdown(void)
{
	return TRUE;
}

BOOL SteamRunCallbacks(void)
{
	return TRUE;
}

/* ---- Apps ---- */

const char *SteamGetCurrentGameLanguage(void)
{
	const char *language = getenv(LANGUAGE_VARIABLE);
	if (language == NULL || language[0] == '\0') {
		return DEFAULT_LANGUAGE;
	}
	return language;
}

/* ---- User ---- */

BOOL SteamBLoggedOn(void)
{
	return TRUE;
}

/* ---- UserStats ---- */

BOOL SteamUserStatsInit(void)
{
	return TRUE;
}

/* Reads one line of the achievement file into line (without its newline); FALSE at the end. */
static BOOL read_line(FILE *file, char *line, size_t size)
{
	if (fgets(line, (int)size, file) == NULL) {
		return FALSE;
	}
	line[strcspn(line, "\r\n")] = '\0';
	return TRUE;
}

BOOL SteamGetAchievement(const char *name)
{
	char line[1024];
	BOOL unlocked = FALSE;
	FILE *file = fopen(ACHIEVEMENT_FILE, "r");
	if (file == NULL) {
		return FALSE;
	}
	while (read_line(file, line, sizeof line)) {
		if (strcmp(line, name) == 0) {
			unlocked = TRUE;
			break;
		}
	}
	fclose(file);
	return unlocked;
}

BOOL SteamUnlockAchievement(const char *name)
{
	FILE *file;
	if (SteamGetAchievement(name)) {
		return TRUE;
	}
	file = fopen(ACHIEVEMENT_FILE, "a");
	if (file == NULL) {
		return FALSE;
	}
	fprintf(file, "%s\n", name);
	return fclose(file) == 0;
}

BOOL SteamLockAchievement(const char *name)
{
	char line[1024];
	FILE *in;
	FILE *out;
	in = fopen(ACHIEVEMENT_FILE, "r");
	if (in == NULL) {
		/* No file: nothing is unlocked, so the achievement is locked already. */
		return errno == ENOENT;
	}
	out = fopen(ACHIEVEMENT_TEMP, "w");
	if (out == NULL) {
		fclose(in);
		return FALSE;
	}
	while (read_line(in, line, sizeof line)) {
		if (strcmp(line, name) != 0) {
			fprintf(out, "%s\n", line);
		}
	}
	fclose(in);
	if (fclose(out) != 0) {
		remove(ACHIEVEMENT_TEMP);
		return FALSE;
	}
	return rename(ACHIEVEMENT_TEMP, ACHIEVEMENT_FILE) == 0;
}

/* ---- RemoteStorage ---- */

static void remote_path(const char *name, char *path, size_t size)
{
	snprintf(path, size, "%s/%s", REMOTE_FOLDER, name);
}

BOOL SteamFileWrite(const char *name, const unsigned char *buffer, int bufferSize)
{
	char path[4096];
	FILE *file;
	size_t written;
	if (bufferSize < 0) {
		return FALSE;
	}
	if (mkdir(REMOTE_FOLDER, 0755) != 0 && errno != EEXIST) {
		return FALSE;
	}
	remote_path(name, path, sizeof path);
	file = fopen(path, "wb");
	if (file == NULL) {
		return FALSE;
	}
	written = fwrite(buffer, 1, (size_t)bufferSize, file);
	if (fclose(file) != 0) {
		return FALSE;
	}
	return written == (size_t)bufferSize;
}

/* Returns the number of bytes read, at most bufferSize; 0 when the file cannot be read. A negative
 * size reads nothing, as FileWrite with a negative size writes nothing. */
int SteamFileRead(const char *name, unsigned char *buffer, int bufferSize)
{
	char path[4096];
	FILE *file;
	size_t count;
	if (bufferSize < 0) {
		return 0;
	}
	remote_path(name, path, sizeof path);
	file = fopen(path, "rb");
	if (file == NULL) {
		return 0;
	}
	count = fread(buffer, 1, (size_t)bufferSize, file);
	fclose(file);
	return (int)count;
}

BOOL SteamFileDelete(const char *name)
{
	char path[4096];
	remote_path(name, path, sizeof path);
	return remove(path) == 0;
}

/* Returns the file's size in bytes; 0 when it does not exist. */
int SteamGetFileSize(const char *name)
{
	char path[4096];
	struct stat info;
	remote_path(name, path, sizeof path);
	if (stat(path, &info) != 0 || !S_ISREG(info.st_mode)) {
		return 0;
	}
	return (int)info.st_size;
}

BOOL SteamFileExists(const char *name)
{
	char path[4096];
	struct stat info;
	remote_path(name, path, sizeof path);
	return stat(path, &info) == 0 && S_ISREG(info.st_mode);
}
