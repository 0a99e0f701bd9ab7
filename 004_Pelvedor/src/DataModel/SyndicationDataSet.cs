using System;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Xml;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Reads what a web call answers: an RSS or Atom feed becomes a table of its items, anything
	/// else is read as DataSet XML with its schema.
	/// </summary>
	internal static class SyndicationDataSet
	{
		/// <summary>
		/// The answer as a data set; a feed's items become rows of the table named tableName with
		/// the columns Name, Description, Value (the item's HTML), Url, Date, ImageId, Author,
		/// ExternId and HeadlineIndex. An answer that is not XML throws XmlException.
		/// </summary>
		internal static DataSet Read(Stream stream, string tableName)
		{
			var buffer = new MemoryStream();
			stream.CopyTo(buffer);
			buffer.Position = 0;
			string root;
			using (var reader = XmlReader.Create(buffer, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, CloseInput = false }))
			{
				reader.MoveToContent();
				root = reader.LocalName;
			}
			buffer.Position = 0;
			var result = new DataSet();
			if (root != "rss" && root != "feed")
			{
				result.ReadXml(buffer, XmlReadMode.ReadSchema);
				return result;
			}

			SyndicationFeed feed;
			using (var reader = XmlReader.Create(buffer, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
				feed = SyndicationFeed.Load(reader);

			var table = result.Tables.Add(tableName);
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Description", typeof(string));
			table.Columns.Add("Value", typeof(string));
			table.Columns.Add("Url", typeof(string));
			table.Columns.Add("Date", typeof(DateTime));
			table.Columns.Add("ImageId", typeof(string));
			table.Columns.Add("Author", typeof(string));
			table.Columns.Add("ExternId", typeof(string));
			table.Columns.Add("HeadlineIndex", typeof(int));

			int index = 0;
			foreach (var item in feed.Items)
			{
				var row = table.NewRow();
				row["Name"] = item.Title != null ? item.Title.Text : string.Empty;
				var summary = item.Summary != null ? item.Summary.Text : null;
				var content = item.Content as TextSyndicationContent;
				row["Description"] = (object)summary ?? DBNull.Value;
				row["Value"] = (object)(content != null ? content.Text : summary) ?? DBNull.Value;
				var link = item.Links.FirstOrDefault(l => string.IsNullOrEmpty(l.RelationshipType) || l.RelationshipType == "alternate");
				row["Url"] = link != null ? link.Uri.ToString() : DBNull.Value;
				var date = item.PublishDate != DateTimeOffset.MinValue ? item.PublishDate : item.LastUpdatedTime;
				row["Date"] = date != DateTimeOffset.MinValue ? date.UtcDateTime : DBNull.Value;
				var image = item.Links.FirstOrDefault(l => l.RelationshipType == "enclosure" && l.MediaType != null && l.MediaType.StartsWith("image/", StringComparison.OrdinalIgnoreCase));
				row["ImageId"] = image != null ? image.Uri.ToString() : DBNull.Value;
				row["Author"] = item.Authors.Count > 0 ? (object)(item.Authors[0].Name ?? item.Authors[0].Email) ?? DBNull.Value : DBNull.Value;
				row["ExternId"] = (object)item.Id ?? DBNull.Value;
				row["HeadlineIndex"] = index++;
				table.Rows.Add(row);
			}
			return result;
		}
	}
}
