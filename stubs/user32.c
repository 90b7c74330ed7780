/* Stand-in for Windows' user32, which Mono on Linux does not have.
   Only the two functions that fMain imports; each does nothing and returns true.
   On Windows the real user32 moves the borderless window; here it stays where it is. */

int PostMessage(void *hWnd, unsigned int msg, unsigned int wParam, unsigned int lParam)
{
    return 1;
}

int ReleaseCapture(void)
{
    return 1;
}
