using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShareTests : GameTest
{
    [Fact]
    public void SharingHandsTheLinkAndTheWrittenImageToThePlugin()
    {
        Assert.True(File.Exists(Path.Combine(data, "share.png")));
        Send("ShareManager", "ShareFabeBook");
        Assert.Contains("UnityExtras.shareText(https://www.share-host.example/page/shareInviteCode?code=1&ios=1&android=1&gameId=comexampleufoballs_Android, facebook", Log);
        Send("ShareManager", "ShareTwitter");
        Assert.Contains("\t\nhttps://www.share-host.example/page/shareInviteCode?code=1&ios=1&android=1&gameId=comexampleufoballs_Android, file://" + data + "/share.png, twitter", Log);
        ShareManager.instance.StartApp("com.example.app", "com.android.vending");
        Assert.Contains("UnityExtras.startApp(com.example.app, com.android.vending)", Log);

        HomePageManager.Instance.share.transform.position = new Vector3(0, 0, 0);
        Send("ShareManager", "onPageFinished", "x");
        Frames(30);
        Assert.Equal(-12, HomePageManager.Instance.share.transform.position.y);
    }

    [Theory]
    [InlineData("a1", "YOUR_ANDROID_TEST_DEVICE_ID", "", 1)]
    [InlineData("a1:b2:c3", "YOUR_ANDROID_TEST_DEVICE_ID", "", 3)]
    [InlineData("a1:b2", "another-device", "a1:b2", 1)]
    public void StoredOfferwallTasksAreSentAtTheNextStartAndKeptUntilTheyAreTaken(string tasks, string device, string left, int posts)
    {
        Send("_IntegralWallMgr", "TaskStoredLocally", tasks);
        Assert.Equal(tasks, PlayerPrefs.GetString("LocalTask"));

        Start(devices: device);
        Frames(10);
        Assert.Equal(posts, server.received.Count(r => r.StartsWith("/task/completeTheTask")));
        Assert.Equal(left, PlayerPrefs.GetString("LocalTask"));
    }
}
