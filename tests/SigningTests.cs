using UnityEngine;
using Xunit;

public class SigningTests
{
    [Fact]
    public void EncryptionIsUppercaseMd5AndParametersAreSortedByKey()
    {
        GetToken gettoken = new GameObject("GetToken").AddComponent<GetToken>();

        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", gettoken.Encryption("abc"));
        Assert.Equal(new[] { "affirmpassword", "email", "password", "userphone" },
            gettoken.GetDictionaryString(new[] { "userphone", "password", "affirmpassword", "email" }, new[] { "1", "2", "3", "4" }).Keys);
        Assert.Null(gettoken.GetDictionaryString(new[] { "a", "b" }, new[] { "1" }));
    }
}
