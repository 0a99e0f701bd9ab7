/*
 * Records whether the device is inside a named beacon region, and raises Enter or Leave when
 * BeaconProvider's region handlers call Trigger.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor
{
	internal class BeaconRegion
	{
		private string name;
		private string uuid;
		private bool _inside;

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public string Uuid
		{
			get { return this.uuid; }
			set { this.uuid = value; }
		}

		public bool Inside
		{
			get
			{
				return this._inside;
			}
			private set
			{
				this._inside = value;
			}
		}

		/// <summary>
		/// Both events start with an empty delegate, so Trigger can raise them without null checks.
		/// </summary>
		public event EventHandler Enter = delegate
		{

		};

		public event EventHandler Leave = delegate
		{

		};

		public void Trigger(bool test)
		{
			// Inside is set before the event is raised, so handlers see the new state.
			this.Inside = test;
			if (test)
				this.Enter(this, EventArgs.Empty);
			else
				this.Leave(this, EventArgs.Empty);
		}

		public void Update(IEnumerable<BeaconScan> update)
		{
		}
	}
}
