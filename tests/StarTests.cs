/*
 * Checks star accounting through Global. A spend succeeds only with enough stars and then stores
 * the new total in "StarCounts". A negative add that would leave the total at zero or below is
 * ignored.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StarTests
{
    [Fact]
    public void SpendingNeedsEnoughStarsAndNoTotalOfZeroIsStored()
    {
        Engine.Reset(Path.Combine(Path.GetTempPath(), "stars-" + System.Guid.NewGuid()));
        Global.SetStars(7);
        Assert.True(Global.SubStars(5));
        Assert.Equal(2, PlayerPrefs.GetInt("StarCounts"));

        Global.SetStars(3);
        Assert.False(Global.SubStars(5));
        Assert.Equal(3, Global.GetStars());

        // From 3, adding -3 and adding -4 both leave 3; adding 2 then gives 5.
        Global.AddStars(-3);
        Assert.Equal(3, Global.GetStars());
        Global.AddStars(-4);
        Assert.Equal(3, Global.GetStars());
        Global.AddStars(2);
        Assert.Equal(5, Global.GetStars());
    }
}
