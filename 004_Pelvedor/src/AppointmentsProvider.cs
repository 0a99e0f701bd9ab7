using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The portal's appointment calls: the free time slots of a location, type and resource, and
	/// the booking of a slot, which marks it booked so it is offered no more.
	/// </summary>
	internal class AppointmentsProvider
	{
		internal const string TimeSlotsTable = "AppointmentTimeSlots";

		/// <summary>
		/// The resources the booking screens were given.
		/// </summary>
		internal List<ResourceDependency> Dependencies { get; } = new List<ResourceDependency>();

		/// <summary>
		/// The free slots of the choices made; a choice not made yet does not filter. Relative to
		/// the portal when no base address is given.
		/// </summary>
		internal string GetTimeSlotsUrl(string baseUrl, CMSListContent location, CMSListContent type, CMSListContent resource)
		{
			var url = (baseUrl ?? LaunchHelper.PortalUrl) + TimeSlotsTable + "?Booked=false";
			if (location != null)
				url += "&Location=" + Uri.EscapeDataString(Convert.ToString(location["Id"]));
			if (type != null)
				url += "&AppointmentType=" + Uri.EscapeDataString(Convert.ToString(type["Id"]));
			if (resource != null)
				url += "&Resource=" + Uri.EscapeDataString(Convert.ToString(resource["Id"]));
			return url;
		}

		/// <summary>
		/// Gives each slot of the answer its start and end as one value, StartDateTime, as the
		/// booking reads them (index 0 the start, 1 the end).
		/// </summary>
		internal void GetTimeSlotsCallback(object sender, AMWebserviceOnSuccessEventArgs e)
		{
			var data = e == null ? null : e.ResultData;
			if (data == null || data.Tables.Count == 0)
				return;
			var table = data.Tables[0];
			if (!table.Columns.Contains("StartDateTime") || !table.Columns.Contains("EndDateTime") || table.Columns["StartDateTime"].DataType == typeof(object))
				return;
			var start = table.Columns["StartDateTime"];
			var end = table.Columns["EndDateTime"];
			start.ColumnName = "SlotStartDateTime";
			var both = table.Columns.Add("StartDateTime", typeof(object));
			foreach (DataRow row in table.Rows)
				row[both] = new DateTime?[] { ToDateTime(row[start]), ToDateTime(row[end]) };
		}

		static DateTime? ToDateTime(object value)
		{
			DateTime time;
			if (value is DateTime)
				return (DateTime)value;
			return DateTime.TryParse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out time) ? time : null;
		}

		/// <summary>
		/// Books the slot for the customer: the slot's row is sent back marked booked, with who
		/// booked it. Failure when the portal refuses it, Exception when it cannot be reached.
		/// </summary>
		internal async Task<AppointmentBookingResult> ScheduleAppointment(CMSListContent timeSlot, CMSListContent location, CMSListContent type, CMSListContent resource, string name, string email, string phone, string specialRequests)
		{
			var table = new DataTable(TimeSlotsTable);
			foreach (var column in new[] { "Id", "Booked", "CustomerName", "CustomerEmail", "CustomerPhone", "SpecialRequests" })
				table.Columns.Add(column);
			table.Rows.Add(Convert.ToString(timeSlot["Id"]), "true", name, email, phone, specialRequests);
			var dataSet = new DataSet("NewDataSet");
			dataSet.Tables.Add(table);
			var xml = new StringWriter();
			dataSet.WriteXml(xml);

			var response = new ExternalWebCallResult(null);
			try
			{
				using (var client = new WebClient())
				{
					client.Headers[HttpRequestHeader.ContentType] = "text/xml";
					response.Result = await client.UploadStringTaskAsync(LaunchHelper.PortalUrl + TimeSlotsTable, "POST", xml.ToString());
					response.StatusCode = 200;
					return new AppointmentBookingResult { Result = ExternalWebCallResult.ResultType.Success, Response = response };
				}
			}
			catch (System.Net.WebException exception)
			{
				response.Error = exception;
				var http = exception.Response as HttpWebResponse;
				if (http == null)
					return new AppointmentBookingResult { Result = ExternalWebCallResult.ResultType.Exception, Response = response };
				response.StatusCode = (int)http.StatusCode;
				return new AppointmentBookingResult { Result = ExternalWebCallResult.ResultType.Failure, Response = response };
			}
		}
	}
}
