/*
 * Reads a syndication feed whose address and optional proxy come from appSettings, then stores
 * each feed item as an article tagged with its category names. The reader is configured before
 * ReadFeed runs, and Feed is only read afterward.
 */
using Elvefen.Storage;
using System;
using System.Collections.Generic;
using System.ServiceModel.Syndication;

namespace Elvefen.Rss.Import
{
    class Program
    {
        private const string FeedUrlConfigKey = "FeedUrl";
        private const string UseProxyConfigKey = "UseProxy";
        private const string ProxyUrlConfigKey = "ProxyUrl";
        private const string UseProxyTrueValue = "true";

        static void Main(string[] args)
        {
            var url = System.Configuration.ConfigurationManager.AppSettings[FeedUrlConfigKey];
            var rssFeedReader = new RssFeedReader(url);
            // Only a value equal to "true", ignoring case, turns the proxy on; a missing key gives
            // null and leaves it off.
            rssFeedReader.UseProxy = 
                UseProxyTrueValue.Equals
                (System.Configuration.ConfigurationManager.AppSettings[UseProxyConfigKey], 
                    StringComparison.OrdinalIgnoreCase);

            if (rssFeedReader.UseProxy)
            {
                rssFeedReader.ProxyUrl =
                    System.Configuration.ConfigurationManager.AppSettings[ProxyUrlConfigKey];
            }

            rssFeedReader.ReadFeed();

            foreach (var item in rssFeedReader.Feed.Items)
            {
                var tags = new List<string>();
                foreach (var category in item.Categories)
                {
                    tags.Add(category.Name);
                }

                // A missing Summary passes null as its text, and PublishDate.Date drops the time
                // of day.
                StorageConnection.AddArticle(item.Title.Text, item.Summary?.Text,
                    item.PublishDate.Date, item.Id, tags.ToArray());
            }
        }
    }
}
