-- The blog's database for SQL Server: every table, view and procedure that the library's SQL names.
create table setting (
    newblog int, newreply int, hotblog int, blogsubjectcount int, userByBlog int, goodblog int,
    userByActive int, newuser int, canreg int, needcheck int, perFileSize int, totalFileSize int,
    fileExt nvarchar(100), blogTitle nvarchar(100), announce text
)
GO
create table users (
    userid int identity(1,1) primary key,
    username nvarchar(50), nickname nvarchar(50), intro ntext, cityid int,
    regdate datetime, logindate datetime, logintimes int, visit int
)
GO
create table blog (
    blogid int identity(1,1) primary key,
    userid int, title nvarchar(100), text ntext, puretext ntext, add_date datetime, add_ip nvarchar(50),
    read_count int, classid int, subjectid int, read_level int, text_folder int, blogpassword nvarchar(50)
)
GO
create table reply (
    replyid int identity(1,1) primary key,
    blogid int, bloguserid int, userid int, title nvarchar(100), text ntext
)
GO
create table class (id int identity(1,1) primary key, name nvarchar(50))
GO
create table subject (id int identity(1,1) primary key, userid int, name nvarchar(50))
GO
create table friendlink (id int identity(1,1) primary key, userid int, about nvarchar(100), http nvarchar(200))
GO
create table blogfriendlink (id int identity(1,1) primary key, about nvarchar(100), http nvarchar(200))
GO
create table badwords (badwords nvarchar(50), replaceto nvarchar(50))
GO
create view classcount as
select id, name, (select count(*) from blog where blog.classid = class.id) as [count] from class
GO
create view subjectcount as
select id, userid, name, (select count(*) from blog where blog.subjectid = subject.id) as [count] from subject
GO
create view userinfo as
select userid, username, nickname, logintimes, regdate, visit,
    (select count(*) from blog where blog.userid = users.userid) as blog,
    (select count(*) from reply where reply.userid = users.userid) as reply
from users
GO
create procedure addBlog
    @title nvarchar(100), @text ntext, @puretext ntext, @userid int, @add_date datetime, @add_ip nvarchar(50),
    @read_count int, @classid int, @subjectid int, @read_level int, @text_folder int, @blogpassword nvarchar(50)
as
insert into blog (title, text, puretext, userid, add_date, add_ip, read_count, classid, subjectid, read_level, text_folder, blogpassword)
values (@title, @text, @puretext, @userid, @add_date, @add_ip, @read_count, @classid, @subjectid, @read_level, @text_folder, @blogpassword)
GO
create procedure updateBlog
    @title nvarchar(100), @text ntext, @puretext ntext, @add_date datetime, @add_ip nvarchar(50), @classid int,
    @subjectid int, @text_folder int, @blogpassword nvarchar(50), @userid int, @blogid int
as
update blog set title = @title, text = @text, puretext = @puretext, add_date = @add_date, add_ip = @add_ip,
    classid = @classid, subjectid = @subjectid, text_folder = @text_folder, blogpassword = @blogpassword
where blogid = @blogid and userid = @userid
GO
create procedure userActive @count int
as
select top (@count) userid, nickname, logintimes as x from users order by logintimes desc
GO
