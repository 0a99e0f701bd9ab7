/*
 * Widget registered as "Login"; both constructors only call InitializeComponent and add nothing
 * else to WidgetBase.
 */
using System;
using Pelvedor.Widgets;
using UIKit;
using Pelvedor.DataModel;
using Pelvedor.Controls;

#pragma warning disable 0169
namespace Pelvedor
{
	[Widget("Login")]
	internal class LoginController : WidgetBase
	{
		public LoginController():base()
		{
			InitializeComponent();
		}
		public LoginController(IntPtr ptr):base(ptr)
		{
			InitializeComponent();
		}
	}
}
