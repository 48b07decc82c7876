/*
 * Runs myblog's add, update, good and delete on real rows and checks both the message each returns
 * and the columns stored in blog and reply.
 */
using System;
using Xunit;

public class MyblogTests : DbTest
{
    /// <summary>
    /// Column indexes used below: 4 is add_date, 5 add_ip, 7 classid, 8 subjectid, 10 text_folder,
    /// 11 blogpassword.
    /// </summary>
    const string Columns = "select title, text, puretext, userid, add_date, add_ip, read_count, classid, subjectid, read_level, text_folder, blogpassword from blog";

    [Fact]
    public void AddPublishesThePost()
    {
        int ann = User("ann");
        DateTime date = new DateTime(2024, 5, 6, 7, 8, 9);
        Assert.Equal("日志已成功发布！", new myblog("Title", "<p>text</p>", "text", ann, date, "10.0.0.1", 4, 2, 3, 1, 0, "pw").add());
        string[] row = Row(Columns);
        // The date is compared after parsing and then blanked, so the rest of the row can be
        // compared as text.
        Assert.Equal(date, DateTime.Parse(row[4]));
        row[4] = "";
        // The constructor's 4, 2, 3, 1, 0 are expected as read_count, classid, subjectid,
        // read_level and text_folder.
        Assert.Equal(new[] { "Title", "<p>text</p>", "text", ann.ToString(), "", "10.0.0.1", "4", "2", "3", "1", "0", "pw" }, row);
    }

    [Fact]
    public void AddCutsTheExcerptTo3800Characters()
    {
        string text = new string('x', 5000);
        new myblog("Title", text, text, User("ann"), DateTime.Now, "ip", 0, 0, 0, 0, 0, "").add();
        Assert.Equal(5000, Row("select text from blog")[0].Length);
        // text keeps all 5000 characters; only puretext is cut, to 3800.
        Assert.Equal(3800, Row("select puretext from blog")[0].Length);
    }

    [Fact]
    public void UpdateChangesThePost()
    {
        int ann = User("ann");
        int blogid = Post(ann, "old");
        DateTime date = new DateTime(2024, 1, 2, 3, 4, 5);
        Assert.Equal("更新成功", new myblog(ann, blogid, "new", "new text", "new pure", date, "ip2", 5, 6, 1, "secret").update());
        string[] row = Row(Columns);
        Assert.Equal(date, DateTime.Parse(row[4]));
        // Here 5, 6 and 1 land in classid, subjectid and text_folder, read from indexes 7, 8 and
        // 10.
        Assert.Equal(new[] { "new", "new text", "new pure", "ip2", "5", "6", "1", "secret" }, new[] { row[0], row[1], row[2], row[5], row[7], row[8], row[10], row[11] });
    }

    [Fact]
    public void UpdateStoresThePasswordDeleteAsEmpty()
    {
        int ann = User("ann");
        int blogid = Post(ann, "old");
        new myblog(ann, blogid, "t", "x", "p", DateTime.Now, "ip", 0, 0, 0, "delete").update();
        Assert.Equal("", Row("select blogpassword from blog")[0]);
    }

    [Fact]
    public void GoodRecommendsThePost()
    {
        int blogid = Post(User("ann"), "post");
        Assert.Equal("推荐成功", new myblog(blogid).good(1));
        Assert.Equal("1", Row("select read_level from blog")[0]);
    }

    [Fact]
    public void DeleteTakesThePostAndItsReplies()
    {
        int ann = User("ann");
        int gone = Post(ann, "gone"), kept = Post(ann, "kept");
        Reply(gone, ann, ann, "a", "a");
        Reply(gone, ann, ann, "b", "b");
        Reply(kept, ann, ann, "c", "c");
        Assert.Equal("成功删除", new myblog(gone).delete());
        // One row with max equal to kept in each table shows that only the deleted post and its
        // two replies went.
        Assert.Equal(new[] { "1", kept.ToString() }, Row("select count(*), max(blogid) from blog"));
        Assert.Equal(new[] { "1", kept.ToString() }, Row("select count(*), max(blogid) from reply"));
    }
}
