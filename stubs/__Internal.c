/* Stand-in for the iOS ad SDK's native side ([DllImport("__Internal")]): prints each call. */
#include <stdio.h>

void loadNextAd(int type, const char *cid, const char *lastPass)
{
    printf("[iOS] loadNextAd(%d, %s, %s)\n", type, cid, lastPass);
    fflush(stdout);
}
