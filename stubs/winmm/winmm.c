/* Stand-in for the Windows multimedia library (winmm.dll): PlaySound, which the AVI options dialog
   calls to sound the system's default beep. There is no sound device here: it plays nothing and
   reports success (TRUE), as PlaySound does when the sound is found. */
int PlaySound(const char *sound, void *module, int flags)
{
    (void)sound; (void)module; (void)flags;
    return 1;
}
