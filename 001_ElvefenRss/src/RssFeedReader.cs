/*
 * Fetches a feed over HTTP, optionally through a proxy, and parses it into a SyndicationFeed;
 * ReadFeed calls GetFeedContents, which stores the result in Feed, then returns it.
 */
using System.Net;
using System.ServiceModel.Syndication;
using System.Xml;
using System.IO;

namespace Elvefen.Rss
{
    public class RssFeedReader
    {
        public SyndicationFeed Feed { get; private set; }
        public string FeedUrl { get; private set; }
        public string ProxyUrl { get; set; }

        public bool UseProxy { get; set; }

        public RssFeedReader(string feedUrl)
        {
            FeedUrl = feedUrl;
        }

        public SyndicationFeed ReadFeed()
        {
            GetFeedContents();
            return Feed;
        }

        void GetFeedContents()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(FeedUrl);
            if (UseProxy)
            {
                // ProxyUrl is read only here, so set it before ReadFeed whenever UseProxy is true.
                request.Proxy = new WebProxy(ProxyUrl);
            }

            using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            using Stream stream = response.GetResponseStream();

            using XmlReader reader = XmlReader.Create(stream);
            // If the request or parse throws first, Feed keeps its value from the previous call.
            Feed = SyndicationFeed.Load(reader);
        }
    }
}
