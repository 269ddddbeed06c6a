/*
 * Reads an RSS feed with a proxy enabled and stores each item's title, summary, date, id and
 * category names through the storage connection.
 */
using System.Collections.Generic;
using System.Linq;
using Elvefen.Rss;

namespace RssFeedReaderTestApp
{
    class Program
    {
        static void Main(string[] args)
        {
            // An optional first argument replaces the default feed URL, and a second one replaces
            // the proxy.
            string url = args.Length > 0 ? args[0] : "http://blog.example/feeds/posts/default?alt=rss&start-index=25";
            RssFeedReader reader = new RssFeedReader(url);
            reader.UseProxy = true;
            reader.ProxyUrl = args.Length > 1 ? args[1] : "http://proxy.example:8080/";
            // Must run before Feed is read below.
            reader.ReadFeed();

            foreach (var article in reader.Feed.Items)
            {
                List<string> cats = new List<string>();
                foreach (var cat in article.Categories)
                    cats.Add(cat.Name);

                // A missing summary passes null instead of throwing.
                Elvefen.Storage.StorageConnection.AddArticle(
                    article.Title.Text, article.Summary?.Text, article.PublishDate.Date, article.Id, cats.ToArray());
            }
        }
    }
}
