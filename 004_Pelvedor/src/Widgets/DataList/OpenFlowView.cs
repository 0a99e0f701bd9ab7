using System;
using System.Collections.Generic;
using CoreGraphics;
using UIKit;

namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// A cover flow: a row of images of which one, the current one, faces the viewer. Images come
    /// from the data source as positions come into view.
    /// </summary>
    internal class OpenFlowView : UIView
    {
        readonly Dictionary<int, UIImage> images = new Dictionary<int, UIImage>();
        readonly UIImageView currentImageView;
        int numberOfImages;
        int currentScreenIndex;

        internal OpenFlowView(CGRect frame) : base(frame)
        {
            currentImageView = new UIImageView(new CGRect(0, 0, frame.Width, frame.Height));
            currentImageView.ContentMode = UIViewContentMode.ScaleAspectFit;
            currentImageView.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
            AddSubview(currentImageView);
        }

        internal IOpenFlowDataSource DataSource { get; set; }

        /// <summary>
        /// Raised when a swipe has come to rest on a new current image.
        /// </summary>
        internal event EventHandler DecelerationEnded;

        internal int NumberOfImages
        {
            get { return numberOfImages; }
            set
            {
                numberOfImages = Math.Max(0, value);
                if (currentScreenIndex >= numberOfImages)
                    currentScreenIndex = Math.Max(0, numberOfImages - 1);
                ShowCurrent();
            }
        }

        internal int CurrentScreenIndex
        {
            get { return currentScreenIndex; }
        }

        /// <summary>
        /// Asks the data source for the current image and its neighbours.
        /// </summary>
        internal void ViewDidLoad()
        {
            RequestAround(currentScreenIndex);
        }

        internal void SetImageForPosition(int position, UIImage image)
        {
            images[position] = image;
            if (position == currentScreenIndex)
                ShowCurrent();
        }

        internal UIImage GetImage(int position)
        {
            UIImage image;
            return images.TryGetValue(position, out image) ? image : null;
        }

        /// <summary>
        /// The flow shows its images in data order, so a position is its index.
        /// </summary>
        internal int IndexToPosition(int index)
        {
            return index;
        }

        internal int SourcePositionFromRealPosition(int position)
        {
            return position;
        }

        /// <summary>
        /// Makes the image at the index the current one, as a swipe that comes to rest there does.
        /// </summary>
        internal void SetCurrentIndex(int index)
        {
            if (numberOfImages == 0)
                return;
            currentScreenIndex = Math.Max(0, Math.Min(index, numberOfImages - 1));
            RequestAround(currentScreenIndex);
            ShowCurrent();
            DecelerationEnded?.Invoke(this, EventArgs.Empty);
        }

        void RequestAround(int index)
        {
            if (DataSource == null)
                return;
            for (int i = index - 1; i <= index + 1; i++)
            {
                if (i >= 0 && i < numberOfImages && GetImage(i) == null)
                    DataSource.RequestImage(this, i);
            }
        }

        void ShowCurrent()
        {
            currentImageView.Image = numberOfImages == 0 ? null : GetImage(currentScreenIndex);
        }

        readonly Dictionary<int, OpenFlowCover> covers = new Dictionary<int, OpenFlowCover>();
        EventHandler coverClicked;
        UITapGestureRecognizer coverTap;

        /// <summary>
        /// Raised when the current cover is tapped (ClickedCoverIndex is its index).
        /// </summary>
        internal event EventHandler OnCoverClicked
        {
            add
            {
                coverClicked += value;
                if (coverTap == null)
                {
                    coverTap = new UITapGestureRecognizer(HandleCoverTap);
                    AddGestureRecognizer(coverTap);
                }
            }
            remove { coverClicked -= value; }
        }

        /// <summary>
        /// The index of the cover that was tapped last.
        /// </summary>
        internal int ClickedCoverIndex { get; private set; }

        /// <summary>
        /// The index of the cover in the middle, the current one.
        /// </summary>
        internal int CenterCoverIndex
        {
            get { return currentScreenIndex; }
        }

        /// <summary>
        /// Makes the cover at the index the current one.
        /// </summary>
        internal void SetCoverAt(int index, bool animated)
        {
            SetCurrentIndex(index);
        }

        /// <summary>
        /// The cover at the index; its image is known by the index.
        /// </summary>
        internal OpenFlowCover GetCoverAt(int index)
        {
            OpenFlowCover cover;
            if (!covers.TryGetValue(index, out cover))
                covers[index] = cover = new OpenFlowCover { ImageName = index.ToString() };
            return cover;
        }

        /// <summary>
        /// Gives the cover at the index its image.
        /// </summary>
        internal void SetImage(UIImage image, int index)
        {
            SetImageForPosition(index, image);
            GetCoverAt(index).IsLoaded = image != null;
        }

        void HandleCoverTap()
        {
            if (numberOfImages == 0)
                return;
            ClickedCoverIndex = currentScreenIndex;
            coverClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
