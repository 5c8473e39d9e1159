/* Stand-in for user32.dll, for machines without a Windows desktop: built into libuser32.so beside
   client.exe. Its desktop is the text file named by USER32_DESKTOP, one window a line:
   "handle parent clicks class text" (parent 0 is the desktop; text is the rest of the line).
   Only FindWindowEx and SendMessage, with strings as UTF-8. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define WM_SETTEXT 0x000C
#define WM_GETTEXT 0x000D
#define BM_CLICK 0x00F5

typedef struct { long handle, parent, clicks; char class_name[256], text[1024]; } window;

static window windows[256];

static int load_desktop(void)
{
	char line[1400], *path = getenv("USER32_DESKTOP");
	FILE *file = path ? fopen(path, "r") : NULL;
	int count = 0, at;
	while(file && count < 256 && fgets(line, sizeof line, file))
	{
		window *win = &windows[count];
		line[strcspn(line, "\r\n")] = 0;
		at = strlen(line);
		if(sscanf(line, "%ld %ld %ld %255s %n", &win->handle, &win->parent, &win->clicks, win->class_name, &at) == 4)
		{
			snprintf(win->text, sizeof win->text, "%s", line + at);
			count++;
		}
	}
	if(file)
		fclose(file);
	return count;
}

static void save_desktop(int count)
{
	FILE *file = fopen(getenv("USER32_DESKTOP"), "w");
	for(int i = 0; i < count; i++)
		fprintf(file, "%ld %ld %ld %s %s\n", windows[i].handle, windows[i].parent, windows[i].clicks, windows[i].class_name, windows[i].text);
	fclose(file);
}

long FindWindowEx(long parent, long child_after, const char *class_name, const char *text)
{
	int count = load_desktop();
	for(int i = 0; i < count; i++)
	{
		if(windows[i].parent == parent && (!class_name || !strcmp(class_name, windows[i].class_name)) && (!text || !strcmp(text, windows[i].text)))
			return windows[i].handle;
	}
	return 0;
}

long SendMessage(long hwnd, unsigned int msg, long wparam, char *lparam)
{
	int count = load_desktop();
	for(int i = 0; i < count; i++)
	{
		if(windows[i].handle != hwnd)
			continue;
		if(msg == WM_GETTEXT)
		{
			snprintf(lparam, wparam, "%s", windows[i].text);
			return strlen(lparam);
		}
		if(msg == WM_SETTEXT)
			snprintf(windows[i].text, sizeof windows[i].text, "%s", lparam);
		else if(msg == BM_CLICK)
			windows[i].clicks++;
		else
			return 0;
		save_desktop(count);
		return 1;
	}
	return 0;
}
