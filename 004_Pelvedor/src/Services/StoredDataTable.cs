using System;
using System.Security.Cryptography;
using System.Text;

namespace Pelvedor.Services
{
	/// <summary>
	/// A table of the store on the device; its id is made from its name (the first 16 bytes of the
	/// name's MD5), so the same table has the same id on every device.
	/// </summary>
	internal class StoredDataTable
	{
		internal StoredDataTable(string name)
		{
			Name = name;
			using (var md5 = MD5.Create())
				Id = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name)));
		}

		internal string Name { get; private set; }

		internal Guid Id { get; private set; }
	}
}
