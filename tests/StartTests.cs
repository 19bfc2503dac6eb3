using Xunit;

public class StartTests
{
    [Fact]
    public void PreLoaderLoadsAuthentication()
    {
        using (Play play = new Play())
        {
            play.Run("wait 3");
            Assert.Equal("Authentication", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void NewGuestReachesMainMenu()
    {
        using (Play play = new Play().GuestLogin())
        {
            Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Contains("Button Canvas/Button Panel/BtnStore/Text: ₹50,000", play.Output);
        }
    }
}
