/*
 * Writes one article as a row in the local SQLite file articles.db, creating the Articles table if
 * it is not there yet. Each call opens its own connection and runs one command that holds both the
 * CREATE TABLE and the INSERT.
 */
using System;
using Microsoft.Data.Sqlite;

namespace Elvefen.Storage
{
    public static class StorageConnection
    {
        public static void AddArticle(string title, string summary, DateTime publishDate, string id, string[] tags)
        {
            using (var connection = new SqliteConnection("Data Source=articles.db"))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // The table has no key, so saving the same id twice stores two rows.
                command.CommandText =
                    "CREATE TABLE IF NOT EXISTS Articles (Id TEXT, Title TEXT, Summary TEXT, PublishDate TEXT, Tags TEXT);" +
                    "INSERT INTO Articles VALUES ($id, $title, $summary, $publishDate, $tags)";
                command.Parameters.AddWithValue("$id", id);
                command.Parameters.AddWithValue("$title", title);
                command.Parameters.AddWithValue("$summary", (object)summary ?? DBNull.Value);
                command.Parameters.AddWithValue("$publishDate", publishDate);
                // Tags are stored as one comma-joined string: {"news","dotnet"} becomes
                // "news,dotnet", and an empty array becomes "".
                command.Parameters.AddWithValue("$tags", string.Join(",", tags));
                command.ExecuteNonQuery();
            }
        }
    }
}
