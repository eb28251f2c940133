/* Stand-in for user32.dll, the Windows window-manager library that RallaLia.PKM.UserInterface.Docking
 * calls through P/Invoke (Framework/NativeWin32.cs) while a floating dock window is dragged. There is
 * no Windows window manager here: windows are not shown through it and no mouse hook is installed
 * (SetWindowsHookEx answers "no hook"), so the drag falls back to plain window moves. Only the
^ * functions callers reach are here. Built by RallaLia.PKM.UserInterface.Docking's project into bin/ as libuser32.so. */
#include <stddef.h>

typedef int (*HookProc)(int code, void *wParam, void *lParam);

int ShowWindow(void *hWnd, int showCommand) { return 0; }
void *SetWindowsHookEx(int hookType, HookProc handler, void *hInstance, int threadId) { return NULL; }
int UnhookWindowsHookEx(void *hookHandle) { return 0; }
int CallNextHookEx(void *hookHandle, int code, void *wParam, void *lParam) { return 0; }

/* Called by RallaLia.PKM.JulietApplication (Producer start, splash screen, fine-tune palette) and RallaLia.PKM.Framework (tree views): the window
 * manager's answers when there is no other window to bring forward or to message. */
int SetForegroundWindow(void *hWnd) { return 1; }
void *GetLastActivePopup(void *hWnd) { return hWnd; }
void *GetWindow(void *hWnd, int command) { return NULL; }
int SendMessage(void *hWnd, int message, void *wParam, void *lParam) { return 0; }
int EnableWindow(void *hWnd, int enable) { return 0; }
