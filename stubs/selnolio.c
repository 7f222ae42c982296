/* Stand-in for selnolio.dll, the driver of the storage box's bay buttons and LEDs, which
   src/VeldaRo/HtspApi.cs imports. There is no device: each index's value is one line of the
   text file selnolio.txt in the working directory, the first line for index 0; a missing
   file or line reads 0. Built as libselnolio.so. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define INDEX_COUNT 256

static char lines[INDEX_COUNT][64];

static int read_lines(void)
{
    int n = 0;
    FILE *f = fopen("selnolio.txt", "r");
    while (f && n < INDEX_COUNT && fgets(lines[n], sizeof lines[n], f)) {
        lines[n][strcspn(lines[n], "\n")] = 0;
        n++;
    }
    if (f) fclose(f);
    return n;
}

int GetHTSPDiskButton(int index)
{
    int n = read_lines();
    return index >= 0 && index < n ? atoi(lines[index]) : 0;
}

int SetHTSPDiskButton(int index, int value)
{
    int n = read_lines(), i;
    FILE *f;
    if (index < 0 || index >= INDEX_COUNT) return 0;
    for (; n <= index; n++) strcpy(lines[n], "0");
    snprintf(lines[index], sizeof lines[index], "%d", value);
    f = fopen("selnolio.txt", "w");
    for (i = 0; i < n; i++) fprintf(f, "%s\n", lines[i]);
    fclose(f);
    return 0;
}
