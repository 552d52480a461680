using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheMenuOpensTheShopAndCloseGoesBackOnceTheAdsAreHidden()
    {
        StartGame();
        Assert.True(Shown("main_panel"));
        Run("click main_shop_button");
        Assert.True(Shown("shop_1_panel"));
        Assert.False(Shown("main_panel"));
        Run("wait 0.2", "click shop_1_close");
        Assert.True(Shown("shop_1_panel"));
        Run("wait 0.2", "click shop_1_close");
        Assert.True(Shown("main_panel"));
        Assert.False(Shown("shop_1_panel"));
    }
}
