/*
 * Builds a table cell's view from a layout definition, either the one given or one parsed from the
 * template markup, and keeps its root container. UpdateView binds an item to the built layout,
 * lays it out, then repeats layout passes on the main thread until the container's height has
 * stayed the same twice, handing each height to the cell through DWViewHolderSetter. CreateView
 * must run before UpdateView, since it sets the cell, layout and container those passes use.
 * DoUnwireEvents releases the layout or the image child chosen the same way as in UpdateView.
 */
using System;
using System.Linq;

using UIKit;
using Foundation;
using CoreGraphics;

namespace Pelvedor
{
    [PelvedorID("9ce2b6e7-614e-4c82-8bcb-8b563fdbe65b")]
    [Preserve(AllMembers = true)]
    class DWTemplateViewHolder : IViewHolder<object>, IViewHolder, IApplyTheme, ICanUnwireEvents
    {
        internal const string DefaultTemplate = @"<!-- <div class=""ide-container ide-element"" style=""""><div class=""ide-label-placeholder"" data-field=""{0}"" data-type=""label"" label="""" data-label="""" style=""margin: 5px;"">naam</div></div> --><div data-width=""fill_parent"" data-height=""wrap_content"" data-type=""label"" data-field=""{0}"" padding=""5""></div>";
        UIView container;
        DWViewHolderCell cell;
        LayoutTemplate layout;
        public LayoutTemplate Layout { get { return layout; } }

        public Style Style;

        string template;
        public string Template
        {
            set
            {
                template = value;
                // The built layout is dropped only while no view has been built; after CreateView
                // a new template has no effect on it.
                if (container == null)
                {
                    layout = null;
                }
            }
        }

        LayoutDefinition layoutDefinition;
        public LayoutDefinition LayoutDefinition
        {
            set { layoutDefinition = value; }
        }

        private const string TestSingleLabel = @"
                <template name='test'>
                    <cell name='title' ui='label' text='{cms:name}' basedon='label' textcolor='SecondTextColor' />
                </template>";
        private const string TestAlignmentPadding = @"
                <template name='test'>
                    <cell name='title' ui='label' text='{{caption}}' basedon='label' alignment='top' padding='10,0,0,10' textcolor='#966' />
                </template>";
        private const string TestBorder = @"
                <template name='test'>
                    <cell name='title' ui='label' text='{{caption}}' basedon='label' border='1px solid black' />
                </template>";
        private const string TestTwoLines = @"
                <template name='test'>
                    <cell name='root' direction='vertical'>
                        <cell name='title' ui='label' text='{cms:name}' />
                        <cell name='detail' ui='label' text='{app:name}' />
                    </cell>
                </template>";

        public void CreateView(DWViewHolderCell instance)
        {
            cell = instance;
            // A definition set through LayoutDefinition takes precedence over the template markup.
            var definition = layoutDefinition ?? LayoutDefinition.Parse(string.IsNullOrWhiteSpace(template) ? template : Widgets.DataList.DataListLayoutTemplate.ToLayoutXml(template));
            layout = new LayoutTemplate();
            layout.Style = Style;
            LayoutManager.Current.Build(layout, definition, instance.ContentView);
            container = layout.Root;
            if (container.Bounds == CGRect.Empty || definition.HeightSizing.IsConstant)
            {
                lastHeight = (float)container.Frame.Height;
            }
            // A wrap-content layout hands its built height to the cell at once, before any data is
            // bound.
            if (definition.HeightSizing == SizingType.WrapContent)
                new DWViewHolderSetter(instance).Height = container.Frame.Height;
        }

        public void UpdateView(object instance)
        {
            layout.DataBind(instance);
            var height = container.Frame.Height;
            {
                // The container is laid out directly when it is a layout; otherwise its only
                // DWImageViewLayout child is used, and Single throws when there is none or more
                // than one.
                var parent = container is IDWLayout ? (IDWLayout)container : container.Subviews.OfType<DWImageViewLayout>().Single();
                if (parent is DWFrameLayout)
                    ((DWFrameLayout)parent).LayoutControls();
                else 
                    parent.Layout.DoLayout(default(CGPoint), parent.Layout.ClientSize, null);
            }
			height = container.Frame.Height;
            var set = new DWViewHolderSetter(cell);
            container.SetNeedsLayout();
            Action layoutSubviews = null;
            layoutSubviews = delegate
            {
                container.LayoutSubviews();
                var h = container.Frame.Height;
                // Two NaN heights count as equal, so a NaN height also ends the loop instead of
                // repeating forever.
                if (h == height || (float.IsNaN((float)h) && float.IsNaN((float)height)))
                    heightSameCount++;
                else
                    heightSameCount = 0;
                height = h;
                // A NaN height is never passed to the cell.
                if (float.IsNaN((float)height))
                    Console.WriteLine("debugging: height is NaN");
                else
                    set.Height = height;
                // Each pass queues the next until two passes in a row give the same height; the
                // count is a field, so it carries over from one update to the next.
                if (heightSameCount < 2)
                    UIApplication.SharedApplication.InvokeOnMainThread(layoutSubviews);
            };
            UIApplication.SharedApplication.InvokeOnMainThread(layoutSubviews);
        }

        int heightSameCount = 0;

        float lastHeight;
        private void ParseLayout()
        {
        }

        void ICanUnwireEvents.DoUnwireEvents()
        {
            if (container == null)
                return;
            // The same choice as in UpdateView: a layout container disposes the whole template,
            // otherwise only the image child's events are released.
            if (container is IDWLayout)
                layout.Dispose();
            else
                container.Subviews.OfType<DWImageViewLayout>().Single().DoUnwireEvents();
        }

        public void ApplyTheme()
        {
        }

		public void LayoutSubViews()
		{
		}

		/// <summary>
		/// The item the holder shows last; null before one is bound.
		/// </summary>
		internal object CachedData { get { return layout != null ? layout.BoundObject : null; } }
	}
}
