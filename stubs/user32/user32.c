/*
 * Stand-in for the calls of Windows' User32.dll that the editor makes on its controls (built as
 * libuser32.so and mapped by the dllmap in EditorLib.dll.config). Mono draws its controls itself
 * and has no native window behind them: a message does nothing, and a scroll position reads as
 * 0 and setting it changes nothing.
 */

__attribute__((visibility("default")))
unsigned int SendMessage(void *hWnd, int msg, unsigned int wParam, void *lParam)
{
	(void)hWnd;
	(void)msg;
	(void)wParam;
	(void)lParam;
	return 0;
}

__attribute__((visibility("default")))
int GetScrollPos(void *hWnd, int nBar)
{
	(void)hWnd;
	(void)nBar;
	return 0;
}

__attribute__((visibility("default")))
int SetScrollPos(void *hWnd, int nBar, int nPos, int bRedraw)
{
	(void)hWnd;
	(void)nBar;
	(void)nPos;
	(void)bRedraw;
	return 0;
}
