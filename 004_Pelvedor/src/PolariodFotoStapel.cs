/*
 * Keeps a stack of polaroid cards and drives it in one of two ways. In the timed way, AddPhoto
 * sends a card across the screen and its arrival restarts the PulseTimer. OnTimer stops that timer
 * on each tick and calls Remove, which wiggles an unrotated card and runs TransitieBack, whose
 * overlay fade hides the card's reset and, on odd ticks, its swap into the next slot. In the paged
 * way, fotos holds the cards top first, process fills a card for a photo number, and WorkoutCache,
 * FlipTheTop and DidTouchAt keep topIndex in step.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.Linq;

using CoreGraphics;
using UIKit;
using Foundation;

namespace Pelvedor
{
	partial class PolariodFotoStapel<T> : UIView
	{
		public const int MAX_TOP_AFSTAND_LOGO = 0;
		public const int MAX_AANTAL_PICTURES = 8;
		public const float SECONDEN_NEXT_PHOTO = 1.25f;
		/// <summary>
		/// Each wiggle step lasts SECONDEN_NEXT_PHOTO / POLL_FOTO_TIMES, which is 1.25 / 4 = 0.3125
		/// seconds.
		/// </summary>
		const int POLL_FOTO_TIMES = 4;

		private PulseTimer timer;
		private UIView parent;
		private List<UIView> addedViewList;
		private Random random;
		private float angle;
		private IList<T> data;
		/// <summary>
		/// Ticks since the last wrap; Remove's swap runs only while this is odd.
		/// </summary>
		public int index = 0;

		#region Public proterties
		public int Count
		{
			get
			{
				return addedViewList.Count;
			}
		}

		public EventHandler OnTimerEvent
		{
			set { this.timer.InvokeOnTimerEvent = value; }
		}

		/// <summary>
		/// Counts from the end: with three cards, value 0 brings the last added card to the front
		/// and 2 the first. Every other card goes behind, and for an out-of-range value all of them
		/// do.
		/// </summary>
		public int CurrentPhoto
		{
			set 
			{ 
				for (var i = 0; i < this.addedViewList.Count; i++) 
				{
					var view = (PolaroidImageView)this.addedViewList[this.addedViewList.Count - 1 - i];
					view.SetBehind ();
					if(i == value)
						view.SetFront ();
				}
			}
		}


		#endregion

		public PolariodFotoStapel (UIView view, CGPoint werpPunt, IList<T> data)
		{
			angle = 1f;
			addedViewList = new List <UIView> ();
			this.data = data;
			this.parent = view;

			timer = new PulseTimer (10);
			random = new Random ();
		}
			
		public void Start()
		{
			timer.Start ();
		}

		public void StartSlow()
		{
			timer.Start ();
		}

		public void Stop()
		{
			this.timer.Stop ();
		}


		public void OnTimer()
		{
			index++;

			this.Stop ();

			Action action = this.Remove;

			// With three cards, ticks 1 and 2 remove at once and tick 3 waits 4 seconds; index is
			// reset before that wait ends, so the delayed Remove sees 0 and skips the swap.
			if (index == this.Count) {
				// Elapsed on System.Timers.Timer is raised on a thread-pool thread, so the removal
				// is handed to the main UI thread.
				var timer = new Timer ();
				timer.Interval = 4000;
				timer.Elapsed += (o, e) => {
					InvokeOnMainThread (action);
					timer.Stop ();
				};
				timer.Start ();
				index = 0;
			} else {
				action ();
			}
		}

		public void AddPhoto(T photo)
		{
			const int photoWidth = 213;

			var a = 0.0f;
			var photoLocation = new CGPoint ((float)this.Bounds.Location.X, (float)this.Bounds.GetMinY ());
			var photoSizeConstraint = new CGSize (0.5f * photoWidth, 0.5f * photoWidth);

			var polariod = new PolaroidImageView (photoLocation, photoSizeConstraint);
			polariod.SetFront ();
			polariod.Hidden = true;
			polariod.Image = UIImage.FromFile (XTarge.Math.Random.SelectOne (Constants.STRIB_ILLUSTRATION_IMAGES));
			polariod.Transform = CGAffineTransform.MakeRotation (a.ToRad ());
			polariod.Center = Point.Zero;

			// The speed divides the 2-second sprite run: a draw of 3 gives 1.5 and a run of about
			// 1.33 seconds; Remove sets it back to 1.
			this.App ().Speed = XTarge.Math.Random.Integer (2, 4) / 2.0f;
			Point leftSpritePoint = new Point (-130 - a, 50 + XTarge.Math.Random.Integer (0, 100));
			Point rightSpritePoint = new Point (470 + a, 50 + XTarge.Math.Random.Integer (0, 100));
			// The card crosses from x -130 to x 470 at a random height; its arrival brings a
			// random card forward and restarts the timer that OnTimer stopped.
			polariod.Sprite (leftSpritePoint, rightSpritePoint, actions: () => {
				XTarge.Math.Random.SelectOne(this.addedViewList).SetFront();
				timer.Start ();
			});

			this.addedViewList.Add (polariod);
		}

		public void Remove()
		{
			var angle = -5 + random.Next (1, 10);
			PolaroidImageView found = null;
			// Takes the first card whose transform has an xx of 1, giving up at any earlier card
			// without a photo or a superview; with no match nothing happens.
			foreach (var view in this.addedViewList) 
			{
				if(view.Transform.xx == 1) 
				{
					found = (PolaroidImageView)view;
					break;
				}

				if (!(((PolaroidImageView)view).IsPhotoLoaded && view.Superview != null))
					break;
			}

			if (found != null) {
				if(found.ImageView != null) 
				{
					// All pairs start together, each rocking a small step either side of the angle
					// read back from the transform.
					for (int i = 0; i < POLL_FOTO_TIMES; i++) {
						var t3 = (float)Math.Atan2 (found.Transform.yx, found.Transform.xx);
						UIView.Animate (SECONDEN_NEXT_PHOTO / POLL_FOTO_TIMES, ()=> 
							{
								found.Transform = CGAffineTransform.MakeRotation (t3 + 0.1f.ToRad());
							}, 
							() =>  UIView.Animate (SECONDEN_NEXT_PHOTO / POLL_FOTO_TIMES, ()=> found.Transform = CGAffineTransform.MakeRotation (t3 - 0.1f.ToRad ()))
						);
					}
				}

				this.TransitieBack((s, e) => {
					found.ImageView.Image = null;
					found.Hidden = true;
					found.MoveTo (new CGPoint ((float)(this.Bounds.Location.X), (float)this.Bounds.GetMinY()));
					found.Transform = CGAffineTransform.MakeRotation (0f.ToRad ());
					this.App ().Speed = 1;

					Point leftSpritePoint = new Point (0, this.Bounds.Location.Y - 350);
					Point rightSpritePoint = new Point (0, this.Bounds.Location.Y - 350);
					found.Sprite (leftSpritePoint, rightSpritePoint);

					if(this.index % 2 == 1)
					{
						// The next slot wraps: with four cards and index 3 it is slot 0. The
						// blacked-out found card fades in over that card, which then leaves the
						// superview while its slot takes found.
						var nextIndex = index + 1 >= addedViewList.Count ? 0 : index + 1;
						var upCommingFoto = this.addedViewList[nextIndex];

						MakeFotoBlack(found);
						found.SetFront();
						FotoTransitionCross(found, upCommingFoto);

						((PolaroidImageView)upCommingFoto).RemoveBlackOverlay();
						upCommingFoto.SetFront ();

						this.addedViewList[nextIndex].RemoveFromSuperview ();
						this.addedViewList[nextIndex] = found;
					}
				});
			}
		}

		public void TransitieBack(EventHandler afterAnimation)
		{
			Action a = afterAnimation.InvokeAll;

			// The overlay starts clear and fades in over 1 second. When the fade ends, the handler
			// runs beneath it and frame views not tagged 0464 (decimal 464 in C#) are removed;
			// outside gallery mode the overlay then fades out in half a second and is removed.
			UIView overlay = this.Superview.Add<UIView> (this.Superview.Bounds, UIColor.FromRGB(51, 152, 203));
			overlay.Alpha = 0;

			using (UIColor color = UIColor.FromRGB(51, 152, 203)) {
				overlay.BackgroundColor = color;
			}

			UIView[] kaders = null;

			UIView.Animate (1, () => {
				overlay.Alpha = 1;
				overlay.Tag = 0464;

				kaders = this.Superview.Subviews.Where (v =>galvetia_kader_null.ALL.Contains((int)v.Tag)).ToArray ();

				foreach (var v in kaders) 
				{
					using (UIColor color = UIColor.FromRGB(11, 176, 195))
					using (UIColor colorEven = UIColor.FromRGB(50, 51, 102)) {
						v.BackgroundColor = v.Tag % 2 == 0 ? color : colorEven;
					}
				}
			}, () => {
				a();

				foreach (var v in kaders) {
					if(v.Tag != 0464) 
					{
						v.RemoveFromSuperview ();
					}
				}

				XTarge.Math.Random.SelectOne (addedViewList).SetFront ();

				if (!this.Runtime().IsGalleryMode ()) 
				{
					UIView.Animate (.5, () => {
						overlay.Alpha = 0;
					}, () => {
						overlay.RemoveFromSuperview();
					});
				}
			});
		}

		private void SetRotatedState(PolaroidImageView polaroid)
		{
			var x = XTarge.Math.Random.SelectOne(false, true);
			var y = XTarge.Math.Random.SelectOne(false, true);

			var transform = polaroid.Transform;
			if(x)
				transform.xx *= -1;
			if(y)
				transform.yy *= -1;
			polaroid.Transform = transform;

			// From an unflipped transform, flipping only x puts the center between Bounds.X and
			// Bounds.X + 10, and flipping only y puts it between Frame.X - 10 and Frame.X;
			// flipping both or neither leaves it where it was.
			if(polaroid.Transform.xx == -1 && polaroid.Transform.yy == 1)
			{
				var min = this.Bounds.X;
				var max = this.Bounds.X + 10;

				polaroid.Center = new Point(XTarge.Math.Random.InRange(min, max), polaroid.Center.Y);
			}
			else if(polaroid.Transform.xx == 1 && polaroid.Transform.yy == -1)
			{
				var min = this.Frame.X - 10;
				var max = this.Frame.X;

				polaroid.Center = new Point(XTarge.Math.Random.InRange(min, max), polaroid.Center.Y);
			}
		}

		public void ChangePhotoAngle(UIAcceleration accel)
		{

		}

		private void bog() { Console.WriteLine(typeof(PolariodFotoStapel<T>).FullName); }

		/// <summary>
		/// Lays a black overlay over the photo, which RemoveBlackOverlay takes away again.
		/// </summary>
		private void MakeFotoBlack(PolaroidImageView polaroid)
		{
			polaroid.AddBlackOverlay ();
		}

		/// <summary>
		/// Cross-fades from the one photo to the other in SECONDEN_NEXT_PHOTO seconds: the first
		/// shows, the second fades out.
		/// </summary>
		private void FotoTransitionCross(UIView from, UIView to)
		{
			from.Hidden = false;
			from.Alpha = 0;
			UIView.Animate (SECONDEN_NEXT_PHOTO, () => {
				from.Alpha = 1;
				to.Alpha = 0;
			});
		}

		/// <summary>
		/// fotos lists the cards top first, with fotos[0] frontmost, and topIndex is the photo
		/// number on the top card.
		/// </summary>
		Action<int, PolariodFoto> process;
		readonly List<PolariodFoto> fotos = new List<PolariodFoto> ();
		int topIndex;

		/// <summary>
		/// A stack over the frame whose cards (made by create) show the photo process gives each
		/// card for its place in the photos (see WorkoutCache).
		/// </summary>
		public PolariodFotoStapel (CGRect frame, Action<int, PolariodFoto> process, Func<CGRect, List<PolariodFoto>> create) : this (null, CGPoint.Empty, null)
		{
			Frame = frame;
			this.process = process;
			fotos.AddRange (create (new CGRect (CGPoint.Empty, frame.Size)));
		}

		/// <summary>
		/// A stack whose cards are added one by one (AddFoto), over the lists of the manager.
		/// </summary>
		public PolariodFotoStapel (CMSListManager manager) : this (null, CGPoint.Empty, null)
		{
		}

		public void AddFoto (PolariodFoto foto)
		{
			fotos.Add (foto);
			InsertSubview (foto, 0);
		}

		/// <summary>
		/// Shows the photos from the current one: the top card the current photo, each card below the
		/// next one; the count is the number of photos.
		/// </summary>
		public void WorkoutCache (int count, int current)
		{
			// With current 5 and three cards, the cards show 5, 6 and 7; cards that are not yet
			// subviews go in at the back one after another, which keeps fotos[0] in front.
			topIndex = current;
			for (var k = 0; k < fotos.Count; k++) {
				process?.Invoke (current + k, fotos [k]);
				if (fotos [k].Superview != this)
					InsertSubview (fotos [k], 0);
			}
		}

		/// <summary>
		/// The top card goes to the bottom of the stack, showing the photo after the last card's.
		/// </summary>
		public void FlipTheTop ()
		{
			if (fotos.Count == 0)
				return;
			var top = fotos [0];
			fotos.RemoveAt (0);
			fotos.Add (top);
			top.RemoveFromSuperview ();
			InsertSubview (top, 0);
			topIndex++;
			// With topIndex 5 and three cards, topIndex becomes 6 and the moved card gets 6 + 3 -
			// 1 = 8, so the stack reads 6, 7, 8.
			process?.Invoke (topIndex + fotos.Count - 1, top);
		}

		/// <summary>
		/// A touch on the top card flips it.
		/// </summary>
		public void DidTouchAt (CGPoint point)
		{
			// A null view means window coordinates, which are converted into this view's space,
			// the same space the cards' frames use.
			if (fotos.Count > 0 && fotos [0].Frame.Contains (ConvertPointFromView (point, null)))
				FlipTheTop ();
		}
	}
}
