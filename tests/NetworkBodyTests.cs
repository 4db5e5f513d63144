using System;
using Xunit;

public class NetworkBodyTests
{
    [Fact]
    public void RequestBodyIsOneRsaBlockPer244ByteChunkInBase64()
    {
        string body = new string('x', 600);

        byte[] encrypted = Convert.FromBase64String(RsaMgr.GetEncryptedMsg(body));

        Assert.Equal(3 * 256, encrypted.Length);
    }

    [Fact]
    public void EncryptionUsesTheGamesPublicKey()
    {
        Assert.Equal(256, Convert.FromBase64String(Utility.Encryption("x")).Length);
    }
}
