/*
 * Tests three helpers: decode.outstr turns HTML entities back into characters and swaps words from
 * the badwords table, pageHtml.pageNavigate turns a count query and page size into a page count,
 * and randomTimeString.str builds a time-based string.
 */
using System;
using System.Globalization;
using Xunit;

public class DecodeTests : DbTest
{
    [Fact]
    public void OutstrTurnsEntitiesBackAndReplacesBadWords()
    {
        Exec("insert into badwords (badwords, replaceto) values (@p0, @p1)", "darn", "**");
        // Every occurrence of the listed word is replaced, including the one between restored
        // apostrophes.
        Assert.Equal("<b>'**'</b> \"x\" ** **", new decode("&lt;b&gt;&apos;darn&apos;&lt;/b&gt; &quot;x&quot; darn darn").outstr());
    }
}

public class PageHtmlTests : DbTest
{
    [Fact]
    public void PageNavigateCountsPages()
    {
        int userid = User("ann");
        for (int i = 0; i < 25; i++) Post(userid, "post " + i);
        // 25 posts give ceiling(25/10) = 3 pages and 25/5 = 5 pages.
        Assert.Equal(3, new pageHtml("select count(*) from blog").pageNavigate(10));
        Assert.Equal(5, new pageHtml("select count(*) from blog").pageNavigate(5));
        // Each call's connection goes back to the pool for the next, so no socket stays open.
        int open = System.IO.Directory.GetFiles("/proc/self/fd").Length;
        for (int i = 0; i < 20; i++)
            new pageHtml("select count(*) from blog").pageNavigate(10);
        Assert.True(System.IO.Directory.GetFiles("/proc/self/fd").Length < open + 10);
    }

    [Fact]
    public void ZeroRecordsOrNoRowGiveOnePage()
    {
        // Zero records and a query returning no row both give one page, not zero.
        Assert.Equal(1, new pageHtml("select count(*) from blog").pageNavigate(10));
        Assert.Equal(1, new pageHtml("select blogid from blog").pageNavigate(10));
    }
}

public class RandomTimeStringTests
{
    [Fact]
    public void StrIsTheTimeAndASuffix()
    {
        // Back one second because str keeps only whole seconds, so its parsed time can fall before
        // the current instant.
        DateTime before = DateTime.Now.AddSeconds(-1);
        string str = new randomTimeString().str;
        Assert.Equal(16, str.Length);
        DateTime time = DateTime.ParseExact(str.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        Assert.InRange(time, before, DateTime.Now);
        Assert.InRange(int.Parse(str.Substring(14)), 10, 98);
    }
}
