/*
 * Checks myfunc's text helpers, which need no rows, and its lists for one user, each test adding
 * rows of a second user that must not show up.
 */
using Xunit;

public class MyfuncTests : DbTest
{
    [Fact]
    public void SplitStrGivesEachExtensionWithADot()
    {
        string[] parts = new myfunc().splitStr("jpg|png|doc|gif");
        // Each extension gets a leading dot, and the returned array has a fifth slot, which is
        // null.
        Assert.Equal(new[] { ".jpg", ".png", ".doc", ".gif", null }, new[] { parts[0], parts[1], parts[2], parts[3], parts[4] });
        Assert.Equal(".jpg", new myfunc().splitStr("jpg")[0]);
    }

    [Fact]
    public void ScriptMessagesEscapeTheText()
    {
        var func = new myfunc("it's \"ok\"");
        Assert.Equal("<script type=text/javascript>alert('it\\u0027s \\\"ok\\\"');</script>", func.JavaMsgOnlyAlert());
        Assert.Equal("<script type=text/javascript>alert('it\\u0027s \\\"ok\\\"');window.history.go(-1);</script>", func.JavaMsg());
        Assert.Equal("<script type=text/javascript>alert('it\\u0027s \\\"ok\\\"');window.location='a.aspx?x=\\u0027';</script>", func.JavaMsg("a.aspx?x='"));
        Assert.Equal("<script type=text/javascript>window.history.go(-1);</script>", func.goBack());
    }

    [Fact]
    public void LoadFriendLinkListsTheUsersLinks()
    {
        int ann = User("ann"), bob = User("bob");
        Exec("insert into friendlink (userid, about, http) values (@p0, @p1, @p2)", ann, "Example & co", "example.org");
        Exec("insert into friendlink (userid, about, http) values (@p0, @p1, @p2)", bob, "Other", "other.org");
        // bob's link is left out, and & in the link text is expected as &amp;.
        Assert.Equal("<li><a href='http://example.org'>Example &amp; co</a></li>", new myfunc(ann).loadFriendLink());
    }

    [Fact]
    public void LoadNewBlogListsTheUsersTenNewestPublishedPosts()
    {
        int ann = User("ann"), bob = User("bob");
        int[] posts = new int[11];
        for (int i = 0; i < 11; i++) posts[i] = Post(ann, "A fairly long title " + i);
        Post(ann, "draft", textFolder: 1);
        Post(bob, "bob's");
        string list = new myfunc(ann).loadNewBlog();
        // Of ann's eleven published posts the ten newest are expected, posts[10] first and
        // posts[1] last, with titles cut to 'A fairly long'; the draft and bob's post are left
        // out.
        Assert.StartsWith("<li><a href='article.aspx?userid=" + ann + "&blogid=" + posts[10] + "'>A fairly long</a></li>", list);
        Assert.EndsWith("&blogid=" + posts[1] + "'>A fairly long</a></li>", list);
        Assert.Equal(10, list.Split(new[] { "<li>" }, System.StringSplitOptions.RemoveEmptyEntries).Length);
    }

    [Fact]
    public void LoadNewReplyShowsTheLastReplyToEachOfTheUsersPosts()
    {
        int ann = User("ann"), bob = User("bob");
        int one = Post(ann, "one"), other = Post(bob, "other");
        Reply(one, ann, bob, "first", "first text");
        Reply(one, ann, bob, "second", "second text");
        Reply(other, bob, ann, "to bob", "to bob");
        // The reply to bob's post is left out, and of the two on ann's post only the later one
        // shows.
        Assert.Equal("<li><a title='second text' href='article.aspx?userid=" + ann + "&blogid=" + one + "'>second</a></li>", new myfunc(ann).loadNewReply());
    }

    [Fact]
    public void LoadUserInfoShowsTheUsersFigures()
    {
        int ann = User("ann", logintimes: 6, visit: 9);
        User("bob");
        int post = Post(ann, "a");
        Reply(post, ann, ann, "re", "re");
        string info = new myfunc(ann).loadUserInfo();
        // The first field shows the username, not the nickname; the check stops at the start
        // date's year, since the rest of that date varies from run to run.
        Assert.StartsWith("<li>姓名：<font class=data>ann</font></li><li>登陆次数：<font class=data>6</font></li><li>发表日志：<font class=data>1</font></li>"
            + "<li>回复次数：<font class=data>1</font></li><li>访问次数：<font class=data>9</font></li><li>开始于：<font class=data>" + System.DateTime.Now.Year, info);
    }

    [Fact]
    public void LoadSubjectListsHomeThenTheUsersAndSharedTags()
    {
        int ann = User("ann"), bob = User("bob");
        Exec("insert into subject (userid, name) values (@p0, @p1)", 0, "shared");
        int shared = LastId("id", "subject");
        Exec("insert into subject (userid, name) values (@p0, @p1)", bob, "bob's");
        Exec("insert into subject (userid, name) values (@p0, @p1)", ann, "mine");
        int mine = LastId("id", "subject");
        // The home link comes first, then the tag with userid 0 and ann's own; bob's tag is left
        // out.
        Assert.Equal("<li><a href=read.aspx?userid=" + ann + ">首页</a><li><a href='readSubject.aspx?userid=" + ann + "&subjectid=" + shared + "'>shared</a></li>"
            + "<li><a href='readSubject.aspx?userid=" + ann + "&subjectid=" + mine + "'>mine</a></li>", new myfunc(ann).loadSubject());
    }

    [Fact]
    public void LoadIntroGivesTheUsersIntro()
    {
        User("bob", intro: "not mine");
        Assert.Equal("Hello, I'm Ann", new myfunc(User("ann", intro: "Hello, I'm Ann")).loadIntro());
    }

    [Fact]
    public void LoadSameCityListsOtherUsersOfTheCityLatestLoginFirst()
    {
        int ann = User("ann", cityid: 3), bob = User("bob", cityid: 3, daysAgo: 1), cat = User("cat", cityid: 3);
        User("dan", cityid: 4);
        // Only city 3 users other than ann are expected: cat, logged in now, ahead of bob from a
        // day back.
        Assert.Equal("<li><a href='../read.aspx?userid=" + cat + "'>nick-cat</a></li><li><a href='../read.aspx?userid=" + bob + "'>nick-bob</a></li>", new myfunc(ann).loadSameCity());
    }
}
