/* Stands in for kernel32's AllocConsole under Mono; the program's .config maps the call here
   (dllmap). A process started from a terminal already has its console, and one started without
   cannot get one, so like Windows for a process that has a console it creates none and returns FALSE. */
int AllocConsole(void)
{
    return 0;
}
