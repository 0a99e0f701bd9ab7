using System;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
    /// <summary>
    /// Docks views around a container. The slots are indexed as BaseView.DockSlot: Top=0,
    /// Right=1, Bottom=2, Left=3, Client=4; an empty slot takes no room.
    /// </summary>
    static class LayoutHelperAlt
    {
        /// <summary>
        /// Top and bottom views span the width less the left and right padding at their own
        /// height; left and right views fill the height between them at their own width; the
        /// container (or the client slot when there is no container) takes what is left, less the
        /// client padding.
        /// </summary>
        internal static void DockUiElement(UIView host, UIView container, UIView[] slots, DWPadding padding, DWPadding clientPadding)
        {
            if (host == null || slots == null)
                return;
            var p = padding ?? DWPadding.Zero;
            var cp = clientPadding ?? DWPadding.Zero;
            var bounds = host.Bounds;

            nfloat left = p.Left;
            nfloat right = bounds.Width - p.Right;
            nfloat top = p.Top;
            nfloat bottom = bounds.Height - p.Bottom;

            var topView = Slot(slots, 0);
            if (topView != null)
            {
                topView.Frame = new CGRect(left, top, right - left, topView.Frame.Height);
                top += topView.Frame.Height;
            }
            var bottomView = Slot(slots, 2);
            if (bottomView != null)
            {
                bottomView.Frame = new CGRect(left, bottom - bottomView.Frame.Height, right - left, bottomView.Frame.Height);
                bottom -= bottomView.Frame.Height;
            }
            var leftView = Slot(slots, 3);
            if (leftView != null)
            {
                leftView.Frame = new CGRect(left, top, leftView.Frame.Width, (nfloat)Math.Max(0, (double)(bottom - top)));
                left += leftView.Frame.Width;
            }
            var rightView = Slot(slots, 1);
            if (rightView != null)
            {
                rightView.Frame = new CGRect(right - rightView.Frame.Width, top, rightView.Frame.Width, (nfloat)Math.Max(0, (double)(bottom - top)));
                right -= rightView.Frame.Width;
            }

            var client = container ?? Slot(slots, 4);
            if (client != null)
            {
                client.Frame = new CGRect(left + cp.Left, top + cp.Top,
                    (nfloat)Math.Max(0, (double)(right - left - cp.Left - cp.Right)),
                    (nfloat)Math.Max(0, (double)(bottom - top - cp.Top - cp.Bottom)));
            }
        }

        /// <summary>
        /// The height left for the element out of the given height after the top and bottom views;
        /// never below zero.
        /// </summary>
        internal static nfloat CalculateSizeForUiElement(UIView element, UIView[] slots, nfloat height)
        {
            nfloat used = 0;
            var topView = Slot(slots, 0);
            if (topView != null && topView != element)
                used += topView.Frame.Height;
            var bottomView = Slot(slots, 2);
            if (bottomView != null && bottomView != element)
                used += bottomView.Frame.Height;
            return (nfloat)Math.Max(0, (double)(height - used));
        }

        /// <summary>
        /// The union of the frames of the container and every docked view; empty when there are
        /// none.
        /// </summary>
        internal static CGRect CalculateFrameForAllContainers(UIView container, UIView[] slots)
        {
            var result = CGRect.Empty;
            bool any = false;
            if (container != null)
            {
                result = container.Frame;
                any = true;
            }
            if (slots != null)
            {
                foreach (var view in slots)
                {
                    if (view == null)
                        continue;
                    result = any ? CGRect.Union(result, view.Frame) : view.Frame;
                    any = true;
                }
            }
            return result;
        }

        static UIView Slot(UIView[] slots, int index)
        {
            return slots != null && index < slots.Length ? slots[index] : null;
        }
    }
}
