/*
 * Checks openDb against the database set up by DbTest: each instance wraps one SQL string, update
 * and updatesuccess run it and return status text, and getValue and haveRows read its result.
 */
using Xunit;

public class OpenDbTests : DbTest
{
    [Fact]
    public void UpdateAndUpdatesuccessRunTheStatement()
    {
        Assert.Equal("更新成功!", new openDb("insert into class (name) values ('travel')").update());
        Assert.Equal("success", new openDb("update class set name = 'food'").updatesuccess());
        Assert.Equal("food", new openDb("select name from class").getValue());
    }

    [Fact]
    public void ABadStatementReturnsTheSqlExceptionsMessage()
    {
        // Failures come back as returned text rather than exceptions, so the message naming the
        // missing table is asserted.
        Assert.Contains("nosuch", new openDb("update nosuch set x = 1").update());
        Assert.Contains("nosuch", new openDb("delete from nosuch").updatesuccess());
    }

    [Fact]
    public void GetValueAndHaveRowsReadTheFirstRow()
    {
        User("ann");
        User("bob");
        var query = new openDb("select username, nickname from users order by userid");
        Assert.Equal("ann", query.getValue());
        Assert.True(query.haveRows());
    }

    [Fact]
    public void NoRowOrABadQueryGivesMinusOne()
    {
        var empty = new openDb("select username from users");
        // "-1" stands for both an empty result and a failing query.
        Assert.Equal("-1", empty.getValue());
        Assert.False(empty.haveRows());
        Assert.Equal("-1", new openDb("select x from nosuch").getValue());
    }
}
