/*
 * Integration tests that run RssFeedReader and two programs against a local HttpListener serving a
 * stored feed. The two programs are then checked through the articles.db file they write. The
 * listener stands in for both the blog and the proxy, so a request only succeeds if it reaches
 * localhost through the proxy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Elvefen.Rss;
using Microsoft.Data.Sqlite;
using Xunit;

public class FeedTests
{
    const string Listener = "http://localhost:8091/";

    // Serves stubs/feed.xml for any address, so it answers both as the blog and as the proxy.
    static HttpListener Serve()
    {
        var listener = new HttpListener();
        // The "+" host binds any host name on port 8091, so proxied requests whose Host is
        // blog.example still match.
        listener.Prefixes.Add("http://+:8091/");
        listener.Start();
        // When the listener is disposed, GetContext throws and this loop ends as a task nobody
        // observes.
        Task.Run(() =>
        {
            while (true)
            {
                var context = listener.GetContext();
                context.Response.OutputStream.Write(File.ReadAllBytes("feed.xml"));
                context.Response.Close();
            }
        });
        return listener;
    }

    static List<string> RunAndReadArticles(string program, params string[] args)
    {
        // Pooled connections can keep articles.db open, so they are released first to let the
        // delete succeed and start each run empty.
        SqliteConnection.ClearAllPools();
        File.Delete("articles.db");
        using (Serve())
        {
            // Main runs synchronously inside the using, so the listener stays up for the whole
            // program run.
            Assembly.Load(program).EntryPoint.Invoke(null, new object[] { args });
        }
        var rows = new List<string>();
        using (var connection = new SqliteConnection("Data Source=articles.db"))
        {
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandText = "SELECT Id, PublishDate, Tags FROM Articles ORDER BY Id";
            var reader = command.ExecuteReader();
            while (reader.Read())
            {
                // Each row is flattened to "Id|PublishDate|Tags", so an article without tags ends
                // in "|".
                rows.Add(reader.GetString(0) + "|" + reader.GetString(1) + "|" + reader.GetString(2));
            }
        }
        return rows;
    }

    [Fact]
    public void ReaderGoesThroughProxyOnlyWhenAskedAndKeepsLastFeedOnFailure()
    {
        using (Serve())
        {
            var reader = new RssFeedReader("http://blog.example/feed.xml") { UseProxy = true, ProxyUrl = Listener };
            var feed = reader.ReadFeed();
            Assert.Equal(3, new List<object>(feed.Items).Count);

            reader.UseProxy = false;
            // Without the proxy the request goes straight to blog.example, which does not resolve,
            // so ReadFeed fails and Feed must still hold the earlier result.
            Assert.Throws<WebException>(() => reader.ReadFeed());
            Assert.Same(feed, reader.Feed);
        }
    }

    [Fact]
    public void ImportStoresArticlesFromConfiguredFeed()
    {
        var config = Path.GetFullPath("import.config");
        File.WriteAllText(config, "<configuration><appSettings><add key=\"FeedUrl\" value=\"" + Listener
            + "feed.xml\" /></appSettings></configuration>");
        // The config is redirected so that FeedUrl in the program's appSettings points at the
        // local listener.
        AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", config);

        Assert.Equal(new[] { "article-1|2026-12-07 00:00:00|news,dotnet", "article-2|2026-12-08 00:00:00|",
            "article-3|2026-12-09 00:00:00|" },
            RunAndReadArticles("ElvefenRssImport"));
    }

    [Fact]
    public void TestAppStoresArticlesReadThroughProxy()
    {
        // The arguments are the feed address followed by the proxy address.
        Assert.Equal(3, RunAndReadArticles("RssFeedReaderTestApp", "http://blog.example/feed.xml", Listener).Count);
    }
}
