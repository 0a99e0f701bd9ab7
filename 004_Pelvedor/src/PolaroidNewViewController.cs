using System;
using System.Collections.Generic;
using System.Linq;

using Pelvedor;
using Foundation;
using UIKit;
using CoreGraphics;
using Valvonix.Lib.Ui;
using System.Collections;

namespace Pelvedor
{
	class PolaroidNewViewController : DataWidgetBase<CMSListContent>
	{
		public int PhotoIndex
		{
			set
			{
				currentPhotoIndex = value;
			}
		}

		PolariodFotoStapel<CMSListContent> stack;
		UIAccelerometer accelerometer;
		UIView transformationView;

		IDataSource datasource;
		
		ApplicationItem child;
		
		IList<CMSListContent> photoSet;
		
		int currentPhotoIndex = 0;
		
		DWBusyView busy;

		public PolaroidNewViewController() 
		{
		}

		public PolaroidNewViewController (nint ptr) : base(ptr)
		{
		}
			

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			DataManager.CachingStrategy = new PersistentCachingStrategy();
			SetUpForDataSourceUpdate();
			
			double phi = 2.9486832280485876557295215703149;
			
			float height = Math.Max(DWScreenSize.UI_SCREEN_WIDTH, DWScreenSize.UI_SCREEN_HEIGHT) - (ActivityResults.IsPad ? 80 : 140) ;
			
			var rect =  new CGRect((float)(Frame.Width - (float)height/Math.Sqrt(phi)) / 2, 0, (float)(height/Math.Sqrt(phi)), height);
			transformationView = new UIView(rect);
			getView().AddSubview(transformationView);
   			
			photoSet = (IList<CMSListContent>)Item.ChildrenForKey(Constants.PAYLOAD_NAME);
			if (! ActivityResults.Instance.ApplyResolve(Item.StorageObject.DataSource, Item.StorageObject))
			{
				Initialize();
			}
		}
		
		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);

        	accelerometer = UIAccelerometer.SharedAccelerometer;
			accelerometer.UpdateInterval = 1/5.0f;
			accelerometer.Acceleration += DidAccelerate;
		}
		
		public override void ViewWillDisappear(bool animated)
		{
			if (accelerometer != null)
			{
				accelerometer.Acceleration -= DidAccelerate;
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		
		public override void TouchesEnded(NSSet touches, UIEvent evt)
		{
			base.TouchesEnded(touches, evt);
			if (stack == null)
			{
				return;
			}
			var touch = (UITouch)touches.AnyObject;
			var touchPoint = touch.LocationInView(getView());
			//this tells the stack about the touch event
			stack.DidTouchAt(touchPoint);
		}

		void Initialize()
		{
			if (photoSet == null || photoSet.Count == 0)
			{
				return;
			}

			Action<int, PolariodFoto> process = (absoluteIndex, f) =>
			{
				int i = absoluteIndex % photoSet.Count;
				if (i < 0)
				{
					i = photoSet.Count + i;
				}

				ApplicationItem photo = new ApplicationItem ().Add (photoSet[i]);
                CMSListContent listContent = photo.ExplicitDetailItem;
				var imageItem = listContent.Items.Where((x) => x.Type.Equals("image")).First();
                f.Quote = listContent.Description;
                f.Caption = listContent.Title;
                f.Location = imageItem.WebLocation;
				imageItem.Background = f.BackgroundStyle;
				f.Background = new ListItemBackground(listContent.Background, listContent.Items, photo);
				f.UpdateValues(listContent);
                
			};
			stack = new PolariodFotoStapel<CMSListContent>(transformationView.Bounds, process, StackCreationHelper.CreatePolaroidFotos);
			transformationView.AddSubview(stack);
			stack.WorkoutCache(photoSet.Count, currentPhotoIndex);
		}
		
		
		void UpdateDidStart()
		{
			if (busy != null)
			{
				busy.Dispose();
				busy = null;
			}
			busy = new DWBusyView(getView().Bounds, ActivityIndicatorViewStyle.Gray);
			busy.CenterActivityIndicator();
			getView().AddSubview(busy);
			busy.StartLoading();
		}
		
		void UpdateFailed(object ex)
		{
			busy.StopLoading();
			transformationView.RemoveFromSuperview();
			transformationView = null;
			UpdateForm();
		}

		public virtual void DataTaskStarted()
		{
			InvokeOnMainThread(UpdateDidStart);
		}
		
		public virtual void DataTaskCompleted(){
			currentPhotoIndex = 0;
			InvokeOnMainThread(UpdateForm);
		}

		public void DataSourceUpdateCompleted()
		{
			UpdateForm();
		}
		
		void DidAccelerate(object sender, UIAccelerometerEventArgs args)
		{
			double x = args.Acceleration.X;
			#if DEBUG
			Console.WriteLine(string.Format("{0}", args.Acceleration));
			#endif
			
			//if we are x and we are supposed to be left or right
			if (x > 0.75f)
			{
				if (stack != null && (this.InterfaceOrientation == UIInterfaceOrientation.LandscapeLeft ||
				    this.InterfaceOrientation == UIInterfaceOrientation.PortraitUpsideDown))
				{
					stack.FlipTheTop();
				}
				DisplayParent = true;
			}
			else if (x < -0.75f)
			{
				if (stack != null && (this.InterfaceOrientation == UIInterfaceOrientation.LandscapeRight ||
				    this.InterfaceOrientation == UIInterfaceOrientation.Portrait))
				{
					stack.FlipTheTop();
				}
				DisplayParent = true;
			}

		}
		
		public void CreateStack()
		{
			CGRect place = new CGRect(0, 0, 150, 170);
			int n = 10;
			
			drw_rotation_angle angle = drw_rotation_angle.up;
			
			CGAffineTransform transform = CGAffineTransform.MakeIdentity();
			
			PolariodFotoStapel<CMSListContent> stack = new PolariodFotoStapel<CMSListContent>(CMSListManager.Instance);
			
			transformationView.AddSubview(stack);
			
			for (int i=0; i<n; i++)
			{
				ProgramPolariodFoto fc = new ProgramPolariodFoto();
				
				switch (angle)
				{
				case drw_rotation_angle.up:
					transform.Translate(230, 0);
					transform.Rotate((nfloat)(270 * Math.PI / 180));
					break;
					
				case drw_rotation_angle.left:
					transform.Translate(-170, 230);
					break;
					
				case drw_rotation_angle.down:
					transform.Translate(-230, 180);
					transform.Rotate((nfloat)(90 * Math.PI / 180));
					break;
					
				case drw_rotation_angle.right:
					CGPoint pt = transform.Invert().TransformPoint(CGPoint.Empty);
					transform.Translate(-pt.X, -pt.Y);
					break;
				}

				angle = (drw_rotation_angle)(((int)angle + 1) % 4);
				
				fc.Initialize(place, transform.TransformSize(place.Size), Pen.DefaultDims, 0.4f);
				
				stack.AddFoto(fc);
			}
		}
	}
}
