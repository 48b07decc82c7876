/*
 * Checks firstpage against the tables the base class has just emptied: each test adds only the
 * rows one list needs, builds a new firstpage, and compares the HTML it returns with an exact
 * string that embeds the keys the inserts gave back. Two tests cover the settings, one with a
 * setting row and one with none, where the page's defaults apply. Ordering and cutting rules are
 * proved by rows chosen so that a wrong order or length changes the string.
 */
using System;
using Xunit;

public class FirstpageTests : DbTest
{
    /// <summary>
    /// Collects the twelve numeric settings in the same order as the columns of the setting insert
    /// below, so one array comparison checks them all.
    /// </summary>
    static int[] Counts(firstpage page)
    {
        return new[] { page.newBlogCount, page.newReplyCount, page.hotBlogCount, page.BlogSubjectCount, page.userByBlogCount, page.goodBlogCount,
            page.userByActiveCount, page.newUserCount, page.canreg, page.needcheck, page.perFileSize, page.totalFileSize };
    }

    [Fact]
    public void SettingsAndAnnounceComeFromTheSettingRow()
    {
        // Values 1 to 8 are all different, so a swapped column shows up, and canreg 0 with
        // needcheck 1 are the reverse of the defaults 1 and 0.
        Exec("insert into setting (newblog, newreply, hotblog, blogsubjectcount, userByBlog, goodblog, userByActive, newuser, canreg, needcheck, perFileSize, totalFileSize, fileExt, blogTitle, announce) "
            + "values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14)", 1, 2, 3, 4, 5, 6, 7, 8, 0, 1, 100, 2000, "png", "My blog", "Welcome");
        var page = new firstpage();
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 0, 1, 100, 2000 }, Counts(page));
        Assert.Equal("png", page.fileExt);
        Assert.Equal("My blog", page.blogTitle);
        Assert.Equal("Welcome", page.getAnnounce());
    }

    [Fact]
    public void AnEmptySettingTableGivesTheDefaults()
    {
        var page = new firstpage();
        Assert.Equal(new[] { 10, 10, 10, 5, 10, 10, 10, 5, 1, 0, 1000, 20000 }, Counts(page));
        Assert.Equal("jpg|png|doc|gif", page.fileExt);
        Assert.Equal("我们的好生活", page.blogTitle);
        Assert.Equal("", page.getAnnounce());
    }

    [Fact]
    public void GetBlogClassLinksEachCategoryWithItsCount()
    {
        Exec("insert into class (name) values (@p0)", "travel");
        int travel = LastId("id", "class");
        Exec("insert into class (name) values (@p0)", "food");
        int food = LastId("id", "class");
        int ann = User("ann");
        Post(ann, "a", classid: travel);
        Post(ann, "b", classid: travel);
        // food has no posts yet is still expected, with a count of 0, while travel shows 2.
        Assert.Equal("<div class=leftli2Color1><li>|<a href='goodblog.aspx?classid=" + travel + "'>travel</a><a class=aname>2</a></li></div>"
            + "<div class=leftli2Color1><li>|<a href='goodblog.aspx?classid=" + food + "'>food</a><a class=aname>0</a></li></div>", new firstpage().getBlogClass());
    }

    [Fact]
    public void GetBlogSubjectListsUsedTagsMostUsedFirst()
    {
        int ann = User("ann");
        int[] tags = new int[3];
        foreach (int i in new[] { 0, 1, 2 })
        {
            Exec("insert into subject (userid, name) values (@p0, @p1)", ann, "tag&" + i);
            tags[i] = LastId("id", "subject");
        }
        Post(ann, "a", subjectid: tags[0]);
        Post(ann, "b", subjectid: tags[1]);
        Post(ann, "c", subjectid: tags[1]);
        // The third tag has no posts and must be missing; the tag used twice leads, and '&' in a
        // name is expected as &amp; while the & in the link stays as it is.
        Assert.Equal("<li><a href='readSubject.aspx?subjectid=" + tags[1] + "&userid=" + ann + "'>tag&amp;1</a><a class=aname>2</a></li>"
            + "<li><a href='readSubject.aspx?subjectid=" + tags[0] + "&userid=" + ann + "'>tag&amp;0</a><a class=aname>1</a></li>", new firstpage().getBlogSubject());
    }

    [Fact]
    public void GetFriendLinkLinksEachSite()
    {
        Exec("insert into blogfriendlink (about, http) values (@p0, @p1)", "Example", "example.org");
        Assert.Equal("<li><a target=_blank href='http://example.org'>Example</a></li>", new firstpage().getFriendLink());
    }

    [Fact]
    public void GetNewBlogListsPublishedPostsNewestFirst()
    {
        int ann = User("ann");
        // This title is expected cut to its first ten characters, 'A title lo', and the post with
        // textFolder 1 must not be listed.
        int first = Post(ann, "A title longer than ten");
        Post(ann, "draft", textFolder: 1);
        int second = Post(ann, "second");
        string link = "<div class=leftliColor2><li>|<a target=_blank  href='article.aspx?userid=" + ann + "&blogid=";
        string author = "</a> <a class=aname href=read.aspx?userid=" + ann + ">nick-ann</a></li></div>";
        // The newer post leads; the two spaces before href are part of the expected string and
        // must match exactly.
        Assert.Equal(link + second + "'>second" + author + link + first + "'>A title lo" + author, new firstpage().getNewBlog());
    }

    [Fact]
    public void GetNewReplyShowsTheLastReplyOfEachPost()
    {
        int ann = User("ann"), bob = User("bob"), cat = User("cat");
        int one = Post(ann, "one"), two = Post(ann, "two");
        Reply(one, ann, bob, "first", "first text");
        Reply(one, ann, cat, "second", "second text");
        Reply(two, ann, bob, "other", "other text");
        // Only the later reply to one, cat's 'second', is expected, with its text as the title
        // attribute, and the reply to two, inserted last, comes first.
        Assert.Equal("<div class=leftliColor3><li><a target=_blank title='other text' href='article.aspx?userid=" + ann + "&blogid=" + two + "'>other</a><a class=aname>nick-bob回复</a></li></div>"
            + "<div class=leftliColor3><li><a target=_blank title='second text' href='article.aspx?userid=" + ann + "&blogid=" + one + "'>second</a><a class=aname>nick-cat回复</a></li></div>",
            new firstpage().getNewReply());
    }

    [Fact]
    public void GetHotBlogListsRecentPostsMostReadFirst()
    {
        int ann = User("ann");
        Post(ann, "old", readCount: 100, daysAgo: 30);
        int less = Post(ann, "less", readCount: 5);
        int more = Post(ann, "more", readCount: 9);
        string link = "<div class=leftliColor4><li>|<a target=_blank  href='article.aspx?userid=" + ann + "&blogid=";
        string author = "</a><a class=aname href=read.aspx?userid=" + ann + ">nick-ann</a></li></div>";
        // With -7 the post from 30 days back is expected absent despite its 100 reads; of the
        // rest, 9 reads come before 5.
        Assert.Equal(link + more + "'>more" + author + link + less + "'>less" + author, new firstpage().getHotBlog(-7));
    }

    [Fact]
    public void GetBlogUserListsTheMostActiveUsers()
    {
        int ann = User("ann", logintimes: 3), bob = User("bob", logintimes: 8);
        // bob with 8 logins is expected before ann with 3, and each count is shown.
        Assert.Equal("<li><a target=_blank  href=read.aspx?userid=" + bob + ">nick-bob</a><a class=aname>8</a></li>"
            + "<li><a target=_blank  href=read.aspx?userid=" + ann + ">nick-ann</a><a class=aname>3</a></li>", new firstpage().getBlogUser());
    }

    [Fact]
    public void GetMaxBlogUserListsUsersByPosts()
    {
        int ann = User("ann"), bob = User("bob");
        Post(ann, "a");
        Post(bob, "b");
        Post(bob, "c");
        // Nicknames are expected cut to seven characters, nick-bo and nick-an, and bob with two
        // posts leads ann with one.
        Assert.Equal("<div class=leftli2><li>|<a target=_blank  href=read.aspx?userid=" + bob + ">nick-bo</a><a class=aname>2</a></li></div>"
            + "<div class=leftli2><li>|<a target=_blank  href=read.aspx?userid=" + ann + ">nick-an</a><a class=aname>1</a></li></div>", new firstpage().getMaxBlogUser());
    }

    [Fact]
    public void GetNewUserListsTheNewestUsers()
    {
        int ann = User("ann", daysAgo: 5), bob = User("bob");
        Post(bob, "b");
        // These rows show the username, not the nickname; bob, registered now, is expected before
        // ann from five days back, each with a post count.
        Assert.Equal("<li><a target=_blank  href=read.aspx?userid=" + bob + ">bob</a><a class=aname>1</a></li>"
            + "<li><a target=_blank  href=read.aspx?userid=" + ann + ">ann</a><a class=aname>0</a></li>", new firstpage().getNewUser());
    }

    [Fact]
    public void GetBlogInfoCountsMembersPostsRepliesAndVisits()
    {
        int ann = User("ann", visit: 3), bob = User("bob", visit: 4);
        Reply(Post(ann, "a"), ann, bob, "re", "text");
        string info = new firstpage().getBlogInfo();
        // Contains fixes only this part of the HTML: two members, one post and one reply.
        Assert.Contains("会员：<font class=data>2</font></li><li>日志：<font class=data>1</font></li><li>回复：<font class=data>1</font></li><li>刷新：<font class=data>14</font>", info);
    }

    [Fact]
    public void ZuiJinGengXinListsUsersByTheirNewestPost()
    {
        int ann = User("ann"), bob = User("bob");
        Post(ann, "a");
        Post(bob, "b");
        Post(ann, "c");
        // ann's post c is the latest, so ann leads, and she appears once despite two posts.
        Assert.Equal("<li><a href=read.aspx?userid=" + ann + ">nick-ann</a></li><li><a href=read.aspx?userid=" + bob + ">nick-bob</a></li>", new firstpage().zuiJinGengXin());
    }

    [Fact]
    public void GetGoodBlogListsRecommendedPosts()
    {
        int ann = User("ann");
        Post(ann, "plain");
        int good = Post(ann, "good", readLevel: 1);
        // Only the post with readLevel 1 is expected; the plain one is left out.
        Assert.Equal("<div class=leftliColor1><li><a target=_blank  href='article.aspx?userid=" + ann + "&blogid=" + good + "'>good</a><a class=aname href=read.aspx?userid=" + ann + ">nick-ann</a></li></div>",
            new firstpage().getGoodBlog());
    }
}
